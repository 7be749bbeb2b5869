namespace Xeml.Document.EnvironmentalOntology
{
    /// <summary>
    /// A value a context does not accept.
    /// </summary>
    public class Exclude : TypeSpecifics
    {
    }
}
