using System;
using System.Collections.Generic;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xeml.SQLDataProviders;

namespace Xeml.Sampling.Contracts
{
    /// <summary>
    /// A data source that holds measured data of the samples of a document. The document's
    /// samples are mapped to the provider's foreign keys (SidMapping), which the provider can
    /// validate and find by itself (auto mapping).
    /// </summary>
    public interface IDataProvider : IXemlComponent
    {
        /// <summary>
        /// Takes server, database and login from a saved configuration.
        /// </summary>
        void Configure(DataProviderConfiguration config);

        /// <summary>
        /// The names of the keys a sample mapping of this provider consists of.
        /// </summary>
        IEnumerable<string> ListForeignKey();

        /// <summary>
        /// The values the given key can take, narrowed by the values already chosen for other keys.
        /// </summary>
        IEnumerable<string> FilterKeyValues(string key, Dictionary<string, string> filter);

        bool SupportsAutoMapping { get; }

        /// <summary>
        /// Finds the mappings of the given samples of an experiment.
        /// </summary>
        IEnumerable<SidMapping> AutoMap(Guid expId, string expName, IEnumerable<int> samples);

        SidLookUpResult Validate(SidMapping sim);

        /// <summary>
        /// Raised when the provider needs a user name and password.
        /// </summary>
        event EventHandler<AuthenticationRequestEventArgs> AuthenticationRequest;
    }
}
