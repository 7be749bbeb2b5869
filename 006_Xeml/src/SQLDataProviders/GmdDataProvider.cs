/*
 * Reads metabolite profile data from a SQL Server database for Xeml sample mappings, and lists the
 * values that samples can be mapped to. Configure fills the configuration. Every database call
 * then goes through GetConnectionString, which raises AuthenticationRequest for SQL logins until
 * one login passes a test query, and afterwards reuses the entered credentials held in private
 * fields. FilterKeyValues supplies the choices for the two foreign keys named by ListForeignKey,
 * Validate checks that a mapping fills both, and QueryData runs a stored procedure for each mapped
 * chromatogram to collect name, SampleId and value triples. ConnectionString and BuildConnection
 * offer the same login path to callers that need a raw connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Reflection;

using Caldaza.Common.Collections;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xeml.Sampling;
using Xeml.Sampling.Contracts;

namespace Xeml.SQLDataProviders
{
    public class GmdDataProvider : IXemlComponent, IDataProvider
    {
        #region Events
        public event EventHandler<AuthenticationRequestEventArgs> AuthenticationRequest;
        public event EventHandler<XemlFilePathRequestEventArgs> XemlFilePathRequest;
        #endregion

        /// <summary>
        /// Configure must have run before any database call, because every connection string reads
        /// this object's fields.
        /// </summary>
        private DataProviderConfiguration _config;
        public DataProviderConfiguration Configuration
        {
            get { return _config; }
        }

        /// <summary>
        /// Becomes true only after a prompted login passes the test query, and nothing resets it,
        /// so the prompt stops once one login succeeds.
        /// </summary>
        private bool isAuthenticated = false;

        // The credentials entered at the prompt; later connections use them whether or not they
        // were kept in the configuration.
        private string _userName, _password;

        #region Constructor
        public GmdDataProvider() : base() { }

        public GmdDataProvider(DataProviderConfiguration config)
            : this()
        {
            Configure(config);
        }

        /// <summary>
        /// Configure splits the given string into the configuration's separate fields, and later
        /// connections are rebuilt from those fields.
        /// </summary>
        public GmdDataProvider(string connectionString)
            : this()
        {
            DataProviderConfiguration config = new DataProviderConfiguration();
            config.ConnectionString = connectionString;
            Configure(config);
        }
        #endregion Constructor

        #region IXemlComponent implementation
        public string Author
        {
            get { return "Sam Carter"; }
        }

        public string ComponentName
        {
            get { return "MS SQL Connector"; }
        }

        /// <summary>
        /// Returns an unconfigured instance, so Configure has to be called on it before it can
        /// reach the database.
        /// </summary>
        public IXemlComponent Copy()
        {
            return new GmdDataProvider();
        }

        public string Description
        {
            get { return "A data provider for metabolite profile data from the Golm Metabolome Database (GMD, " +
                "http://metabolome-db.example/)."; }
        }

        public string Publisher
        {
            get { return "Example Research Institute"; }
        }

        public string Uri
        {
            get { return "http://metabolome-db.example/xeml/2011/"; }
        }

        /// <summary>
        /// Taken from the assembly that contains this class, so it follows that assembly's version
        /// instead of a fixed value.
        /// </summary>
        public Version Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }
        #endregion IXemlComponent implementation

        #region IDataProvider implementation
        public IEnumerable<SidMapping> AutoMap(Guid expId, string expName, IEnumerable<int> samples)
        {
            throw new NotSupportedException("Auto mapping is not supported by this data provider.");
        }

        /// <summary>
        /// This is an iterator, so nothing runs until enumeration starts: the credential prompt,
        /// the ArgumentException for a key other than Experiment or Chromatogram, and the query all
        /// happen on the first MoveNext. A cancelled prompt yields an empty sequence.
        /// </summary>
        public IEnumerable<string> FilterKeyValues(string key, Dictionary<string, string> filter)
        {
            bool success;
            using (SqlCommand cmd = new SqlCommand())
            using (cmd.Connection = new SqlConnection(GetConnectionString(out success)))
            {
                if (!success) yield break;

                switch (key)
                {
                    // Under the Experiment key the values are tag names from tf.TagList. A
                    // non-empty Chromatogram filter narrows them to tags that have intensity
                    // values in that chromatogram, while a null filter, a missing key or an empty
                    // value lists every tag.
                    case "Experiment":
                        if ((filter != null) && filter.ContainsKey("Chromatogram") && (!string.IsNullOrEmpty(filter["Chromatogram"])))
                        {
                            // gets important tagged substances of selected Chromatogram
                            cmd.CommandText = @"
                                SELECT distinct t.name FROM GC_Chromatogram c WITH(NOLOCK)
	                                INNER JOIN tf.IntensityValue i WITH(NOLOCK) ON c.id = i.FK_chromatogram 
	                                INNER JOIN tf.TagList t WITH(NOLOCK) ON i.FK_TagList = t.id
	                                WHERE c.name = @chromatogram
	                                ORDER BY t.name";
                            cmd.Parameters.AddWithValue("@chromatogram", filter["Chromatogram"]);
                        }
                        else
                        {
                            // gets all tagged substances
                            cmd.CommandText = "select name from tf.TagList order by name";
                        }
                        break;
                    // The reverse lookup returns chromatogram names, narrowed by a non-empty
                    // Experiment filter that is matched against tag names.
                    case "Chromatogram":
                        if ((filter != null) && filter.ContainsKey("Experiment") && (!string.IsNullOrEmpty(filter["Experiment"])))
                        {
                            cmd.CommandText = @"
                                    SELECT distinct c.name FROM GC_Chromatogram c WITH(NOLOCK) 
	                                    INNER JOIN tf.IntensityValue i WITH(NOLOCK) ON c.id = i.FK_chromatogram
	                                    INNER JOIN tf.TagList t WITH(NOLOCK) ON i.FK_TagList = t.id
	                                    WHERE t.name = @experiment
	                                    ORDER BY c.name";
                            cmd.Parameters.AddWithValue("@experiment", filter["Experiment"]);
                        }
                        else
                        {
                            // gets all Chromatogram samples
                            cmd.CommandText = "select name from dbo.GC_Chromatogram order by name";
                        }
                        break;
                    default:
                        throw new ArgumentException("key");
                }
                cmd.CommandType = CommandType.Text;

                // The finally block also runs when the consumer stops enumerating early and
                // disposes the iterator, so the connection is closed in both cases.
                try
                {
                    cmd.Connection.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            yield return reader.GetString(0);
                        }
                    }
                }
                finally
                {
                    cmd.Connection.Close();
                }
            }
        }

        public IEnumerable<string> ListForeignKey()
        {
            // These two keys are the only ones FilterKeyValues accepts, and Validate requires both
            // in every mapping.
            yield return "Experiment";
            yield return "Chromatogram";
        }

        public Image Logo
        {
            get { return Resource.GMD; }
        }

        /// <summary>
        /// Returns name, SampleId and value triples of each mapping's chromatogram. Mappings
        /// without a "Chromatogram" key are skipped, so an empty or unmapped list gives an empty
        /// result. When the credential prompt is cancelled, an empty result is returned instead of
        /// an error.
        /// </summary>
        public KeyKeyValueCollection<string, int, object> QueryData(List<SidMapping> samples)
        {
            KeyKeyValueCollection<string, int, object> result = new KeyKeyValueCollection<string, int, object>();
            bool success;
            using (SqlCommand cmd = new SqlCommand())
            using (cmd.Connection = new SqlConnection(GetConnectionString(out success)))
            {
                if (success)
                {
                    // One command and one parameter serve every mapping, and only the parameter
                    // value changes between executions.
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "ProcessedSampleData";
                    cmd.Parameters.Add("@sample", SqlDbType.VarChar);
                    cmd.Connection.Open();
                    try
                    {
                        foreach (SidMapping sim in samples)
                        {
                            if (sim.ForeignKeyMap.ContainsKey("Chromatogram"))
                            {
                                cmd.Parameters["@sample"].Value = sim.ForeignKeyMap["Chromatogram"];
                                using (SqlDataReader reader = cmd.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        // Each row adds the name from column 0, the mapping's
                                        // SampleId and the value from column 1 read as a double,
                                        // so a name returned for two mappings gets two entries
                                        // with different SampleIds.
                                        result.Add(reader.GetString(0), sim.SampleId, reader.GetDouble(1));
                                    }
                                    // The reader is closed before the loop runs the next
                                    // ExecuteReader on the same connection.
                                    reader.Close();
                                }
                            }
                        }
                    }
                    finally
                    {
                        cmd.Connection.Close();
                    }
                }
            }
            return result;
        }

        public bool SupportsAutoMapping
        {
            get { return false; }
        }

        /// <summary>
        /// Builds a SQL-login string from the configured server and database, ignoring
        /// WindowsAuthentication, and leaves the stored credentials and isAuthenticated untouched.
        /// Failed comes back only when the test query yields something other than 1. A login the
        /// server refuses surfaces as the exception from opening the connection in the private
        /// overload.
        /// </summary>
        public ConnectResult TestCredentials(string user, string password)
        {
            SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
            sb.DataSource = _config.Server;
            sb.InitialCatalog = _config.Database;
            sb.UserID = user;
            sb.Password = password;

            if (TestCredentials(sb.ConnectionString))
                return ConnectResult.Success;
            else
                return ConnectResult.Failed;
        }

        /// <summary>
        /// Both keys from ListForeignKey must be present and non-empty. For example, a mapping with
        /// Chromatogram set but no Experiment entry, or with Experiment mapped to an empty string,
        /// gives UnsupportedMapping.
        /// </summary>
        public SidLookUpResult Validate(SidMapping sim)
        {
            // Check that the sim object references foreign keys that are supported by this data provider instance
            if (!ListForeignKey().All(x => sim.ForeignKeyMap.ContainsKey(x)))
            {
                return SidLookUpResult.UnsupportedMapping;
            }
            // now we are sure the needed sim.ForeignKeyMap entries exist
            if (ListForeignKey().Any(x => string.IsNullOrEmpty(sim.ForeignKeyMap[x])))
            {
                return SidLookUpResult.UnsupportedMapping;
            }

            return SidLookUpResult.Valid;
        }

        #endregion IDataProvider implementation

        #region private helper methods

        /// <summary>
        /// Keeps config as the provider's configuration. A non-empty ConnectionString is split into
        /// Server, Database, Username, Password and WindowsAuthentication, overwriting whatever
        /// those fields held, so a connection string alone is enough to configure. With an empty
        /// string the fields are used as they were given.
        /// </summary>
        public void Configure(DataProviderConfiguration config)
        {
            _config = config;

            if (config.ConnectionString != string.Empty)
            {
                SqlConnectionStringBuilder connStrBuilder = new SqlConnectionStringBuilder(config.ConnectionString);
                config.Server = connStrBuilder.DataSource;
                config.Database = connStrBuilder.InitialCatalog;

                config.Username = connStrBuilder.UserID;
                config.Password = connStrBuilder.Password;

                config.WindowsAuthentication = connStrBuilder.IntegratedSecurity;
            }
        }

        /// <summary>
        /// Builds the string from the configuration's server, database and integrated-security
        /// flag, and sets success to false only when the user cancels the prompt. The Username and
        /// Password stored in the configuration never go into the string; only credentials entered
        /// at the prompt do.
        /// </summary>
        private string GetConnectionString(out bool success)
        {
            SqlConnectionStringBuilder connectString = new SqlConnectionStringBuilder();
            connectString.DataSource = _config.Server;
            connectString.InitialCatalog = _config.Database;
            connectString.IntegratedSecurity = _config.WindowsAuthentication;

            // Once authenticated, later calls use the credentials entered at the prompt, also
            // when the user declined PersistCredentials.
            if (isAuthenticated)
            {
                connectString.UserID = _userName;
                connectString.Password = _password;
                success = true;
            }
            else
            {
                // For a SQL login that has not yet passed the test, each call raises
                // AuthenticationRequest again.
                if (!_config.WindowsAuthentication)
                {
                    AuthenticationRequestEventArgs e = new AuthenticationRequestEventArgs();
                    AuthenticationRequest(this, e);
                    if (e.Cancel)
                    {
                        success = false;
                    }
                    else
                    {
                        if (e.PersistCredentials)
                        {
                            _config.Username = e.UserName;
                            _config.Password = e.Password;
                        }

                        connectString.UserID = _userName = e.UserName;
                        connectString.Password = _password = e.Password;

                        // Marked authenticated only when the server accepts the login; a refused
                        // login throws its SqlException here and is prompted for again next time.
                        isAuthenticated = TestCredentials(connectString.ConnectionString);
                        // success is true even when the test query returns something other than 1.
                        // In that case isAuthenticated stays false and the next call prompts
                        // again.
                        success = true;
                    }
                }
                else
                {
                    // integrated security without authentication required (usually)
                    success = true;
                }
            }
            // With Windows authentication no user or password is set, and the string carries
            // Integrated Security instead.
            return connectString.ConnectionString;
        }

        /// <summary>
        /// Opens a connection, runs select 1 and returns true only when the scalar converts to 1. A
        /// failure to open throws from Open, before the try, so it reaches the caller instead of
        /// becoming false.
        /// </summary>
        private bool TestCredentials(string connectionString)
        {
            using (SqlCommand cmd = new SqlCommand())
            using (cmd.Connection = new SqlConnection(connectionString))
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "select 1";
                cmd.Connection.Open();
                try
                {
                    return Convert.ToInt32(cmd.ExecuteScalar()) == 1;
                }
                finally
                {
                    cmd.Connection.Close();
                }
            }
        }

        #endregion private helper methods

        public override string ToString()
        {
            return ComponentName;
        }

        #region IDbConnection methods

        /// <summary>
        /// Turns a cancelled prompt into an OperationCanceledException, so callers get either a
        /// usable string or an exception, never a flagged failure.
        /// </summary>
        public string ConnectionString()
        {
            bool success;
            string cs = GetConnectionString(out success);
            if (!success) throw new OperationCanceledException("User aborted authentication");
            return cs;
        }

        /// <summary>
        /// Returns an unopened connection that the caller owns and must dispose. Any credential
        /// prompt happens here, not at Open.
        /// </summary>
        public IDbConnection BuildConnection()
        {
            return new SqlConnection(ConnectionString());
        }
        #endregion IDbConnection methods
    }
}
