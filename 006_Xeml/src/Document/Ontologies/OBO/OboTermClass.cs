namespace Xeml.Document.Ontologies.OBO
{
    /// <summary>
    /// The class a handler gives a term stanza; None until the handler has classified it.
    /// </summary>
    public enum OboTermClass
    {
        None,
        EnvironmentVariable,
        Context,
        DataType
    }
}
