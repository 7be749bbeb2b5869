/*
 * Exposes a SQL Server enzyme-lab database as a sample data provider. It maps sample IDs to
 * Experiment/Sample foreign keys, lists candidate key values and reads per-sample attribute
 * values. Configure fills a single shared Config, and each database call builds a fresh connection
 * string from it. Unless Windows authentication is on, each call first raises
 * AuthenticationRequest to get a user name and password; with no subscriber it is cancelled and
 * yields an empty or error result. QueryData runs Validate on every mapping, which opens its own
 * connection, before it queries the stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

using Xeml.Sampling;
using Xeml.Sampling.Contracts;
using Xeml.Document;
using Xeml.Document.Contracts;
using Caldaza.Common.Collections;

using System.Data.SqlClient;
using System.Data;

namespace EnzymeLib {
    
    public class EnzymeLabProvider : IDataProvider, IXemlComponent {

        #region - Interface Implementation -

        private const string URI = "http://www.institute.example/xeml/2009/enzymelab";

        private Version _version = new Version(1, 0, 0);
        public string Author {
            get { return "Alex Example"; }
        }

        public string ComponentName {
            get { return "EnzymeLabProvider"; }
        }

        public string Description {
            get { return "A data provider for the highthroughput enzyme platform of the AG Sample."; }
        }

        public string Publisher {
            get { return "Example Institute of Plant Research"; }
        }

        public string Uri {
            get { return URI; }
        }

        public Version Version {
            get { return _version; }
        }

        /// <summary>
        /// Returns a new provider with a default Config; neither the current settings nor any event
        /// subscribers carry over.
        /// </summary>
        public IXemlComponent Copy() {
            return new EnzymeLabProvider();
        }
        #endregion

        /// <summary>
        /// AutoMap can derive mappings from the FreshWeights table, so automatic mapping is
        /// offered.
        /// </summary>
        public bool SupportsAutoMapping {
            get { return true; }
        }

        #region - Image -

        public Image Logo {
            get { return Resource.ELTON; }
        }
        #endregion

        #region - ConfigurationObject -
        /// <summary>
        /// The one Config instance behind ConfigurationObject and every connection-string build;
        /// edits made through the returned object affect later database calls.
        /// </summary>
        private Config _config = new Config();
        /// <summary>
        /// A Config object with basic configuration options.
        /// </summary>
        public System.ComponentModel.INotifyPropertyChanged ConfigurationObject
        {
            get { return _config; }
        }

        /// <summary>
        /// Feeds the Config from a stored configuration. A non-empty connection string is parsed
        /// into the configuration's server, database and login mode first, as the GMD
        /// provider does.
        /// </summary>
        public void Configure(Xeml.SQLDataProviders.DataProviderConfiguration config) {
            // A non-empty connection string overwrites the server, database and login fields of
            // the passed object itself before they are copied. For example, "Data Source=A;Initial
            // Catalog=B;Integrated Security=true" gives Server A, Database B and Windows login on.
            if (!string.IsNullOrEmpty(config.ConnectionString)) {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(config.ConnectionString);
                config.Server = builder.DataSource;
                config.Database = builder.InitialCatalog;
                config.WindowsAuthentication = builder.IntegratedSecurity;
            }
            _config.Server = config.Server;
            _config.Database = config.Database;
            _config.WinAuthentication = config.WindowsAuthentication;
        }
        #endregion

        #region - Foreign Keys -
        public IEnumerable<string> ListForeignKey() {
            return new string[] { "Experiment", "Sample" }; //EnzymeLab identifies its samples by an experiment and a sample number within it
        }

        #endregion

        #region - test credentials -
        /// <summary>
        /// Tries to open the database connection with the given credentials
        /// </summary>
        public ConnectResult TestCredentials(string user, string password) {
            // The connection is opened only to see whether these credentials and the configured
            // server work.
            SqlConnection con = new SqlConnection(BuildConnectionString(user, password));
            ConnectResult result = ConnectResult.NoSql;
            try {
                con.Open();
                // The result becomes Ok only if Open returns; any exception (bad login,
                // unreachable server, bad settings) leaves NoSql.
                result = ConnectResult.Ok;
            }
            catch (Exception)
            {
                result = ConnectResult.NoSql;
            }
            finally {
                // Runs even after a failed Open; in SqlClient, Close on a connection that is not
                // open does nothing.
                con.Close();
                con = null;
            }
            return result;
        }
        #endregion

        #region - Automap -

        /// <summary>
        /// Automatically creates mapping for the given sampleIds, for which corresponding samples are found within the database
        /// </summary>
        public IEnumerable<SidMapping> AutoMap(Guid expId, string expName, IEnumerable<int> samples) {
            // Each input sample ID adds one mapping to the list, found or not. If authentication
            // is cancelled, the list comes back empty.
            List<SidMapping> results = new List<SidMapping>();
            AuthenticationRequestEventArgs authArgs = GetAuthentication();
            if (!authArgs.Cancel) {
                using (SqlConnection con = new SqlConnection(BuildConnectionString(authArgs))) {
                    // One command is built once and reused; only the parameter values change per
                    // sample, all on the same open connection.
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = con;
                    cmd.CommandText = "select * from [dbo].[FreshWeights] where Experiment_Fk = @experiment and Sample = @sample";
                    cmd.Parameters.Add("@experiment", SqlDbType.NVarChar);
                    cmd.Parameters.Add("@sample", SqlDbType.Int);
                    con.Open();
                    try {
                        foreach (int sid in samples) {
                            SidMapping map = new SidMapping(sid);
                            cmd.Parameters["@experiment"].Value = expName;
                            cmd.Parameters["@sample"].Value = sid;
                            using (var reader = cmd.ExecuteReader()) {
                                // This is an existence check only, so no row is read. For example,
                                // expName "E1" and sid 7 with a matching row map to Experiment
                                // "E1", Sample "7"; without a row the mapping gets no keys here.
                                if (reader.HasRows) {
                                    map.ForeignKeyMap.Add("Experiment", expName);
                                    map.ForeignKeyMap.Add("Sample", sid.ToString());
                                }
                                reader.Close();
                            }
                            results.Add(map);
                        }
                    }
                    finally {
                        con.Close();
                    }
                }
            }
            return results;
        }
        #endregion

        #region - Foreign Key Value Filtering -

        /// <summary>
        /// Lists the values of the given foreign key that match the other key given in the filter
        /// </summary>
        public IEnumerable<string> FilterKeyValues(string key, Dictionary<string, string> filter) {
            // These defaults are sent to the procedure for whichever key is not being filtered on.
            int sample = -1;
            string experiment = "";
            List<string> results = new List<string>();

            // Listing experiments needs a Sample entry in the filter. An unparseable Sample leaves
            // -1 and still queries; for example, {Sample:"12"} sends experiment "" and sample 12.
            if (key == "Experiment") {
                if (filter.ContainsKey("Sample")) {
                    string s = filter["Sample"];
                    int i;
                    if (int.TryParse(s, out i))
                        sample = i;
                }
                else return results;
            }
            else if (key == "Sample") {
                // Listing samples needs a non-empty Experiment. A missing or empty value returns
                // the empty list without opening a connection.
                if (filter.ContainsKey("Experiment")) {
                    experiment = filter["Experiment"];
                    if (String.IsNullOrEmpty(experiment)) return results;
                }
                else return results;
            }
            else
                return results;

            // Authentication is asked for only after the filter checks pass, so rejected filters
            // never trigger the event.
            AuthenticationRequestEventArgs authArgs = GetAuthentication();
            if (!authArgs.Cancel) {
                using (SqlConnection con = new SqlConnection(BuildConnectionString(authArgs))) {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Connection = con;
                    cmd.CommandText = "[dbo].[GetExperimentOrSample]";
                    cmd.Parameters.Add("@experiment", SqlDbType.NVarChar);
                    cmd.Parameters.Add("@sample", SqlDbType.Int);
                    con.Open();
                    try {
                        cmd.Parameters["@experiment"].Value = experiment;
                        cmd.Parameters["@sample"].Value = sample;
                        using (var reader = cmd.ExecuteReader()) {
                            // Only the first column of each row is kept, as text, in the order the
                            // procedure returns.
                            while (reader.Read())
                                results.Add(reader.GetValue(0).ToString());
                            reader.Close();
                        }
                    }
                    finally {
                        con.Close();
                    }
                }
            }
            return results;
        }
        #endregion

        #region - QueryData -
        /// <summary>
        /// This method must build an KeyKeyValueCollection which connects one propertyname and the sampleId with its corresponding value. e.g "MetObject","ExpId1_Sample_Id1", 5690
        /// </summary>
        /// <param name="samples">a collection which contains a sid=>encoded path mapping</param>
        /// <returns></returns>
        public KeyKeyValueCollection<string, int, object> QueryData(List<SidMapping> samples) {
            // Results are keyed by attribute name and SampleId and hold the measured value.
            KeyKeyValueCollection<string, int, object> results = new KeyKeyValueCollection<string, int, object>();

            AuthenticationRequestEventArgs authArgs = GetAuthentication();
            if (!authArgs.Cancel) {
                using (SqlConnection con = new SqlConnection(BuildConnectionString(authArgs))) {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Connection = con;
                    cmd.CommandText = "ProcessedSampleData";
                    cmd.Parameters.Add("@experiment", SqlDbType.NVarChar);
                    cmd.Parameters.Add("@sample", SqlDbType.Int);
                    con.Open();
                    try {
                        foreach (SidMapping sid in samples) {
                            // Validate opens a separate connection and may raise
                            // AuthenticationRequest again for each mapping. Mappings that are not
                            // Found add nothing to the results.
                            if (Validate(sid) == SidLookUpResult.Found) {
                                //prepare database request with recieved foreign keys
                                cmd.Parameters["@experiment"].Value = sid.ForeignKeyMap["Experiment"];
                                // This parse cannot throw here, because Validate returns Found
                                // only after TryParse accepted the same value.
                                cmd.Parameters["@sample"].Value = int.Parse(sid.ForeignKeyMap["Sample"]);
                                using (var reader = cmd.ExecuteReader()) {
                                    while (reader.Read()) {
                                        //add data to KeyKeyValueCollection
                                        string attrName = reader.GetString(3);
                                        double dataValue = reader.GetDouble(4);

                                        // Repeated rows for the same attribute and sample
                                        // overwrite earlier ones, so the last row read wins.
                                        if (results.Contains(attrName, sid.SampleId))
                                            results[attrName, sid.SampleId] = dataValue;
                                        else
                                            results.Add(attrName, sid.SampleId, dataValue);
                                    }
                                    reader.Close();
                                }
                            }
                        }
                    }
                    finally {
                        con.Close();
                    }
                }
            }
            return results;
        }
        #endregion
        #region - Validate -
        public SidLookUpResult Validate(SidMapping sid) {
            // Both keys must be present and Sample must be an integer; these checks run before any
            // authentication or database access.
            if (!sid.ForeignKeyMap.ContainsKey("Experiment") || !sid.ForeignKeyMap.ContainsKey("Sample"))
                return SidLookUpResult.InvalidMapping;
            int tmp;
            if (!int.TryParse(sid.ForeignKeyMap["Sample"], out tmp))
                return SidLookUpResult.InvalidMapping;
            // Cancelled authentication returns SidError, the same result as a sample that is not
            // found.
            AuthenticationRequestEventArgs authArgs = GetAuthentication();
            if (!authArgs.Cancel) {
                using (SqlConnection con = new SqlConnection(BuildConnectionString(authArgs))) {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = con;
                    cmd.CommandText = "select * from [dbo].[FreshWeights] where Experiment_Fk = @experiment and Sample = @sample";
                    cmd.Parameters.Add("@experiment", SqlDbType.NVarChar);
                    cmd.Parameters.Add("@sample", SqlDbType.Int);
                    // A fresh connection per call, separate from any connection the caller holds.
                    con.Open();
                    try {
                        SidLookUpResult ret = SidLookUpResult.SidError;
                        cmd.Parameters["@experiment"].Value = sid.ForeignKeyMap["Experiment"];
                        cmd.Parameters["@sample"].Value = int.Parse(sid.ForeignKeyMap["Sample"]);
                        using (var reader = cmd.ExecuteReader()) {
                            if (reader.HasRows) {
                                ret =  SidLookUpResult.Found;
                            }
                            else {
                                ret = SidLookUpResult.SidError;
                            }
                            reader.Close();
                        }
                        // Returning from inside try still runs the finally block, so the
                        // connection is closed before the caller sees the result.
                        return ret;
                    }
                    finally {
                        con.Close();
                    }
                }
            }
            else
                return SidLookUpResult.SidError;
        }


        #endregion

        #region - Private Methods -

        private string BuildConnectionString(string user, string password) {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = _config.Server;
            builder.InitialCatalog = _config.Database;
            // Integrated security ignores the supplied user and password entirely.
            if (_config.WinAuthentication)
                builder.IntegratedSecurity = true;
            else {
                // Null or empty credentials become a single space, so a cancelled or blank prompt
                // yields UserID " " rather than none.
                builder.UserID = string.IsNullOrEmpty(user) ? " " : user;
                builder.Password = string.IsNullOrEmpty(password) ? " " : password;
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// The user name and password come from the authentication event args; under Windows login
        /// they are ignored.
        /// </summary>
        private string BuildConnectionString(AuthenticationRequestEventArgs args) {
            return BuildConnectionString(args.UserName, args.Password);
        }

        #endregion 

        #region - Authentication -
        /// <summary>
        /// Backing delegate for AuthenticationRequest, null until a handler subscribes;
        /// GetAuthentication tests it.
        /// </summary>
        private event EventHandler<AuthenticationRequestEventArgs> _authRequest;
        public event EventHandler<AuthenticationRequestEventArgs> AuthenticationRequest {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _authRequest += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _authRequest -= value; }
        }

        /// <summary>
        /// Under Windows login the args are returned as constructed, without raising the event.
        /// Otherwise the handlers fill UserName and Password or set Cancel. With no handler, Cancel
        /// is forced true so that callers skip the database.
        /// </summary>
        private AuthenticationRequestEventArgs GetAuthentication() {
            AuthenticationRequestEventArgs args = new AuthenticationRequestEventArgs();
            if (_config.WinAuthentication)
                return args;
            if (_authRequest != null)
                _authRequest(this, args);
            else
                args.Cancel = true;
            return args;
        }

        #endregion

        /// <summary>
        /// Backing delegate for XemlFilePathRequest, with the same synchronized add and remove as
        /// AuthenticationRequest.
        /// </summary>
        private event EventHandler<XemlFilePathRequestEventArgs> _xemlFilePathRequest;
        public event EventHandler<XemlFilePathRequestEventArgs> XemlFilePathRequest {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _xemlFilePathRequest += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _xemlFilePathRequest -= value; }
        }
    }
}
