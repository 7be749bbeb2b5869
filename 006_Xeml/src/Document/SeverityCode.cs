namespace Xeml.Document
{
    /// <summary>
    /// Severity of a validation message.
    /// </summary>
    public enum SeverityCode
    {
        Error,
        Warning,
        Message
    }
}
