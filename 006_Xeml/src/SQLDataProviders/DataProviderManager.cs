using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xeml.Document;
using Xeml.Document.CoreObjects;
using Xeml.Sampling.Contracts;

namespace Xeml.SQLDataProviders
{
    /// <summary>
    /// Management class of the XeML provider system.
    /// 
    /// This is designed as singleton, because the provider system is a plugin system
    /// that discovers its providers in the loaded assemblies.
    /// </summary>
    public class DataProviderManager
    {
        private static readonly DataProviderManager instance;

        // stores the mapping URI->impl.class for all registered providers
        private Dictionary<string, IDataProvider> providerComponents;
        // stores the mapping URL->Name for all registered and available providers
        private Dictionary<string, string> providers;

        /// <summary>
        /// The static constructor runs once per AppDomain, so discovery happens exactly once;
        /// providers in assemblies loaded afterwards are never registered.
        /// </summary>
        static DataProviderManager() => instance = new DataProviderManager();

        private DataProviderManager()
        {
            this.providerComponents = new Dictionary<string, IDataProvider>();
            this.providers = new Dictionary<string, string>();
            // The instance is built in the static constructor before any caller can read Instance,
            // so this message always finds an empty listener list.
            StatusUpdate("Before init");
            System.Diagnostics.Debug.WriteLine("DataProviderManager:\t before init");
            Init();
        }

        /// <summary>
        /// The singleton instance of the provider manager.
        /// </summary>
        public static DataProviderManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// event to attach form controls for notification
        /// with new provider messages in the workflow documents
        /// </summary>
        public event MessageEmittedEventHandler MessageEmitted;

        /// <summary>
        /// send a message to all registered "MessageEmitted" delegates, which can
        /// react on it, e.g. Form controls
        /// </summary>
        /// <param name="message">message string to be notified</param>
        public void StatusUpdate(string message)
        {
            // A listener list that is still null is skipped; at construction no listener can be
            // attached yet, so the startup messages sent from Init reach only Debug output.
            if (this.MessageEmitted != null)
            {
                // Reads the field a second time, so a handler removed on another thread after the
                // null check may still make this call fail with a null reference.
                this.MessageEmitted(this, new MessageEventArgs(message, EventLogEntryType.Information));
            }
        }

        /// <summary>
        /// Getter for the provider dictionary with mapping from URIs to IDataProvider instances
        /// </summary>
        public Dictionary<string, IDataProvider> GetUriDataProviderDict
        {
            get
            {
                // Returns the live dictionary, so callers can add or remove registered providers
                // directly.
                return this.providerComponents;
            }
        }

        /// <summary>
        /// Getter for the provider dictionary with mapping from provider names to provider URIs
        /// </summary>
        public Dictionary<string, string> GetNameUriDict
        {
            get
            {
                // ToDictionary throws ArgumentException when two registered providers share a
                // ComponentName.
                return this.providerComponents.ToDictionary(x => x.Value.ComponentName, x => x.Key);
            }
        }

        /// <summary>
        /// Initialize data provider dictionaries with found data provider implementations in loaded assemblies.
        /// 
        /// All data provider settings are stored in dictionaries for provider lookups.
        /// This method scans for dynamically loaded DataProvider implementation classes.
        /// </summary>
        private void Init()
        {
            // retrieve all concrete types implementing IDataProvider
            IEnumerable<object> providerInstances = from x in AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => x.GetTypes())
                                     where typeof(IDataProvider).IsAssignableFrom(x) && !x.IsInterface && !x.IsAbstract
                                     select Activator.CreateInstance(x);

            // instantiate all accepted classes

            foreach (Object providerInstance in providerInstances)
            {
                // The query is lazy: types are instantiated here as the loop advances, so a
                // throwing constructor or GetTypes failure escapes this loop rather than reaching
                // the catch below.
                IDataProvider dataProvObject = (IDataProvider)providerInstance;
                try
                {
                    // A null Uri makes ContainsKey throw; that is caught below and the provider is
                    // skipped.
                    if (providerComponents.ContainsKey(dataProvObject.Uri))
                    {
                        // there's already a provider with this URI
                        if (providerComponents[dataProvObject.Uri].Version <= dataProvObject.Version)
                        {
                            // replace existing provider with new provider with higher version
                            providerComponents[dataProvObject.Uri] = dataProvObject;
                            StatusUpdate(string.Format("provider {0} with higher version replaced", dataProvObject.GetType().FullName));
                            Debug.WriteLine(string.Format("provider {0} with higher version replaced", dataProvObject.GetType().FullName));
                        }

                    }
                    else
                    {
                        providerComponents.Add(dataProvObject.Uri, dataProvObject);
                        StatusUpdate(string.Format("provider {0} loaded", dataProvObject.GetType().FullName));
                        Debug.WriteLine(string.Format("provider {0} loaded", dataProvObject.GetType().FullName));
                    }
                }
                catch (Exception e)
                {
                    // Reports the inner exception when present, because failures surfacing from
                    // reflection usually wrap the real cause.
                    Debug.WriteLine(string.Format("provider {0} loading failed with exception '{1}'", dataProvObject.GetType().FullName, (e.InnerException ?? e).GetType().FullName + ": " + (e.InnerException ?? e).Message));
                    StatusUpdate(string.Format("provider {0} loading failed with exception '{1}'", dataProvObject.GetType().FullName, (e.InnerException ?? e).GetType().FullName + ": " + (e.InnerException ?? e).Message));
                }

            }
        }

        /// <summary>
        /// Get a new data provider instance for the given URI.
        /// </summary>
        /// <param name="uri">uri of requested data provider</param>
        /// <returns>data provider implementation instance</returns>
        public IDataProvider CreateProvider(string uri)
        {

            if (Contains(uri))
            {
                try
                {
                    // Callers always get a copy; the registered instance stays as the template for
                    // later requests.
                    return (IDataProvider)providerComponents[uri].Copy();
                }
                catch (Exception e)
                {
                    // Any failure of Copy, including a wrong result type, is rethrown as a load
                    // failure carrying the URI.
                    throw new XemlComponentLoadFailedException(uri, "Provider exist, but loading failed", e);
                }
            }
            else
            {
                // Unknown URIs are announced to listeners before the exception so a screen can
                // show the reason.
                StatusUpdate(string.Format("unknown provider {0}", uri));
                throw new XemlComponentLoadFailedException(uri, "UnknownSample sample provider.");
            }
        }

        /// <summary>
        /// Check if there exists a provider with the given uri.
        /// </summary>
        /// <param name="uri">provider uri to check</param>
        /// <returns>true, if provider with uri was found.</returns>
        internal bool Contains(string uri)
        {
            // A null uri makes ContainsKey throw ArgumentNullException instead of returning false.
            return providerComponents.ContainsKey(uri);
        }

        /// <summary>
        /// Get a new data provider instance for the given URI.
        /// 
        /// The configuration name defines the used database configuration.
        /// This is necessary for providers, which are querying a database. 
        /// </summary>
        /// <param name="providerUri">uri of requested data provider</param>
        /// <param name="configurationName">name of the database configuration</param>
        /// <returns>data provider implementation instance, configured by the named configuration</returns>
        public IDataProvider CreateProvider(string providerUri, string configurationName)
        {
            // Creation errors propagate unchanged; Configure is only reached with a fresh copy, so
            // the template is never configured. A name no configuration is saved under gives a
            // blank configuration of the provider.
            IDataProvider result = CreateProvider(providerUri);
            DataProviderConfiguration dpc = Configuration.GetConfiguration(configurationName) ?? new DataProviderConfiguration(providerUri);
            result.Configure(dpc);

            return result;
        }

        /// <summary>
        /// Event handler delegate for the MessageEmitted event.
        /// This could be used to produce messages during provider execution, e.g. in a GUI.
        /// </summary>
        /// <param name="sender">origin of the message</param>
        /// <param name="e">message body</param>
        public delegate void MessageEmittedEventHandler(object sender, MessageEventArgs e);
    }
}
