namespace Xeml.Document
{
    /// <summary>
    /// Data type of the values of a variable context.
    /// </summary>
    public enum VariableDataTypes
    {
        Text,
        Number,
        Date,
        Bool,
        Numeric = Number,
        Boolean = Bool
    }
}
