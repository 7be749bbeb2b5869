namespace Xeml.Sampling.Contracts
{
    /// <summary>
    /// Outcome of testing a provider's credentials.
    /// </summary>
    public enum ConnectResult
    {
        Success,
        Failed,
        Ok = Success,
        NoSql = Failed
    }
}
