/*
 * Connects an XEML sampling document to a SQL Server database of enzyme measurements. Every
 * database method first calls BuildConnection, which reads the shared MyConfig and, for SQL
 * logins, raises AuthenticationRequest so a handler can supply or cancel credentials; a cancelled
 * request skips the query. AutoMap fills the Experiment and Sample keys of each sample mapping,
 * Validate checks that a mapped pair still has rows in FreshWeights, and QueryData calls Validate
 * for each sample before reading values from ProcessedSampleData. ConnectionString and
 * SetConnectionString convert between the config and a connection string.
 */
using EnzymeLabLib;
using Caldaza.Common.Collections;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Text;
using Xeml.Document;
using Xeml.Document.Contracts;
using Xeml.Sampling;
using Xeml.Sampling.Contracts;
using Xeml.SQLDataProviders;
using Logger = Caldaza.Common.Logging.Logging;

namespace XemlDataProvider {
    public class EnzymeLabDataProvider : IDataProvider, IXemlComponent {
        public DataProviderConfiguration Configuration {
            get { return null; }
        }
		
        #region IXemlComponent Members

        public event EventHandler<AuthenticationRequestEventArgs> AuthenticationRequest;

        private const string URI = "http://www.research.example/xeml/2007/enzymelab";
        private MyConfig _config;

        public EnzymeLabDataProvider()
        {
            // With these defaults BuildConnection uses integrated security and raises no
            // authentication request until UseWinAuthentication is turned off, for example through
            // SetConnectionString.
            _config = new MyConfig { Server = "dbserver.example", Database = "EnzymeLaborDB", UseWinAuthentication = true };
            FriendlyName = "DasIstEinFriendlyName";
        }

        private AuthenticationRequestEventArgs CheckAuthentication() {
            return new AuthenticationRequestEventArgs("PASSWORD_PLACEHOLDER", "lab");
        }	
		
        public override string ToString() {
            return ComponentName;
        }


        /// <summary>
        /// Builds a new, unopened connection from the current _config values on every call, so
        /// config changes take effect on the next query. With integrated security the out flag
        /// stays false and no event is raised; otherwise handlers receive prefilled credentials,
        /// may replace them, and can set Cancel, which every caller checks before opening.
        /// </summary>
        private SqlConnection BuildConnection(out bool userCancel) {
            userCancel = false;
            var sb = new SqlConnectionStringBuilder();
            sb.DataSource = _config.Server;
            sb.InitialCatalog = _config.Database;
            sb.IntegratedSecurity = _config.UseWinAuthentication;
            if (!sb.IntegratedSecurity) {
                var e = new AuthenticationRequestEventArgs();
                e.UserName = "lab";
                e.Password = "PASSWORD_PLACEHOLDER";
                // Handlers run synchronously, so whatever they leave in UserName, Password and
                // Cancel is read back immediately afterwards.
                OnAuthenticationRequest(e);
                sb.UserID = e.UserName;
                sb.Password = e.Password;
                userCancel = e.Cancel;

            }
            return new SqlConnection(sb.ConnectionString);
        }

        /// <summary>
        /// Raises the authentication request event.
        /// </summary>
        /// <param name="args">The instance containing the event data.</param>
        protected virtual void OnAuthenticationRequest(AuthenticationRequestEventArgs args) {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            EventHandler<AuthenticationRequestEventArgs> handler = this.AuthenticationRequest;
            if (handler != null)
                handler(this, args);
        }

        public Image Logo {
            get { return Resource.ELTON; }
        }

        #endregion IXemlComponent

        #region IDataProvider Members
		
		

        public MyConfig ConfiguartionObject {
            get { return _config; }
        }

        public bool SupportsAutoMapping {
            get { return true; }
        }

        /// <summary>
        /// These two names are the same strings that FilterKeyValues, AutoMap, Validate and
        /// QueryData use as ForeignKeyMap keys.
        /// </summary>
        public IEnumerable<string> ListForeignKey() {
            return new string[] { "Experiment", "Sample" };
        }

        /// <summary>
        /// Lists candidate values for one key, narrowed by an optional filter on the other key. The
        /// stored procedure always receives both parameters, and the unused one keeps its default
        /// of -1 or an empty string. A null filter throws for the keys Experiment and Sample.
        /// </summary>
        public IEnumerable<string> FilterKeyValues(string key, string filter) {
            int sample = -1;
            string experiment = string.Empty;
            List<string> ret = new List<string>();

            if (key == "Experiment") {
                // For example, "Sample=12" splits into "Sample" and "12", so sample becomes 12. A
                // non-numeric value makes TryParse set sample to 0, not leave it at -1.
                if (filter.StartsWith("Sample=")) {
                    var filterCriteria = filter.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (filterCriteria.Length >= 2)
                        int.TryParse(filterCriteria[1], out sample);
                }
            } else if (key == "Sample") {
                // Unlike the Experiment branch, a Sample lookup without a usable "Experiment="
                // filter returns the empty list without touching the database. "Experiment=" alone
                // yields one entry and returns early, while "Experiment=a=b" takes only "a".
                if (filter.StartsWith("Experiment=")) {
                    var filterCriteria = filter.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (filterCriteria.Length >= 2)
                        experiment = filterCriteria[1];
                    else return ret;
                } else 
                    return ret;
            }
            // Keys other than Experiment and Sample fall through with both defaults and still
            // query the procedure.
            bool userCancel;
            using (var conn = BuildConnection(out userCancel)) {
                if (!userCancel) {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Connection = conn;
                    cmd.CommandText = "[dbo].[GetExperimentOrSample]";
                    cmd.Parameters.Add("@experiment", SqlDbType.NVarChar);
                    cmd.Parameters.Add("@sample", SqlDbType.Int);

                    conn.Open();
                    try {
                        cmd.Parameters["@experiment"].Value = experiment;
                        cmd.Parameters["@sample"].Value = sample;
                        using (SqlDataReader reader = cmd.ExecuteReader()) {
                            while (reader.Read()) {
                                // Only the first column of each row is kept, converted with
                                // ToString.
                                ret.Add(reader.GetValue(0).ToString());
                            }
                            reader.Close();
                        }
                    } finally {
                        conn.Close();
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Rebuilds the key map of every mapping. Each map is cleared first, then Experiment and
        /// Sample are added only when FreshWeights has at least one row for expName and that
        /// mapping's SampleId. One command is reused, and its parameter values are replaced for
        /// each mapping. If authentication is cancelled, no map is cleared.
        /// </summary>
        public void AutoMap(Guid expId, string expName, IEnumerable<SidMapping> sidmappings) {
            bool userCancel;
            using (var conn = BuildConnection(out userCancel)) {
                if (!userCancel) {
                    SqlCommand cmd = new SqlCommand();
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.CommandText = "select * from [dbo].[FreshWeights] where Experiment_Fk = @experiment and Sample = @sample";
                    cmd.Parameters.Add("@experiment", SqlDbType.NVarChar);
                    cmd.Parameters.Add("@sample", SqlDbType.Int);

                    conn.Open();
                    try {
                        foreach (var sim in sidmappings) {
                            // Clearing before the lookup means a sample without FreshWeights rows
                            // ends up with an empty map, which Validate then reports as
                            // Incomplete.
                            sim.ForeignKeyMap.Clear();
                            cmd.Parameters["@experiment"].Value = expName;
                            cmd.Parameters["@sample"].Value = sim.SampleId;
                            using (SqlDataReader reader = cmd.ExecuteReader()) {
                                if (reader.HasRows) {
                                    sim.ForeignKeyMap.Add("Experiment", expName);
                                    sim.ForeignKeyMap.Add("Sample", sim.SampleId.ToString());
                                }
                                reader.Close();
                            }
                        }
                    } finally {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Classifies a mapping in order: a missing key or a non-integer Sample value gives
        /// Incomplete, a cancelled authentication gives Unmapped, and otherwise a FreshWeights
        /// query gives Mapped if any row exists and Unmapped if none does. For example,
        /// {Experiment: "E1", Sample: "x7"} stops at the TryParse as Incomplete without opening a
        /// connection.
        /// </summary>
        public SidLookUpResult Validate(SidMapping sim) {
            if (!sim.ForeignKeyMap.ContainsKey("Experiment") || !sim.ForeignKeyMap.ContainsKey("Sample"))
                return SidLookUpResult.Incomplete;

            int result = -1;

            if (!int.TryParse(sim.ForeignKeyMap["Sample"], out result))
                return SidLookUpResult.Incomplete;

            bool userCancel;
            using (var conn = BuildConnection(out userCancel)) {
                if (userCancel)
                    return SidLookUpResult.Unmapped;
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                cmd.CommandText = "select * from [dbo].[FreshWeights] where Experiment_Fk = @experiment and Sample = @sample";
                cmd.Parameters.Add("@experiment", SqlDbType.NVarChar);
                cmd.Parameters.Add("@sample", SqlDbType.Int);
                    
                conn.Open();
                try {
                    SidLookUpResult ret = SidLookUpResult.Unmapped;
                    cmd.Parameters["@experiment"].Value = sim.ForeignKeyMap["Experiment"];
                    // The value already passed TryParse above, so this Parse cannot fail.
                    cmd.Parameters["@sample"].Value = int.Parse(sim.ForeignKeyMap["Sample"]);
                    using (SqlDataReader reader = cmd.ExecuteReader()) {
                        if (reader.HasRows) {
                            ret = SidLookUpResult.Mapped;
                        } else {
                            ret = SidLookUpResult.Unmapped;
                        }
                        reader.Close();
                    }
                    return ret;
                } finally {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Opens and closes a connection built from the current config. Any exception during Open
        /// becomes Failure instead of propagating.
        /// </summary>
        public ConnectResult TestConnection(string user, string passwd) {
            // With Windows authentication user and password are not used.
            var sb = new SqlConnectionStringBuilder(ConnectionString());
            if (!sb.IntegratedSecurity) {
                sb.UserID = user;
                sb.Password = passwd;
            }
            SqlConnection connection = new SqlConnection(sb.ConnectionString);
            ConnectResult ret;
            try {
                connection.Open();
                ret = ConnectResult.Success;
            } catch (Exception) {
                ret = ConnectResult.Failure;
            }
            finally {
                connection.Close();			
				connection = null;
			} 
            return ret;
        }

        /// <summary>
        /// Returns values keyed by metabolite name and SampleId. Each sample is checked with
        /// Validate, which opens its own separate connection, and only Mapped samples run
        /// ProcessedSampleData; the others add nothing. Column 3 of each row must be a string and
        /// column 4 a double.
        /// </summary>
        public KeyKeyValueCollection<string, int, object> QueryData(List<SidMapping> samples) {
            KeyKeyValueCollection<string, int, object> ret = new KeyKeyValueCollection<string, int, object>();
            bool userCancel;
            using (var conn = BuildConnection(out userCancel)) {
                // A cancelled authentication returns the empty collection without opening the
                // connection.
                if (userCancel)
                    return ret;
                conn.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Connection = conn;
                cmd.CommandText = "ProcessedSampleData";
                cmd.Parameters.Add("@experiment", SqlDbType.NVarChar);
                cmd.Parameters.Add("@sample", SqlDbType.Int);
                try {
                    foreach (var sm in samples) {
                        if (Validate(sm) == SidLookUpResult.Mapped) {
                            cmd.Parameters["@experiment"].Value = sm.ForeignKeyMap["Experiment"];
                            cmd.Parameters["@sample"].Value = int.Parse(sm.ForeignKeyMap["Sample"]);
                            using (SqlDataReader reader = cmd.ExecuteReader()) {
                                while (reader.Read()) {
                                    string metabolite = reader.GetString(3);
                                    double value = reader.GetDouble(4);
                                    // If a metabolite appears more than once for one sample, the
                                    // later row overwrites the earlier one, so the last row read
                                    // wins. Keys use the mapping's SampleId, not the Sample string
                                    // in its ForeignKeyMap.
                                    if (ret.Contains(metabolite, sm.SampleId))
                                        ret[metabolite, sm.SampleId] = value;
                                    else
                                        ret.Add(metabolite, sm.SampleId, value);
                                }
                                reader.Close();
                            }
                        }
                    }
                } finally {
                    conn.Close();
                }
            }
            return ret;
        }

        #endregion IDataProvider Members


        #region IXemlComponent Members


        public string Uri {
            get { return URI; }
        }

        public string Publisher {
            get { return "Example Research Organisation"; }
        }

        private System.Version _version = new System.Version(1, 0, 0, 0);
        public System.Version Version {
            get { return _version; }
        }

        public string ComponentName {
            get { return "EnzymeLabProvider"; }
        }

        public string Author {
            get { return "Alex Example"; }
        }

        public string Description {
            get { return "A data provider for the highthroughput enzyme platform of the Example research group."; }
        }

        /// <summary>
        /// The copy starts with the constructor defaults, so this instance's server, database,
        /// authentication flag and FriendlyName are not carried over.
        /// </summary>
        public IXemlComponent Copy() {
            return new EnzymeLabDataProvider();
        }
		
		
        private string _friendlyName;

		/// <summary>
		/// Only the server, database and integrated-security flag are written, so this string never
		/// contains credentials; TestConnection adds them separately.
		/// </summary>
		public string ConnectionString() {
            var sb = new SqlConnectionStringBuilder();
            sb.DataSource = _config.Server;
            sb.InitialCatalog = _config.Database;
            sb.IntegratedSecurity = _config.UseWinAuthentication;
            return sb.ToString();
		}

		/// <summary>
		/// Any other settings in value, such as a user ID or password, are dropped. An unparsable
		/// string makes the builder throw before the config changes, and each assignment raises
		/// PropertyChanged only when the value differs.
		/// </summary>
		public void SetConnectionString(string value) {
            var sb = new SqlConnectionStringBuilder(value);
            _config.Server = sb.DataSource;
            _config.Database = sb.InitialCatalog;
            _config.UseWinAuthentication = sb.IntegratedSecurity;
		}

		public string FriendlyName {
			get {return _friendlyName;}
			set {_friendlyName = value;}
		}

        #endregion
        #region IXemlComponent Members


        public event EventHandler<XemlFilePathRequestEventArgs> XemlFilePathRequest;

        public INotifyPropertyChanged ConfigurationObject {
            get { return null; }
        }

        #endregion

    }
}
