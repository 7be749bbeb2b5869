/*
 * Builds a SQL Server connection string from five editable connection properties and uses it to
 * read processed sample values through a stored procedure. Any change to a property rebuilds the
 * whole string and raises ConnectionStringChanged. At query time, $user and $passwd placeholders
 * in the stored string can be filled by handlers of AuthenticationRequest. The result is resolved
 * into a working string for that query only. QueryData then runs the procedure once per mapped
 * sample and gathers (feature, sample id, value) entries into one table.
 */
using Caldaza.Common;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using Caldaza.Common.Threads;
using Caldaza.Common.Collections;
using Caldaza.Common.Parsing;
using Xeml.Document.Contracts;
using Xeml.Sampling;
using Xeml.Sampling.Contracts;
using Xeml.Document;

namespace XemlDataProvider
{
    public class GmdDataProvider : IDataProvider, IXemlComponent
    {
        #region Member Variables

        /// <summary>
        /// Parsed into ComponentId on every read, so every instance and every Copy reports the same
        /// id.
        /// </summary>
        private const string GUID = "FFFEAE5E-F25E-4377-BBFE-612A3B7E85DB";

        /// <summary>
        /// ConnectionStrProperties hands out this same list, so edits a caller makes through it
        /// reach BuildConnectionString.
        /// </summary>
        List<CustomProperty> _connProps = new List<CustomProperty>();

        /// <summary>
        /// Last built or assigned string; it may still hold $user and $passwd placeholders, which
        /// are replaced only in the per-query copy and never stored back here.
        /// </summary>
        string _connString;

        private Config _config = new Config();

        #endregion

        #region Constructor

        public GmdDataProvider()
        {
            #region Connection Properties

            // Server and database get a one-item list of choices beside their default; user and
            // password get only a default.
            var serverProp = new CustomProperty<string>("sqlserver.example", new string[] { "sqlserver.example" });
            var databaseProp = new CustomProperty<string>("metabolomics", new string[] { "metabolomics" });
            var userProp = new CustomProperty<string>("joe biologist");
            var pwdProp = new CustomProperty<string>("<password>");
            var wausProp = new CustomProperty<bool>(true);

            serverProp.Name = "Server";
            databaseProp.Name = "Database";
            userProp.Name = "User";
            pwdProp.Name = "Password";
            wausProp.Name = "Windows Authentication";

            serverProp.Comment = "The name of the server where the data are located.";
            databaseProp.Comment = "The name of the database";
            userProp.Comment = "The name of an authorized user";
            pwdProp.Comment = "The password of the user";
            wausProp.Comment = "Indicates whether or not the integrated windows authentication is used.";

            pwdProp.PasswordMask = true;

            _connProps.Add(serverProp);
            _connProps.Add(databaseProp);
            _connProps.Add(userProp);
            _connProps.Add(pwdProp);
            _connProps.Add(wausProp);

            // Handlers are attached only after all five properties are added and named, so no
            // rebuild runs against a half-filled list during construction. The string is then
            // built once from the defaults, so QueryData finds it set.
            serverProp.ValueChanged += OnPropChanged;
            databaseProp.ValueChanged += OnPropChanged;
            userProp.ValueChanged += OnPropChanged;
            pwdProp.ValueChanged += OnPropChanged;
            wausProp.ValueChanged += OnPropChanged;
            BuildConnectionString();

            #endregion
        }

        private void OnPropChanged(object sender, EventArgs e)
        {
            BuildConnectionString();
        }

        /// <summary>
        /// Gathers credentials for placeholder filling. For "User ID=$user;Password=abc", $user is
        /// present, so user stays empty. The password fragment splits on '=' into
        /// ["Password","abc"], giving password "abc". Both are then passed to AuthenticationRequest
        /// handlers before the args are returned.
        /// </summary>
        private AuthenticationRequestEventArgs CheckAuthentication()
        {
            string user = "";
            string password = "";
            // With neither placeholder present no event is raised and both values come back empty;
            // BuildWorkingConnectionString then finds nothing to replace.
            if (this._connString.Contains("$user") || this._connString.Contains("$passwd"))
            {
                // A placeholder that is present is left for the handler; only the half already
                // written into the string is read out, so the handler sees it.
                if (!this._connString.Contains("$user"))
                {
                    string[] connStrFrags = _connString.Split(";".ToCharArray());
                    foreach (string frag in connStrFrags)
                    {
                        // Case is ignored on both sides, so this matches the "User ID" key the
                        // builder writes.
                        if (frag.ToLower().Contains("User Id".ToLower()))
                        {
                            String[] vals = frag.Split("=".ToCharArray());
                            if (vals.Length > 1) user = vals[1];
                        }

                    }
                }
                if (!this._connString.Contains("$passwd"))
                {
                    string[] connStrFrags = _connString.Split(";".ToCharArray());
                    foreach (string frag in connStrFrags)
                    {
                        // Matches any fragment whose key or value contains "pwd" or "password"
                        // (the key the builder writes) in any case, so a value such as a user name
                        // with those letters can also be taken as the password.
                        if (frag.ToLower().Contains("PWD".ToLower()) || frag.ToLower().Contains("password"))
                        {
                            String[] vals = frag.Split("=".ToCharArray());
                            if (vals.Length > 1) password = vals[1];
                        }

                    }
                }
                var arg = new AuthenticationRequestEventArgs(user, password);
                OnAuthenticationRequest(arg);

                return arg;
            }
            else
                return new AuthenticationRequestEventArgs(user, password);

        }
        #endregion

        public override string ToString()
        {
            return ComponentName;
        }

        #region Working Strings

        private string BuildWorkingConnectionString(AuthenticationRequestEventArgs args)
        {
            return BuildWorkingConnectionString(args.UserName, args.Password);
        }


        /// <summary>
        /// Replaces every occurrence of each placeholder with the given text as is; an empty user
        /// or password removes the placeholder and leaves the key with no value.
        /// </summary>
        private string BuildWorkingConnectionString(string user, string password)
        {
            string connString = _connString.Replace("$user", user);
            connString = connString.Replace("$passwd", password);
            return connString;
        }
        #endregion

        /// <summary>
        /// Rebuilds from scratch on every call, matching properties by Name, so their order in the
        /// list does not change the result.
        /// </summary>
        public void BuildConnectionString()
        {
            System.Data.SqlClient.SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
            bool integrated = false;
            foreach (CustomProperty prop in _connProps)
            {
                switch (prop.Name)
                {
                    case "Server" :
                        sb.DataSource = prop.GetValue();
                        break;
                    case "Database":
                        sb.InitialCatalog = prop.GetValue();
                        break;
                    case "User":
                        // An empty user or password is left out of the string instead of being
                        // written as an empty key.
                        if (!String.IsNullOrEmpty(prop.GetValue()))
                        {
                            sb.UserID = prop.GetValue();
                        }
                        break;
                    case "Password":
                        if (!String.IsNullOrEmpty(prop.GetValue()))
                        {
                            sb.Password = prop.GetValue();
                        }
                        break;
                    case "Windows Authentication":
                        prop.TryGetValue<bool>(out integrated);
                        break;
                }
            }
            // Set after the loop, so it comes from the Windows Authentication property wherever
            // that sits in the list; when true, SqlClient uses the Windows login instead of User
            // ID and Password.
            sb.IntegratedSecurity = integrated;

            // Going through the setter raises ConnectionStringChanged; in the constructor no
            // handler can be attached yet, so the first build notifies no one.
            ConnectionString = sb.ConnectionString;
        }

        protected virtual void OnAuthenticationRequest(AuthenticationRequestEventArgs args)
        {
            if (AuthenticationRequest != null) AuthenticationRequest(this, args);
        }

        protected virtual void OnConnectionStringChanged()
        {
            if (ConnectionStringChanged != null) ConnectionStringChanged(this, new EventArgs());
        }

        #region IDataProvider Members

        public event EventHandler<AuthenticationRequestEventArgs> AuthenticationRequest;

        public event EventHandler ConnectionStringChanged;

        public string ConnectionString
        {
            get
            {
                return _connString;
            }
            // Assigned text is kept verbatim and no property is updated from it; the next property
            // change rebuilds and replaces it.
            set
            {
                _connString = value;
                OnConnectionStringChanged();
            }
        }

        public bool SupportsConnectionStrBuild
        {
            get { return true; }
        }

        public List<CustomProperty> ConnectionStrProperties
        {
            get { return _connProps; }
        }

        public bool SupportsPopulating {
            get {
                return true;
            }
        }

        public void Populate(Guid experimentId, string experimentName, IEnumerable<SidMapping> sampleIds) {
            throw new NotImplementedException();
        }
        public IEnumerable<string> ForeignKeyList()
        {
            return new string[] { "Experiment", "Chromatogram" };
        }

        /// <summary>
        /// Resolves placeholders first, so AuthenticationRequest handlers run before any connection
        /// is opened. With no samples, or none carrying a Sample key, an empty table is returned
        /// after opening and closing the connection.
        /// </summary>
        public KeyKeyValueCollection<string, int, object> QueryData(List<SidMapping> samples)
        {
            KeyKeyValueCollection<string, int, object> tbl = new KeyKeyValueCollection<string, int, object>();

            var authArgs = this.CheckAuthentication();

            string connString = this.BuildWorkingConnectionString(authArgs);

            using (SqlCommand cmd = new SqlCommand())
            {
                // One connection serves all samples; the inner using disposes it before the
                // command.
                using (cmd.Connection = new SqlConnection(connString))
                {
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.CommandText = "ProcessedSampleData";
                    // The parameter is added once and only its value changes per sample, so the
                    // same command runs once for each mapped sample.
                    cmd.Parameters.Add("@sample", System.Data.SqlDbType.VarChar);
                    cmd.Connection.Open();
                    try
                    {
                        foreach (var sim in samples)
                        {
                            // The Sample foreign key supplies the value passed to the procedure;
                            // samples without it add no rows.
                            if (sim.ForeignKeyMap.ContainsKey("Sample"))
                            {
                                cmd.Parameters["@sample"].Value = sim.ForeignKeyMap["Sample"];
                                using (SqlDataReader r = cmd.ExecuteReader())
                                {
                                    while (r.Read())
                                    {
                                        // Column 0 must be a string feature name and column 1 a
                                        // SQL float, or the getters throw. For sample id 7, rows
                                        // (alanine, 2.5) and (glycine, 0.8) add entries keyed
                                        // (alanine, 7) and (glycine, 7).
                                        tbl.Add(r.GetString(0), //feature
                                            sim.SampleId, //sample
                                            r.GetDouble(1)); //value
                                    }
                                    r.Close();
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when opening a reader or reading throws; the exception still
                        // reaches the caller.
                        cmd.Connection.Close();
                    }
                }
            }
            return tbl;
        }
        #endregion

        private const string dataSourceUri = "http://www.pelvilin-golm.mpg.de/xeml/2007/gmd";

        #region IFeatureDataSource Members

        public Guid ComponentId
        {
            get { return new Guid(GUID); }
        }

        public string Publisher
        {
            get { return "Example Research Institute"; }
        }

        public string Version
        {
            // Read from the running assembly's metadata; the explicit IXemlComponent.Version below
            // returns a fixed value, so the answer depends on which member a caller reaches.
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string ComponentName
        {
            get { return "GMD data provider"; }
        }

        public string Author
        {
            get { return "Alex Example"; }
        }

        public string Description
        {
            get { return "A data provider for metabolite profile data from the Golm Metabolome Database (GMD, http://gmd.pelvilin-golm.mpg.de/)."; }
        }

        public string Uri
        {
            get { return dataSourceUri; }
        }

        /// <summary>
        /// Returns a fresh instance with default properties; current property values and any
        /// assigned connection string are not carried over.
        /// </summary>
        public IXemlComponent Copy()
        {
            return new GmdDataProvider();
        }

        #endregion

        #region ISampleDataSource Members


        public bool SupportsAutoMapping
        {
            get { return true; }
        }

        public System.Drawing.Image Logo
        {
            // Loaded from the project resources each time the property is read.
            get { return Properties.Resources.GmdLogo; }
        }


        public IEnumerable<SidMapping> AutoMap(Guid expId, string expName, IEnumerable<int> samples)
        {
            throw new NotImplementedException();
        }

        public void AutoMap(Guid expId, string expName, IEnumerable<SidMapping> sidmappings)
        {

        }

        public INotifyPropertyChanged ConfigurationObject {
            get { return _config; }
        }

        public IEnumerable<string> FilterKeyValues(string key, Dictionary<string, string> filter) {
            throw new NotImplementedException();
        }

        public IEnumerable<string> ListForeignKey() {
            throw new NotImplementedException();
        }

        public ConnectResult TestCredentials(string user, string password) {
            throw new NotImplementedException();
        }

        public SidLookUpResult Validate(SidMapping sim) {
            throw new NotImplementedException();
        }

        public event EventHandler<XemlFilePathRequestEventArgs> XemlFilePathRequest;
        #endregion

        #region IXemlComponent Members


        Version IXemlComponent.Version {
            get { return new Version(1, 0, 0, 0); }
        }

        #endregion
    }
}
