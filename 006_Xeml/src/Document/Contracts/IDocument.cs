using System;
using System.Collections.Generic;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// A Xeml experiment document: its header, its resources, the story board and the
    /// sample mappings of each data provider.
    /// </summary>
    public interface IDocument
    {
        Guid Id { get; }
        string Name { get; }
        DateTime StartDate { get; }
        ExperimentHeader ExperimentHeader { get; }
        DocumentResources DocumentResources { get; }
        StoryBoard StoryBoard { get; }

        /// <summary>
        /// The sample mappings, keyed by the friendly name of the data provider resource.
        /// </summary>
        Dictionary<string, DataMappings> ProviderDataMappings { get; }
    }
}
