namespace Xeml.Sampling.Contracts
{
    /// <summary>
    /// Outcome of validating a sample mapping. Providers name the outcomes differently; each
    /// of their names is one of Success or Error.
    /// </summary>
    public enum SidLookUpResult
    {
        /// <summary>
        /// Not validated yet.
        /// </summary>
        Unknown,
        /// <summary>
        /// Keep the mapping as it is.
        /// </summary>
        Keep,
        /// <summary>
        /// The mapping points at existing data.
        /// </summary>
        Success,
        /// <summary>
        /// The mapping is incomplete or points at nothing.
        /// </summary>
        Error,
        Valid = Success,
        Found = Success,
        UnsupportedMapping = Error,
        InvalidMapping = Error,
        SidError = Error
    }
}
