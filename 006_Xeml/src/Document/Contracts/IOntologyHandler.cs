using System;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// Raised by a handler when its ontology has been loaded.
    /// </summary>
    public delegate void LoadedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Reads one ontology from its instance location and hands out its terms.
    /// </summary>
    public interface IOntologyHandler : IXemlComponent
    {
        /// <summary>
        /// The namespace of the loaded ontology.
        /// </summary>
        string NameSpace { get; }
        bool AutoValidation { get; set; }

        /// <summary>
        /// File path or url the ontology is read from.
        /// </summary>
        string InstanceLocation { get; set; }
        OntologyLoadState OntologyLoadState { get; }

        /// <summary>
        /// The message of the last failed load.
        /// </summary>
        string OntologyLoadMessage { get; }
        OntologyType OntologyType { get; }

        /// <summary>
        /// Loads the ontology, giving its terms the namespace alias.
        /// </summary>
        void Load(string nameSpaceAlias);

        /// <summary>
        /// Loads the ontology; force loads it again even if it is loaded.
        /// </summary>
        void Load(string nameSpaceAlias, bool force);

        event EventHandler<ValidationMessage> Validation;
        event LoadedEventHandler OnLoaded;
    }
}
