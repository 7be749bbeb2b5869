/*
 * Holds a document's resources: one data-provider collection and five ontology-handler
 * collections, one per OntologyType. The handler collections are exposed only through read-only
 * wrappers, so changes go through Add, Remove and Clear. A dictionary maps each ontology type to
 * its collection so those methods can dispatch by type. The CollectionChanged events of all six
 * collections are funnelled into a single Changed event. Add and Remove also raise per-item
 * events, and Clear raises a single cleared event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Xeml.Document.Contracts;
using Caldaza.Common.Collections;
using Xeml.Manager;

namespace Xeml.Document
{
    public class DocumentResources
    {
        //Backing fields
        private ProviderResourceCollection _dataProvider;
        private HandlerResourceCollection _envOntologyHandler;
        private HandlerResourceCollection _genotypeOntologyHandler;
        private HandlerResourceCollection _organismStructureOntologyHandler;
        private HandlerResourceCollection _developmentalOntologyHandler;
        private HandlerResourceCollection _positioningOntologyHandler;

        /// <summary>
        /// Keyed by exactly the five ontology types filled in the constructor. Its indexer, used by
        /// Contains and Remove, throws KeyNotFoundException for any other type.
        /// </summary>
        private Dictionary<OntologyType, HandlerResourceCollection> HandlerResourceCollectionOf;

        private IDocument _xemlDoc;
        public IDocument XemlDocument
        {
            get { return _xemlDoc; }
            set { _xemlDoc = value; }
        }
        
        /// <summary>
        /// Unlike the handler collections, the provider collection is returned directly and can be
        /// edited. Its changes still reach Changed through the constructor's subscription.
        /// </summary>
        public ProviderResourceCollection DataProvider
        {
            get { return _dataProvider; }
        }
        
        #region Read-only Collections
        /// <summary>
        /// Read-only collection of the ontology resources. 
        /// </summary>
        private ReadOnlyCollection<OntologyHandlerResource> _readonlyEnvHandler;
        /// <summary>
        /// Read-only collection of the ontology resources. 
        /// </summary>
        private ReadOnlyCollection<OntologyHandlerResource> _readonlyGermPlasmHandler;

        /// <summary>
        /// Read-only collection of the ontology resources. 
        /// </summary>
        private ReadOnlyCollection<OntologyHandlerResource> _readonlyStructHandler;

        /// <summary>
        /// Read-only collection of the ontology resources. 
        /// </summary>
        private ReadOnlyCollection<OntologyHandlerResource> _readonlyDevHandler;

        /// <summary>
        /// Read-only collection of the ontology resources. 
        /// </summary>
        private ReadOnlyCollection<OntologyHandlerResource> _readonlyPosHandler;

        
        #endregion
      
        /// <summary>
        /// ReadOnlyCollection is a view over the live collection, not a snapshot, so this shows
        /// later adds and removes.
        /// </summary>
        public ReadOnlyCollection<OntologyHandlerResource> EnvironmentOntologyHandler
        {
            get { return _readonlyEnvHandler; }
        }
        
        public ReadOnlyCollection<OntologyHandlerResource> GermPlasmOntologyHandler
        {
            get { return _readonlyGermPlasmHandler; }
        }
        
        public ReadOnlyCollection<OntologyHandlerResource> OrganismStructureOntologyHandler
        {
            get { return _readonlyStructHandler; }
        }
        
        public ReadOnlyCollection<OntologyHandlerResource> DevelopmentalOntologyHandler
        {
            get { return _readonlyDevHandler; }
        }
        
        public ReadOnlyCollection<OntologyHandlerResource> PositioningOntologyHandler
        {
            get { return _readonlyPosHandler; }
        }

        //Constructors
        public DocumentResources()
        {
            // Each collection receives this object as its parent.
            this._dataProvider = new ProviderResourceCollection(this);
            this._envOntologyHandler = new HandlerResourceCollection(this);
            this._genotypeOntologyHandler = new HandlerResourceCollection(this);
            this._organismStructureOntologyHandler = new HandlerResourceCollection(this);
            this._developmentalOntologyHandler = new HandlerResourceCollection(this);
            this._positioningOntologyHandler = new HandlerResourceCollection(this); 
            
            // The wrappers must be built after the backing collections exist, because they wrap
            // those instances.
            _readonlyGermPlasmHandler = 
                new ReadOnlyCollection<OntologyHandlerResource>(this._genotypeOntologyHandler);
            _readonlyStructHandler = 
                new ReadOnlyCollection<OntologyHandlerResource>(this._organismStructureOntologyHandler);
            _readonlyEnvHandler = 
                new ReadOnlyCollection<OntologyHandlerResource>(this._envOntologyHandler);
            _readonlyDevHandler = 
                new ReadOnlyCollection<OntologyHandlerResource>(this._developmentalOntologyHandler);
            _readonlyPosHandler = 
                new ReadOnlyCollection<OntologyHandlerResource>(this._positioningOntologyHandler);
            

            // All six subscriptions share one handler, so a change in any collection raises
            // Changed with this object as the sender.
            _dataProvider.CollectionChanged += new EventHandler(OnCollectionChanged);
            _envOntologyHandler.CollectionChanged += new EventHandler(OnCollectionChanged);
            _organismStructureOntologyHandler.CollectionChanged += new EventHandler(OnCollectionChanged);
            _genotypeOntologyHandler.CollectionChanged += new EventHandler(OnCollectionChanged);
            _developmentalOntologyHandler.CollectionChanged += new EventHandler(OnCollectionChanged);
            _positioningOntologyHandler.CollectionChanged += new EventHandler(OnCollectionChanged);

            this.HandlerResourceCollectionOf = new Dictionary<OntologyType, HandlerResourceCollection>()
            {
                {OntologyType.Environment, this._envOntologyHandler },
                {OntologyType.Developmental, this._developmentalOntologyHandler },
                {OntologyType.Genotype, this._genotypeOntologyHandler },
                {OntologyType.OrganismStructure, this._organismStructureOntologyHandler },
                {OntologyType.Positioning, this._positioningOntologyHandler },
                
            };
        }

        /// <summary>
        /// The component is loaded first so that, if loading succeeds, the handler's ontology type
        /// shows which single collection to remove from.
        /// </summary>
        public void Remove(OntologyHandlerResource ohr)
        {
            ohr.LoadComponent();

            if (ohr.ComponentState == ComponentLoadState.Loaded)
            {
                // In this branch the removed event is raised after the removal call even if the
                // resource was not in that collection.
                this.HandlerResourceCollectionOf[ohr.Handler.OntologyType].Remove(ohr);
                this.OnHandlerRemoved(ohr);
            }
            else
            {
                // Without a loaded handler the type is unknown, so all five collections are
                // checked in turn. HandlerResourceRemoved is raised once for each collection that
                // held the resource.
                if (this._envOntologyHandler.Contains(ohr))
                {
                    this._envOntologyHandler.Remove(ohr);
                    this.OnHandlerRemoved(ohr);
                }
                    

                if (this._organismStructureOntologyHandler.Contains(ohr))
                {
                    this._organismStructureOntologyHandler.Remove(ohr);
                    this.OnHandlerRemoved(ohr);

                }
                
                if (this._developmentalOntologyHandler.Contains(ohr))
                {
                    this._developmentalOntologyHandler.Remove(ohr);
                    this.OnHandlerRemoved(ohr);

                }
                if (this._positioningOntologyHandler.Contains(ohr))
                {
                    this._positioningOntologyHandler.Remove(ohr);
                    this.OnHandlerRemoved(ohr);
                }

                if (this._genotypeOntologyHandler.Contains(ohr))
                {
                    this._genotypeOntologyHandler.Remove(ohr);
                    this.OnHandlerRemoved(ohr);

                }
                
            }
        }

        /// <summary>
        /// Finds the ontology type for the URI. If the manager does not yet know the URI, a handler
        /// is created from the URI and instance location and its type is read. Otherwise the type
        /// comes from the registered handler. The work is then passed to the typed overload.
        /// </summary>
        public OntologyHandlerResource Add(string uri, string alias, 
            string instanceLocation, bool loadableOnly)
            
        {
            OntologyType ot;
            if (OntologyManager.Instance.Contains(uri) == false)
            {
                IOntologyHandler ioh = OntologyManager.Instance.CreateHandler(uri, instanceLocation);
                ot = ioh.OntologyType;
            }
            else
            {
                ot = OntologyManager.Instance.Get(uri).OntologyType;
            }
            return Add(uri, alias, instanceLocation, ot, loadableOnly);
        }
        /// <summary>
        /// The alias must be unique within its ontology type. The check runs before any loading, so
        /// a duplicate throws ArgumentException and creates nothing.
        /// </summary>
        public OntologyHandlerResource Add(string uri, string alias,
            string instanceLocation, OntologyType ontologyType, bool loadableOnly)
        {
            if (this.Contains(alias, ontologyType))
                throw new ArgumentException("An ontology handler with the same type and alias already exist.");
            
            //Attempt to load
            OntologyHandlerResource ohr = new OntologyHandlerResource(uri);
            ohr.NameSpaceAlias = alias;
            ohr.Location = instanceLocation;
            // The load result decides whether the resource is kept. With loadableOnly true, a
            // resource that fails to load is returned but not added, and no event is raised.
            ohr.LoadComponent();

            //If the component is loaded or loadableonly is false then 
            //add it to the collection of its ontology type.
            if (ohr.ComponentState == ComponentLoadState.Loaded || loadableOnly == false)
            {
                // A type outside the five mapped ones is skipped here, and the resource is
                // returned without being added.
                if (this.HandlerResourceCollectionOf.ContainsKey(ontologyType))
                {
                    this.HandlerResourceCollectionOf[ontologyType].Add(ohr);
                    this.OnHandlerAdded(ohr);
                }
            }

            return ohr;
        }

        /// <summary>
        /// Asks the type's collection whether it holds the alias. A type outside the five mapped
        /// ones throws from the dictionary indexer.
        /// </summary>
        public bool Contains(string alias, OntologyType ot)
        {
            return this.HandlerResourceCollectionOf[ot].Contains(alias);
        }

        /// <summary>
        /// Empties the five handler collections and then the data providers. It raises
        /// HandlerResourcesCleared once, after all are empty, rather than a removed event per item.
        /// </summary>
        internal void Clear()
        {
            foreach (HandlerResourceCollection col in this.HandlerResourceCollectionOf.Values)
            {
                col.Clear();
            }
            
            this._dataProvider.Clear();
            OnHandlerResourcesCleared();
        }

        void OnCollectionChanged(object sender, EventArgs e)
        {
            this.OnChanged();
        }

        /// <summary>
        /// Raised when any resource collection changes
        /// </summary>
        public event EventHandler Changed;
        /// <summary>
        /// Overridable hook. The null check keeps raising safe when no listener is attached.
        /// </summary>
        protected virtual void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raised when adding an ontology handler
        /// </summary>
        public event EventHandler<ItemEventArgs<OntologyHandlerResource>> HandlerResourceAdded;
        /// <summary>
        /// Raised only from Add and Remove, not from Clear.
        /// </summary>
        private void OnHandlerAdded(OntologyHandlerResource ohr)
        {
            if (HandlerResourceAdded != null)
                HandlerResourceAdded(this, new ItemEventArgs<OntologyHandlerResource>(ohr));
        }

        /// <summary>
        /// Raised when removing an ontology handler
        /// </summary>
        public event EventHandler<ItemEventArgs<OntologyHandlerResource>> HandlerResourceRemoved;
        private void OnHandlerRemoved(OntologyHandlerResource ohr)
        {
            if (HandlerResourceRemoved != null)
                HandlerResourceRemoved(this, new ItemEventArgs<OntologyHandlerResource>(ohr));
        }


        public event EventHandler HandlerResourcesCleared;
        private void OnHandlerResourcesCleared()
        {
            if (HandlerResourcesCleared != null)
                HandlerResourcesCleared(this, new EventArgs());
        }

    }
}
