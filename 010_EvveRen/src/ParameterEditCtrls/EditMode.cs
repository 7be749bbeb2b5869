namespace EvveRen.ParameterEditCtrls
{
    /// <summary>
    /// The editor a value is shown in, chosen from its context's enumeration and data type.
    /// </summary>
    public enum EditMode
    {
        /// <summary>
        /// Free text.
        /// </summary>
        ComboValue,
        /// <summary>
        /// A choice from the context's enumerated values.
        /// </summary>
        ComboListValue,
        /// <summary>
        /// A number within the context's bounds.
        /// </summary>
        NumericValue,
        /// <summary>
        /// True or false.
        /// </summary>
        BooleanValue
    }
}
