/*
 * Keeps named data provider configurations in the application's settings and persists them. The
 * static constructor ensures the DataProvider collection exists before any method runs. Lookups
 * filter it by URI or by name, and every save removes the entry by name, adds the new one and
 * writes the settings out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xeml.Document.Properties;

namespace Xeml.SQLDataProviders
{
    public static class Configuration
    {
        static Configuration()
        {
            if (Xeml.Document.Properties.Settings.Default.DataProvider == null)
            {
                Xeml.Document.Properties.Settings.Default.DataProvider = new DataProviderConfigurations();
            }
        }
        /// <summary>
        /// Entries are keyed by Name; ToDictionary throws if two matching entries share a name.
        /// </summary>
        public static Dictionary<string, DataProviderConfiguration> GetDataProviderConfigurations(string uri)
        {
            return Xeml.Document.Properties.Settings.Default.DataProvider.Where(x => x.ProviderUri == uri).ToDictionary(x => x.Name, x => x); 
        }

        public static DataProviderConfiguration GetConfiguration(string name)
        {
            // Returns null when no entry has this name.
            return Xeml.Document.Properties.Settings.Default.DataProvider.Where(x => x.Name == name).FirstOrDefault();  

        }

      

        public static void SaveConfiguration(DataProviderConfiguration configuration)
        {
            SaveConfiguration(configuration,configuration.Name);
        }

        /// <summary>
        /// configurationName only picks which entry to remove; configuration is added with its own
        /// Name unchanged.
        /// </summary>
        public static void SaveConfiguration(DataProviderConfiguration configuration, string configurationName)
        {
            if (Xeml.Document.Properties.Settings.Default.DataProvider.Contains(configurationName))
            {
                Xeml.Document.Properties.Settings.Default.DataProvider.Remove(configurationName);
            }
            Xeml.Document.Properties.Settings.Default.DataProvider.Add(configuration);
            Xeml.Document.Properties.Settings.Default.Save();

        }

        /// <summary>
        /// Settings are written once per item, not once for the whole list.
        /// </summary>
        public static void SaveConfigurations(List<DataProviderConfiguration> configs)
        {
            foreach (var config in configs)
                SaveConfiguration(config);
        }


        /// <summary>
        /// originalName is removed here and newName inside SaveConfiguration, both before dpConfig
        /// is added and saved.
        /// </summary>
        public static void UpdateConfiguration(DataProviderConfiguration dpConfig, string originalName, string newName)
        {
            Xeml.Document.Properties.Settings.Default.DataProvider.Remove(originalName);
            SaveConfiguration(dpConfig, newName);
            
        }


        
    }
}
