using System;
using System.Collections.Generic;
using Xeml.Document.Contracts;

namespace Xeml.Document
{
    /// <summary>
    /// An experiment document: its header, the ontologies and data providers it uses, the
    /// story board and the sample mappings of each data provider.
    /// </summary>
    public partial class XemlDocument : IDocument
    {
        private ExperimentHeader _experimentHeader = new ExperimentHeader();
        private DocumentResources _documentResources = new DocumentResources();
        private StoryBoard _storyBoard;
        private Dictionary<string, DataMappings> _providerDataMappings = new Dictionary<string, DataMappings>();

        /// <summary>
        /// The XML namespace of the document format.
        /// </summary>
        public static string XemlNameSpace
        {
            get { return "http://www.pelvilin-golm.mpg.de/2007/XEML/Document"; }
        }

        /// <summary>
        /// The version of the document format.
        /// </summary>
        public static string Version
        {
            get { return "1.0"; }
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }

        /// <summary>
        /// How long the experiment is observed from its start.
        /// </summary>
        public TimeSpan ObservationTime { get; set; }

        public ExperimentHeader ExperimentHeader
        {
            get { return _experimentHeader; }
        }

        public DocumentResources DocumentResources
        {
            get { return _documentResources; }
        }

        public StoryBoard StoryBoard
        {
            get { return _storyBoard; }
        }

        public Dictionary<string, DataMappings> ProviderDataMappings
        {
            get { return _providerDataMappings; }
        }

        /// <summary>
        /// A new empty document with a new id, starting today.
        /// </summary>
        public XemlDocument()
        {
            Id = Guid.NewGuid();
            Name = "";
            StartDate = DateTime.Today;
            _storyBoard = new StoryBoard();
            _documentResources.XemlDocument = this;
        }
    }
}
