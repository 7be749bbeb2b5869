namespace Xeml.Document.Ontologies.OBO
{
    /// <summary>
    /// The kind of a stanza, taken from its "[Term]", "[Typedef]" or "[Instance]" line.
    /// </summary>
    public enum OboStanzaTypes
    {
        Term,
        Typedef,
        Instance
    }
}
