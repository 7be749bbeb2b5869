using System;
using Xeml.Document.Contracts;
using Xeml.Document.CoreObjects;
using System.Diagnostics;
using Xeml.Document;
using Xeml.Document.Manager;
using Xeml.Manager;
using System.ComponentModel;


namespace Xeml.Document
{
    /// <summary>
    /// Specifies a URI, namespace, and
    /// file system location of an ontology, and
    /// manages it in the application.
    /// 
    /// </summary>
    public class OntologyHandlerResource : INotifyPropertyChanged 
    {
        /// <summary>
        /// Local name within Xeml scope of the namespace.
        /// </summary>
        private string _nameSpaceAlias;
        /// <summary>
        /// The location of the ontology on the file system.
        /// </summary>
        private string _location;
        /// <summary>
        /// The URI that identifies the ontology.
        /// </summary>
        private string  _uri;

        /// <summary>
        /// Counts calls to the Location setter. It is used only in debug output.
        /// </summary>
        private int callCount = 0;

        /// <summary>
        /// The ontology handler instance.
        /// </summary>
        private IOntologyHandler _handler;
        /// <summary>
        /// The collection in which this instance exists.
        /// </summary>
        private HandlerResourceCollection _collection;

        /// <summary>
        /// Starts as Untouched. LoadComponent moves it to Loaded, or to Failed when handler
        /// creation fails.
        /// </summary>
        private ComponentLoadState _compState = ComponentLoadState.Untouched;

        /// <summary>
        /// Fixed by the constructor; there is no setter.
        /// </summary>
        public string Uri
        {
            get
            {
                return _uri;
            }
        }

        public IOntologyHandler Handler
        {
            get 
            {
                return _handler; 
            }
        }

        /// <summary>
        /// Initializes a new instance of the 
        /// OntologyHandlerResource class with the 
        /// specified URI member.
        /// </summary>
        public OntologyHandlerResource(string uri)
        {
            _uri = uri;
        }

        /// <summary>
        /// Triggers the loading of the ontology by the associated handler.
        /// </summary>
        public void LoadOntology()
        {
            // Loaded is taken to mean that _handler has been created. Any other state makes this a
            // no-op.
            if (this.ComponentState == ComponentLoadState.Loaded)
            {
                // An ontology the handler already reports as loaded is not loaded again. The
                // namespace alias in effect at this call is the one passed to Load.
                if (_handler.OntologyLoadState != OntologyLoadState.Loaded)
                {
                    this.StatusUpdate("Processing ontology.");
                    _handler.Load(_nameSpaceAlias);
                }
            }
        }

        /// <summary>
        /// Creates the handler for the ontology and loads it, unless
        /// the component is already loaded.
        /// </summary>
        public void LoadComponent()
        {
            // Once Loaded, further calls do nothing. Untouched or Failed allows another attempt.
            if (_compState != ComponentLoadState.Loaded)
            {
                try
                {
                    this.StatusUpdate("Loading ontology.");
    
                    // A null or empty location is passed to CreateHandler as "".
                    if (_location != null && _location != "")
                        _handler = OntologyManager.Instance.CreateHandler(_uri, _location);
                    else
                        _handler = OntologyManager.Instance.CreateHandler(_uri, "");
    
                    // Gives the handler the cache-resolved location that the Location setter
                    // stored.
                    _handler.InstanceLocation = this.Location;
                    // Loaded before LoadOntology, which acts only on a loaded component.
                    this._compState = ComponentLoadState.Loaded;
                    this.LoadOntology();
                }
                catch (XemlComponentLoadFailedException)
                {
                    // Only this exception type marks the component Failed. Any other exception
                    // propagates and leaves the state as it was.
                    this._compState = ComponentLoadState.Failed;
                }
            }
        }

        /// <summary>
        /// Local name within Xeml scope of the namespace.
        /// </summary>
        public string NameSpaceAlias
        {
            get 
            {
                return _nameSpaceAlias;
            }
            set
            {
                string oldVal = _nameSpaceAlias;

                // Notifies only on change. A new alias does not reload an ontology that is already
                // loaded.
                if (oldVal != value)
                {
                    _nameSpaceAlias = value;
                    this.OnPropertyChanged("NameSpaceAlias");
                }
            }
        }
        /// <summary>
        /// The location of the ontology.
        /// </summary>
        public string Location
        {
            get
            {
                return _location;
            }
            set
            {
                callCount++;
                System.Diagnostics.Debug.WriteLine("OntologyHandlerResource: call count Location=" + callCount);
                string oldVal = _location;
                //Attempt to resolve uri to a local file
                string newVal = OnlineCacheManager.Instance.ResolveUri(value);
            
                // Compared after cache resolution, so two inputs that resolve to the same path
                // count as no change. This setter raises no PropertyChanged.
                if (oldVal != newVal)
                {
                    _location = newVal;
                    // The handler exists only after LoadComponent. Before that, the location is
                    // handed over when the handler is created.
                    if (_handler != null)
                    {
                        _handler.InstanceLocation = _location;
                    }
                }
            }
        }

        public delegate void MessageEmittedEventHandler(object sender, MessageEventArgs e);

        /// <summary>
        /// Fires when the ontology handler component emits a message.
        /// </summary>
        public event MessageEmittedEventHandler MessageEmitted;

        /// <summary>
        /// Emits an informational status message.
        /// </summary>
        /// <param name="message"></param>
        public void StatusUpdate(string message)
        {
            // Messages are dropped when nothing is subscribed.
            if (MessageEmitted != null)
            {
                // Every status message is reported at Information level.
                MessageEmitted(this, new MessageEventArgs(message, System.Diagnostics.EventLogEntryType.Information));
            }

        }

        /// <summary>
        /// gets the Collection in which the HandlerReousrce exists, if any.
        /// </summary>
        public HandlerResourceCollection Collection
        { 
            get
            {
                return _collection;
            }
            set
            {
                // Changing the owning collection raises no notification.
                if (value != _collection)
                {
                    _collection = value;
                }
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Fires when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public ComponentLoadState ComponentState
        {
            get { return _compState; }
            // Writes the state directly with no notification and no check that a handler exists.
            set { _compState = value; }
        }



        /// <summary>
        /// Raises the PropertyChanged event for the given property.
        /// </summary>
        /// <param name="prop"></param>
        protected virtual void OnPropertyChanged(string prop)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        #endregion
    }
}
