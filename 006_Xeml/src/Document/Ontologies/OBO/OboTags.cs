namespace Xeml.Document.Ontologies.OBO
{
    /// <summary>
    /// The OBO tags the handlers read. Any other tag of a stanza is kept as XXX_unknown.
    /// </summary>
    public enum OboTags
    {
        XXX_unknown,
        id,
        name,
        def,
        @namespace,
        is_a,
        is_obsolete,
        instance_of,
        has_context,
        has_enum,
        has_datatype,
        has_symbol
    }
}
