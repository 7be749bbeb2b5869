namespace Xeml.Document.Contracts
{
    /// <summary>
    /// The kind of ontology a handler reads; a document keeps one handler list per kind.
    /// </summary>
    public enum OntologyType
    {
        Environment,
        Genotype,
        OrganismStructure,
        Developmental,
        Positioning,
        /// <summary>
        /// The environment ontology, whose terms describe values changing over time.
        /// </summary>
        Dynamic = Environment
    }
}
