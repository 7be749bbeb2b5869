namespace Xeml.Document.Contracts
{
    /// <summary>
    /// Load state of the ontology behind a handler.
    /// </summary>
    public enum OntologyLoadState
    {
        Unloaded,
        Loaded,
        LoadFailed,
        ReloadNeeded
    }
}
