using System.ComponentModel;

namespace Xeml.Sampling.Contracts
{
    /// <summary>
    /// Asks the user for credentials. The handler fills in UserName and Password, or sets Cancel.
    /// </summary>
    public class AuthenticationRequestEventArgs : CancelEventArgs
    {
        public string UserName { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Whether the provider may keep the credentials for later connections.
        /// </summary>
        public bool PersistCredentials { get; set; }
    }
}
