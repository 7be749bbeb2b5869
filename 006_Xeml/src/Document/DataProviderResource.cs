/*
 * Wraps one data provider. It looks a provider up by URI in the DataProviderManager singleton,
 * creates it, and records the outcome in ComponentState. LoadComponent does the actual loading.
 * LoadConfiguredComponent first resolves a named configuration, or falls back to the first URI the
 * manager knows, and configures the provider once it is loaded. Only FriendlyName changes raise
 * PropertyChanged; Uri, Provider and ComponentState change silently, and Collection is a back
 * reference that callers assign.
 */
#region Using
using System;
using System.Linq;
using System.ComponentModel;
using Xeml.Sampling.Contracts;
using Xeml.SQLDataProviders;
#endregion Using

namespace Xeml.Document
{
    /// <summary>
    /// Specifies the load state of the actual component
    /// </summary>
    public enum ComponentLoadState
    {
        /// <summary>
        /// Untouched for loadComponent
        /// </summary>
        Untouched,
        /// <summary>
        /// Loaded
        /// </summary>
        Loaded,
        /// <summary>
        /// LoadFailed
        /// </summary>
        Failed,
        /// <summary>
        /// The component is not recognized
        /// </summary>
        UnknownComponent
    }

    public class DataProviderResource : INotifyPropertyChanged
    {
        #region Fields
        private string _friendlyName;
        private string _uri;
        /// <summary>
        /// Starts as Untouched. LoadComponent moves it to Loaded, UnknownComponent or Failed, and
        /// LoadConfiguredComponent can set Failed directly.
        /// </summary>
        private ComponentLoadState _compState = ComponentLoadState.Untouched;

        private ProviderResourceCollection _collection;

        /// <summary>
        /// Stays null until a LoadComponent call succeeds, and remains null in the UnknownComponent
        /// and Failed states.
        /// </summary>
        private IDataProvider _provider;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets the uniform resource identifier for the component provider
        /// </summary>
        public string Uri
        {
            get { return _uri; }
        }
        /// <summary>
        /// Gets or sets the friendly name of the component provide
        /// </summary>
        public string FriendlyName
        {
            get { return _friendlyName; }
            set 
            {
                string old = _friendlyName;

                _friendlyName = value;

                // The event fires only when the value really differs, so assigning the same name
                // twice notifies once.
                if(old != _friendlyName)
                {
                    OnPropertyChanged("FriendlyName");
                }
            }
        }
        /// <summary>
        /// Gets the actual provider instance
        /// </summary>
        public IDataProvider Provider
        {
            get { return _provider; }
        }
        /// <summary>
        /// Gets or sets the state of the provider
        /// </summary>
        public ComponentLoadState ComponentState
        {
            get { return _compState; }
            // Raises no notification. Setting Loaded by hand makes LoadComponent return early, so
            // no Provider is ever created.
            set { _compState = value; }
        }
        #endregion Properties

        #region Methods
        public void LoadComponent(string uri)
        {
            // The URI is stored before the early return, so calling again on a loaded resource
            // changes Uri but keeps the existing Provider.
            _uri = uri;

            if (_compState == ComponentLoadState.Loaded)
                return;

            try
            {
                // An unknown URI is not an error; it ends in UnknownComponent without any
                // exception.
                if (DataProviderManager.Instance.Contains(_uri))
                {
                    _provider = DataProviderManager.Instance.CreateProvider(_uri);
                    _compState = ComponentLoadState.Loaded;
                }
                else
                    _compState = ComponentLoadState.UnknownComponent;
            }
            catch (XemlComponentLoadFailedException)
            {
                // Only XemlComponentLoadFailedException becomes Failed; any other exception from
                // the manager reaches the caller and leaves the state unchanged.
                _compState = ComponentLoadState.Failed;
            }
        }
        #endregion Methods

        #region Collection
        public ProviderResourceCollection Collection
        {
            get { return _collection; }
            set
            {
                if (value != _collection)
                {
                    _collection = value;
                }
            }
        }
        #endregion Collection

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        #endregion

        /// <summary>
        /// Loads a Provider by retrieveing it from the configuration
        /// </summary>
        /// <param name="uniqName"></param>
        public void LoadConfiguredComponent(string uniqName)
        {
            // A found configuration supplies both the provider URI and the settings passed to
            // Configure after loading.
            DataProviderConfiguration config = Configuration.GetConfiguration(uniqName);

            if (config != null)
            {
                _uri = config.Name;
                LoadComponent(config.ProviderUri);
                // Configure runs only after a successful load. If the resource was already Loaded,
                // LoadComponent returns early and the existing provider is configured again.
                if (_compState == ComponentLoadState.Loaded)
                {
                    Provider.Configure(config);
                }
            }
            else
            {
                // Without a named configuration, the first URI the manager's name/URI dictionary
                // yields is used. When that dictionary is empty, nothing happens and
                // ComponentState keeps its previous value.
                if (DataProviderManager.Instance.GetNameUriDict.Count > 0)
                {
                    string providerUri = (from uri in DataProviderManager.Instance.GetNameUriDict.Values
                                          select uri).FirstOrDefault();
                    if (providerUri != null)
                    {
                        LoadComponent(providerUri);
                    }
                    else
                    {
                        // Reached only when the first value taken from the dictionary is itself
                        // null.
                        _compState = ComponentLoadState.Failed;
                    }
                }
            }

        }
    }
}
