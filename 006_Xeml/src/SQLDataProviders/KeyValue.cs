namespace Xeml.SQLDataProviders
{
    /// <summary>
    /// A named text, e.g. a sample mapping query of a provider configuration. Stored in the
    /// user settings, so it keeps a parameterless constructor.
    /// </summary>
    public class KeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
