using System;
using System.Linq;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Generic;
using Caldaza.Common;
using Xeml.Document.Contracts;
using Xeml.Document.Ontologies;
using Xeml.Document.Manager;
using SystemTask = System.Threading.Tasks.Task;



namespace Xeml.Document.PlantStructure
{
    public class PlantStructureOntologyHandler : IPlainOntologyHandler, IHierarchicalView 
    { 
        #region private variables  ####################################################

        public static readonly string URI = "http://www.plantontology.org/PlantStructure";

        /// <summary> Object for access and operating on an *.obo - file </summary>
        private SimpleOboReader _oboReader;

        /// <summary> List of Collection of terms parsed from obo file </summary>
        private OntologyTermCollection _terms;
        
        /// <summary> Load state information, containing important information as element count. </summary>
        private OntologyLoadState _ontologyLoadState = OntologyLoadState.Unloaded;

        /// <summary> Possible error messages while load </summary>
        private string _ontologyLoadMessage;

        /// <summary> the namespace identifier of this ontology source </summary>
        private string _nameSpace;

        /// <summary> tag to proof validation at runtime </summary>
        private bool _autoValidation;

        /// <summary>the path (file or url) of the descibing obo file</summary>
        private string _instanceLocation;

        /// <summary> tag whether it is necessary to reload the obo-file</summary>
        private bool _reloadNeeded;

        /// <summary> the prefix refering to this namespace</summary>
        private string _nameSpaceAlias;

        /// <summary> following navigationalgorithm, the <see cref="SimpleOboStanza"/> that is the currently last nessesary stanza in anaysis.</summary>
        private SimpleOboTerm _currentStanza;

        private Version _version = new Version(1, 0, 0, 0);

        #endregion

        #region contructor

        public PlantStructureOntologyHandler()
        {
            _terms = new OntologyTermCollection();
            _nodes = new List<TermNode>();
            _oboReader = new SimpleOboReader();
            _oboReader.NewStanza += _oboReader_NewStanza;
            _oboReader.NewTagValuePair += _oboReader_NewTagValuePair;
            
        }

        #endregion

        #region public methods ########################################################

        /// <summary>
        /// the terms of the associated obo ontology file.
        /// </summary>
        public IEnumerable<IOntologyTerm> Terms
        {
            get { return _terms; }
        }

        public IOntologyTerm Find(Term t)
        {
            return _terms.Find(t.TermId);
        }

        public IOntologyTerm Find(string termId)
        {
            return _terms.Find(termId);
        }

        public string OntologyLoadMessage
        {
            get { return _ontologyLoadMessage; }
        }

        public OntologyLoadState OntologyLoadState
        {
            get { return _ontologyLoadState; }
        }

        public OntologyType OntologyType
        {
            get { return OntologyType.OrganismStructure; }
        }

        public string NameSpace
        {
            get { return _nameSpace; }
        }

        public bool AutoValidation
        {
            get { return _autoValidation; }
            set { _autoValidation = value; }
        }

        // the path (file or url) of the descibing obo file
        public string InstanceLocation
        { 
            get{return _instanceLocation;}
            set
            {
                if (_instanceLocation != value)
                {
                    _instanceLocation = value;
                    _reloadNeeded = true;
                }
            }
        }

        // reload of the descibing obo file
        public void Load(string nameSpaceAlias)
        {
            Load(nameSpaceAlias, false);
        }

        public void Load(string nameSpaceAlias, bool force)
        {
            if (_nameSpaceAlias != nameSpaceAlias)
            {
                _nameSpaceAlias = nameSpaceAlias;
                _reloadNeeded = true;
            }

            if (_reloadNeeded || force)
            {
                // remove all terms and stanzas  
                _terms.Clear(); 
                _nodes.Clear();
                _currentStanza = null;
                try
                {
                    string content = OnlineCacheManager.Instance.DownloadContent(_instanceLocation);
                    _oboReader.Read(content);

                    // add the last active stanza term
                    if (_currentStanza != null && !_terms.Contains(_currentStanza.TermId))
                    {
                        _terms.Add(_currentStanza); 
                    }

                    BuildHierarchy();

                    _reloadNeeded = false;

                    _ontologyLoadState = OntologyLoadState.Loaded;
                    if (OnLoaded != null)
                        OnLoaded(this, EventArgs.Empty);
                   
                }
                catch (Exception e)
                {
                    ReportError(e);
                }
            }
        }

        private void BuildHierarchy()
        { 
            foreach (IOntologyTerm termModel in _terms)
            {
                TermNode termNode = TermNode.CreateNode(termModel);
                _nodes.Add(termNode);
            }

            List<TermNode> toRemove = new List<TermNode>();
            
            foreach(TermNode termNode in _nodes)
            {
                if (termNode.Term.Attributes.Contains("is_a") || termNode.Term.Attributes.Contains("part_of") || termNode.Term.Attributes.Contains("develops_from") || termNode.Term.Attributes.Contains("relationship"))
                { 
                    foreach (TermAttribute attr in termNode.Term.Attributes)
                    {
                        string relationship = "";
                        string val = "";
                        if (attr.Name == "is_a")
                        {
                            relationship = "is_a";
                            val = attr.Value;
                            val = val.Split("!".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0].Trim();
                            var parentNode = _nodes.Find(x => x.Term.TermId == val);
                            if (parentNode != null)
                            {
                                parentNode.AddSubNode(termNode, relationship);

                                if(!toRemove.Contains(termNode))
                                    toRemove.Add(termNode);
                            }
                        }

                        if (attr.Name == "part_of")
                        {
                            relationship = "part_of";
                            val = attr.Value;
                            val = val.Split("!".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0].Trim();
                            var parentNode = _nodes.Find(x => x.Term.TermId == val);
                            if (parentNode != null)
                            {
                                parentNode.AddSubNode(termNode, relationship);

                                if(!toRemove.Contains(termNode))
                                    toRemove.Add(termNode);
                            }
                        }

                        if (attr.Name == "develops_from")
                        {
                            relationship = "develops_from";
                            val = attr.Value;
                            val = val.Split("!".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0].Trim();
                            var parentNode = _nodes.Find(x => x.Term.TermId == val);
                            if (parentNode != null)
                            {
                                parentNode.AddSubNode(termNode, relationship);

                                if(!toRemove.Contains(termNode))
                                    toRemove.Add(termNode);
                            }
                        }

                        if (attr.Name == "relationship")
                        {
                            relationship = "relationship";
                            val = attr.Value;
                            val = val.Trim();
                            if (val.StartsWith("is_a"))
                            {
                                relationship = "is_a";
                                val = val.Replace("is_a", "");
                                val = val.Trim();
                            }
                            if (val.StartsWith("part_of"))
                            {
                                relationship = "part_of";
                                val = val.Replace("part_of", "");
                                val = val.Trim();
                            }
                            if (val.StartsWith("develops_from"))
                            {
                                relationship = "develops_from";
                                val = val.Replace("develops_from", "");
                                val = val.Trim();
                            }
                            val = val.Split("!".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0].Trim();
                            var parentNode = _nodes.Find(x => x.Term.TermId == val);
                            if (parentNode != null)
                            {
                                parentNode.AddSubNode(termNode, relationship);
                                if(!toRemove.Contains(termNode))
                                    toRemove.Add(termNode);
                            }
                        }
                    }
                }
            }

            foreach (TermNode termNode in toRemove)
            {
                _nodes.Remove(termNode);
            }
        }
        
        #endregion

        #region private methods #######################################################

        /// <summary>
        /// try/catch method to print error messages from loading
        /// </summary>
        private void ReportError(Exception ex)
        {
            _ontologyLoadState = OntologyLoadState.LoadFailed;
            _ontologyLoadMessage = ex.Message;

          #if DEBUG  
            Debug.WriteLine("PlantStructureHandler. End ontology load with exception:" + ex.Message);
          #endif
            ValidationMessage vm = new ValidationMessage(SeverityCode.Error, "Ontology file load failed: '" + ex.Message + "'", ComponentName, false);
            OnValidation( vm);
        }

        private void _oboReader_NewTagValuePair(object sender, NewAttributeEventArgs e)
        {
            if (e.Attribute  == "default-namespace") _nameSpace = e.AttributeValue;

            if (_currentStanza != null)
            {
                switch (e.Attribute)
                {
                    case "id":
                        _currentStanza.TermId = e.AttributeValue;
                        break;

                    case "name":
                        _currentStanza.Name = e.AttributeValue;
                        break;

                    case "def":
                        _currentStanza.Definition = e.AttributeValue;
                        break;

                    case "namespace":
                        _currentStanza.NameSpace = e.AttributeValue;
                        break;

                    default:

                        _currentStanza.OboTagValuePairs.Add(new KeyValuePair<string, string>(e.Attribute, e.AttributeValue));
                        _currentStanza.Attributes.Add(new TermAttribute(e.Attribute, e.AttributeValue));
                        break;
                }
            }
        }

        private void _oboReader_NewStanza(object sender, NewStanzaEventArgs e)
        {
            // save current stanza to list    
            if (_currentStanza != null) _terms.Add(_currentStanza);

            if (e.StanzaType == StanzaType.Term)
            {
                _currentStanza = new SimpleOboTerm("");

                // apply aliases
                _currentStanza.NameSpaceAlias = _nameSpaceAlias;
                _currentStanza.NameSpace = _nameSpace;
            }
            else _currentStanza = null;   // irrelevent stanza, like typedef: or instance: etc. 
        }

        #endregion

        #region implementation of abstract Methods
        
        public IXemlComponent Copy()
        {
            return new PlantStructureOntologyHandler {InstanceLocation = _instanceLocation };
        }

        #endregion

        #region Implementation of IValidationSource

        protected virtual void OnValidation(SeverityCode sc, string message, object relatedObject)
        {
            if (Validation != null)
            {
                Validation(this, new ValidationMessage(sc, message, relatedObject, false));
            }
        }

        /// <summary> Occurs, if a validation is raised by the component. </summary>
        public event EventHandler<ValidationMessage> Validation;
        
        /// <summary> Ereignis zum Melden von Validierungsmeldung </summary>
        /// <param name="vm">Valdierungsmeldung</param>
        protected virtual void OnValidation(ValidationMessage vm)
        {
            if (Validation != null) Validation(this, vm);
        }

        #endregion

        #region Xeml Component Info

        /// <summary> Gets the publisher of this component. </summary>
        public string Publisher
        {
            get { return "Sample Research Lab, Exampletown"; }
        }

        /// <summary> Gets the version number of this component. </summary>
        public Version Version
        {
            get { return _version; }
        }

        /// <summary> The Name of the Component. </summary>
        public string ComponentName 
        {
            get { return "Standard Plant Ontolgy Handler"; }
        }

        public string Author
        {
            get { return "Sam Roe"; }
        }

        public string Description
        {
            get { return "The XEML framework standard component for the definiton of plant material. This component can handle ontolgies which are formulated in the OBO file format."; }
        }

        public string Uri { get { return URI; } }

        #endregion

        #region IHierachicalView

        private List<TermNode> _nodes;
        
        public IEnumerable<TermNode> Nodes
        {
            get { return _nodes; }
        }

        public TermNode FindNode(IOntologyTerm t)
        {
            return FindNode(t.TermId);
        }

        public TermNode FindNode(string termid)
        {
            foreach (TermNode node in _nodes)
            {
                if (FindNode(node, termid) != null)
                    return FindNode(node, termid);
            }
            return null;
        }

        private TermNode FindNode(TermNode start, string termid)
        {
            TermNode rnode = null;
            if (start.Term.TermId == termid) 
                rnode = start;
            else 
                foreach (AttributedRelation<TermNode> child in start.Childs)
                {
                    if (FindNode(child.Relation, termid) != null)
                        rnode = FindNode(child.Relation, termid);
                }
            return rnode;
        }

        #endregion

        #region event handling

        /// <summary> Event: IDynamicOntologyHandler loaded </summary>
        public event LoadedEventHandler OnLoaded;
        #endregion
    }
}
