namespace Xeml.Document.Contracts
{
    /// <summary>
    /// An ontology term that carries one value per context.
    /// </summary>
    public interface IVariableOntologyTerm : IOntologyTerm
    {
        int ContextCount { get; }
        string[] Contexts { get; }
    }
}
