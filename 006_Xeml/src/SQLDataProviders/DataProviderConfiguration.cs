/*
 * Holds the settings a data provider uses to reach a database: a provider identifier, a display
 * name, server, port, database, credentials, a Windows authentication flag, a raw connection
 * string and a list of sample mapping queries. Every setter except ConnectionString raises
 * PropertyChanged. The component model attributes control how each value appears in a property
 * editor: ProviderUri and SampleMappingQueries are hidden, and Password is masked. There are three
 * constructors: an empty one, one seeded from a provider uri, and a copy constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Odbc;

namespace Xeml.SQLDataProviders
{
    [Serializable]
    public class DataProviderConfiguration :INotifyPropertyChanged
    {
        string _username = null;
        string _password = null;       
        string _server = null;
        uint _port = 0;
        string _database = null;
        string _providerUri = null;
        string _name = null;
        bool _windowsAuthentication;

        /// <summary>
        /// Stays null until SampleMappingQueries is first read or assigned.
        /// </summary>
        List<KeyValue> _sampleMappingQueries=null;

        /// <summary>
        /// Leaves every string null, Port at 0 and WindowsAuthentication false.
        /// </summary>
        public DataProviderConfiguration()
        {
        }

        /// <summary>
        /// Sets each string to empty so that readers of this instance get "" rather than null. Port
        /// stays 0, and the query list is created on its first read. The setters run here, but no
        /// handler can be subscribed yet, so the raised events reach nobody.
        /// </summary>
        public DataProviderConfiguration(string uri)
        {
            this.ProviderUri = uri;
            this.Name = string.Empty;
            this.ConnectionString= string.Empty;
            this.Database = string.Empty;
            this.Password = string.Empty;
            this.Server = string.Empty;
            this.Username = string.Empty;
            this.WindowsAuthentication = false;
        }

        /// <summary>
        /// Copies every value from the source. Reading that.SampleMappingQueries goes through its
        /// getter, which creates an empty list on the source if none exists, so ConvertAll never
        /// runs on null.
        /// </summary>
        public DataProviderConfiguration(DataProviderConfiguration that)
        {
            this.ProviderUri = that.ProviderUri;
            this.Name = that.Name;
            this.ConnectionString = that.ConnectionString;
            this.Database = that.Database;
            this.Password = that.Password;
            this.Server = that.Server;
            this.Username = that.Username;
            this.WindowsAuthentication = that.WindowsAuthentication;
            this.Port = that.Port;
            // Builds a new KeyValue for each entry, so a source with two entries gives two new
            // objects with the same Key and Value. Editing the copy's list or its items leaves the
            // source unchanged.
            this.SampleMappingQueries = that.SampleMappingQueries.ConvertAll(x => new KeyValue { Key = x.Key, Value = x.Value });
        }

        string _connectionString;
        /// <summary>
        /// Plain storage with no change notification, so listeners are not told when it is
        /// replaced.
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        [DefaultValue("")]
        [DisplayName("Username")]
        [Category("common")]
        [Description("The username used to login.")]
        [Browsable(true)]
        public string Username
        {
            get { return _username; }
            set { _username = value;
            // The event carries the name "username", starting lower case, rather than the
            // property's exact name.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("username"));
            }
        }

        [DisplayName("Password")]
        [Category("common")]
        [Description("The password used to login.")]
        [Browsable(true)]
        [PasswordPropertyText(true)]
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("password"));
            }
        }

        [DisplayName("Server name")]
        [Category("common")]
        [Description("The database server name.")]
        [Browsable(true)]
        public string Server
        {
            get { return _server; }
            set { _server = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("server")); }
        }

        /// <summary>
        /// Unsigned, so negative ports cannot be stored. Only the copy constructor assigns it, and
        /// the other constructors leave it at 0.
        /// </summary>
        [DisplayName("Port")]
        [Category("common")]
        [Description("The database port.")]
        [Browsable(true)]
        public uint Port
        {
            get { return _port; }
            set { _port = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("port")); }
        }


        [DisplayName("Database name")]
        [Category("common")]
        [Description("The name of the datebase.")]
        [Browsable(true)]
        public string Database
        {
            get { return _database; }
            set { _database = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("database")); }
        }


        [DisplayName("DataProvider Uri")]
        [Category("common")]
        [Description("A unique identifier for the DataProvider used.")]
        [Browsable(false)]
        public string ProviderUri
        {
            get { return _providerUri; }
            set { _providerUri = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("providerUri")); }
        }

        [DisplayName("Human readable name")]
        [Category("common")]
        [Description("A short descriptive name of this configuration.")]
        [Browsable(true)]
        public string Name
        {
            get { return _name; }
            set { _name = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("name")); }
        }

        [DisplayName("Windows Authentication")]
        [Category("common")]
        [Description("Authentication will be handled by windows. Username and password will be ignored.")]
        [Browsable(true)]
        public bool WindowsAuthentication
        {
            get { return _windowsAuthentication; }
            set { _windowsAuthentication = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("windowsAuthentication")); }
        }


        [DisplayName("Sample Mapping Queries")]
        [Category("common")]
        [Description("A list of queries to map samples to chromatograms")]
        [Browsable(false)]
        public List<KeyValue> SampleMappingQueries
        {
            // Lazily creates the list, so the getter never returns null. Creating the list raises
            // no event.
            get { if (_sampleMappingQueries==null) _sampleMappingQueries= new List<KeyValue>();
                return _sampleMappingQueries; }
            // Accepts null, and the next read then replaces it with a new empty list. This is the
            // only setter whose event name matches its property name.
            set { _sampleMappingQueries = value;
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("SampleMappingQueries"));
            }
        }

        /// <summary>
        /// Stays null while there are no subscribers, which is why every setter checks it before
        /// raising.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
