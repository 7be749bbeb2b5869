/*
 * Maps a DataProviders configuration section onto typed objects. DataProviderElementCollection
 * holds DataProviderElement entries keyed by their dataProviderUri, and each entry has required
 * username, password, server and database attributes. DataProviderSettings reads the section once,
 * when the type is first used, and exposes it statically.
 */
using System.Configuration;

namespace Xeml.Document.Settings
{
    public class DataProviderSettings : ConfigurationSection
    {
        /// <summary>
        /// The as cast leaves this null if the section is absent or of another type; the field is
        /// set only once, so later changes to the configuration are not picked up.
        /// </summary>
        static DataProviderSettings providers =
       ConfigurationManager.GetSection("DataProviders") as DataProviderSettings;

        public static DataProviderSettings DataProviders
        {
            get
            {
                return providers;
            }
        }

    }
    [ConfigurationCollection(typeof(DataProviderElement))]
    public class DataProviderElementCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// The setter removes any element at index before adding the new one there, so it replaces
        /// the entry rather than shifting the others.
        /// </summary>
        public DataProviderElement this[int index]
        {
            get
            {
                return BaseGet(index) as DataProviderElement;
            }
            set
            {
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        /// <summary>
        /// Uniqueness within the collection is judged by dataProviderUri alone.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((DataProviderElement)element).DataProviderUri;
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new DataProviderElement();
        }
    }
    public class DataProviderElement : ConfigurationElement
    {
        [ConfigurationProperty("username", IsRequired = true)]
        public string Username
        {
            get { return (string)this["username"]; }
            set { this["username"] = value; }
        }
        [ConfigurationProperty("password", IsRequired = true)]
        public string Password
        {
            get { return (string)this["password"]; }
            set { this["password"] = value; }
        }
        [ConfigurationProperty("server", IsRequired = true)]
        public string Server
        {
            get { return (string)this["server"]; }
            set { this["server"] = value; }
        }
        [ConfigurationProperty("database", IsRequired = true)]
        public string Database
        {
            get { return (string)this["database"]; }
            set { this["database"] = value; }
        }
        /// <summary>
        /// IsKey marks this attribute as the one GetElementKey returns.
        /// </summary>
        [ConfigurationProperty("dataProviderUri", IsRequired = true, IsKey = true)]
        public string DataProviderUri
        {
            get { return (string)this["dataProviderUri"]; }
            set { this["dataProviderUri"] = value; }
        }
    }
}
