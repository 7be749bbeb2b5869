/*
 * Loads a positioning ontology from an XML repository document and exposes its variable terms both
 * as a flat list and as a tree of group containers. Load fetches the document text for
 * InstanceLocation and clears every cache. Init then reads the shared resources (type sets, unit
 * sets, context descriptions) into dictionaries before parsing each Variable element into a
 * PosTerm whose contexts resolve against those dictionaries. BuildHierarchy files each term under
 * container nodes built from its group levels, and FindNode searches that tree by term id. The
 * load state becomes ReloadNeeded when the location or alias changes, and Loaded after a load
 * completes.
 */
using System;
using System.Collections.Generic;
using Xeml.Document.Contracts;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using Xeml.Document.Ontologies.Positioning;
using Xeml.Document.EnvironmentalOntology;
using Xeml.Document.Ontologies;
using System.Diagnostics;
using Xeml.Document.Manager;

namespace Xeml.Document.Ontology
{
    public class PositioningOntologyHandler  : IVariableOntologyHandler
    {
        /// <summary>
        /// Every element lookup in this class uses this namespace, while attributes are read with
        /// an empty namespace.
        /// </summary>
        private const string xmlNs = "http://www.pelvilin-golm.mpg.de/2007/XEML/Environment";

        /// <summary>
        /// Filled by Init in document order and read by BuildHierarchy; each term's Validation
        /// event is forwarded through this handler.
        /// </summary>
        List<IVariableOntologyTerm> _terms = new List<IVariableOntologyTerm>();
        public IEnumerable<IVariableOntologyTerm> Terms
        {
            get
            {
                return _terms;
            }
        }

        public IVariableOntologyTerm Find(Term param)
        {
            throw new NotSupportedException();
        }

        public IVariableOntologyTerm Find(string termId)
        {
            throw new NotSupportedException();
        }

        public string NameSpace
        {
            get
            {
                return _nameSpace;
            }
            private set
            {
                _nameSpace = value;
            }
        }
        public bool AutoValidation
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Starts as Unloaded; Load reads the document only when the state is ReloadNeeded or the
        /// call is forced.
        /// </summary>
        private OntologyLoadState _ontologyLoadState = OntologyLoadState.Unloaded;
        public string InstanceLocation
        {
            get
            {
                return _instanceLocation;
            }
            set
            {
                // Assigning the same location again keeps the current state, so a repeated
                // assignment does not mark a loaded ontology as stale.
                if (_instanceLocation != value)
                {
                    _ontologyLoadState = OntologyLoadState.ReloadNeeded;
                    _ontologyLoadMessage = "Reload needed";
                    _instanceLocation = value;
                }
            }
        }

        private string _instanceLocation;

        /// <summary>
        /// In the code shown, this is set only when InstanceLocation changes.
        /// </summary>
        string _ontologyLoadMessage;
        public string OntologyLoadMessage
        {
            get
            {
                return _ontologyLoadMessage;
            }
        }

        public OntologyLoadState OntologyLoadState
        {
            get
            {
                return _ontologyLoadState;
            }
        }

        public OntologyType OntologyType
        {
            get { return OntologyType.Positioning; }
        }

        public void Load(string nameSpaceAlias)
        {
            Load(nameSpaceAlias, false);
        }

        /// <summary>
        /// A new alias marks the ontology stale because every PosTerm is created with the alias.
        /// Since _alias starts empty, Load("") on a fresh handler reads nothing unless
        /// InstanceLocation was given a new value or force is true.
        /// </summary>
        public void Load(string nameSpaceAlias, bool force)
        {
            if (_alias != nameSpaceAlias)
            {
                _alias = nameSpaceAlias;
                _ontologyLoadState = OntologyLoadState.ReloadNeeded;
            }
            if (_ontologyLoadState == OntologyLoadState.ReloadNeeded || force)
            {
                Debug.WriteLine("PositioningOntologyHandler. Begin ontology load:" + _instanceLocation);
                // Every cache is emptied before parsing. The units and context dictionaries are
                // filled with Add, which throws on a key already present, and BuildHierarchy
                // appends root nodes, so a second load without clearing would fail or duplicate
                // the tree.
                _terms.Clear();
                _globalUnits.Clear();
                _globalTypes.Clear();
                _contextCollection.Clear();
                _nodes.Clear();

                // The cache manager's text for the location is parsed from a string reader. With
                // no resolver set, external references in the document are not fetched.
                TextReader tr = new StringReader(OnlineCacheManager.Instance.DownloadContent(_instanceLocation));
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.Load(tr);

                // Init must run before BuildHierarchy, because the hierarchy is built from the terms
                // that Init fills.
                Init(xmldoc.CreateNavigator());
                BuildHierarchy();
                // The state becomes Loaded only after both steps return; an exception while
                // parsing leaves the state unchanged and OnLoaded is not raised.
                _ontologyLoadState = OntologyLoadState.Loaded;
                if (OnLoaded != null)
                    OnLoaded(this, EventArgs.Empty);
                Debug.WriteLine("PositioningOntologyHandler. End ontology load:" + _instanceLocation);
            }
        }

        /// <summary>
        /// For each term, walks its GroupLevels from the top, reusing a container with the same
        /// label or creating one, then hangs the term under the last container as belongs_to.
        /// Example: levels "Site","Plot" create root "Site" in _nodes with "Plot" under it as
        /// subgroup_of; a later term with "Site","Row" reuses "Site" and adds "Row" beside "Plot".
        /// </summary>
        private void BuildHierarchy()
        {
            foreach (PosTerm pt in this.Terms)
            {
                TermNode tn = null;
                for (int i = 0; i < pt.GroupLevels.Length; i++)
                {
                    TermNode newNode = FindSubNode(tn, pt.GroupLevels[i], "subgroup_of");
                    if (newNode == null)
                    {
                        newNode = TermNode.CreateContainerNode(pt.GroupLevels[i]);
                        if (i == 0) this._nodes.Add(newNode);
                        else tn.AddSubNode(newNode, "subgroup_of");
                    }
                    tn = newNode;
                }
                TermNode termNode = TermNode.CreateNode(pt);
                tn.AddSubNode(termNode, "belongs_to");
            }
        }

        /// <summary>
        /// With no parent, it matches labels among the root nodes. Otherwise it checks only
        /// children linked with the given attribute, so a term node linked as belongs_to is never
        /// taken as a container of the same label. The first match wins; null when none.
        /// </summary>
        private TermNode FindSubNode(TermNode tn, string label, string attribute)
        {
            if (tn == null)
            {
                foreach (TermNode childNode in Nodes)
                {
                    if (childNode.Label == label)
                        return childNode;
                }
            }
            else
            {
                foreach (AttributedRelation<TermNode> attrRel in tn.Childs)
                {
                    if (attrRel.Attribute == attribute && attrRel.Relation.Label == label)
                        return attrRel.Relation;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the Resources section before the Variable elements because each variable's
        /// contexts look up descriptions, types and units in the dictionaries that section fills.
        /// </summary>
        private void Init(XPathNavigator xpn)
        {
            xpn.MoveToRoot();
            xpn.MoveToChild("Repository", xmlNs);
            NameSpace = xpn.GetAttribute("NameSpace", "");

            // Each section gets its own clone because MoveToChild moves the navigator it is called
            // on, and xpn must stay on the Repository element for the Variable selection.
            XPathNavigator resourcesNav = xpn.Clone();
            if (resourcesNav.MoveToChild("Resources", xmlNs))
            {
                XPathNavigator globalTypesNav = resourcesNav.Clone();
                if (globalTypesNav.MoveToChild("TypeSets", xmlNs))
                    this.InitGlobalType(globalTypesNav);
                XPathNavigator globalUnitsNav = resourcesNav.Clone();
                if (globalUnitsNav.MoveToChild("UnitSets", xmlNs))
                    this.InitGlobalUnits(globalUnitsNav);
                XPathNavigator contextListNav = resourcesNav.Clone();
                if (contextListNav.MoveToChild("ContextCollection", xmlNs))
                    this.InitContextList(contextListNav);
            }

            XPathNodeIterator termIt = xpn.SelectChildren("Variable", xmlNs);
            while (termIt.MoveNext())
            {
                string termId = termIt.Current.GetAttribute("TermId", "");
                PosTerm p = new PosTerm(termId, NameSpace, _alias);
                p.Name = termIt.Current.GetAttribute("Name", "");
                p.GroupPath = termIt.Current.GetAttribute("Group", "");
                // XmlConvert.ToInt32 throws FormatException on a missing (empty) or non-numeric
                // attribute, which aborts the whole load.
                p.RecommendationLevel = System.Xml.XmlConvert.ToInt32(termIt.Current.GetAttribute("RecommendationLevel", ""));
                if (termIt.Current.MoveToChild("Definition", xmlNs))
                {
                    p.Definition = termIt.Current.Value;
                    // Returns to the Variable element so the Context children are selected from
                    // it.
                    termIt.Current.MoveToParent();
                }
                if (termIt.Current.MoveToChild("CommunityUrl", xmlNs))
                {

                    termIt.Current.MoveToParent();
                }

                XPathNodeIterator contextListIt = termIt.Current.SelectChildren("Context", xmlNs);
                while (contextListIt.MoveNext())
                {
                    VariableContextSpec tContext = new VariableContextSpec();
                    tContext.Name = contextListIt.Current.GetAttribute("Name", "");
                    // The indexer throws KeyNotFoundException for a name not declared in the
                    // ContextCollection resource, so every context a variable uses must be listed
                    // there.
                    tContext.Description = _contextCollection[tContext.Name];

                    // Each helper gets a fresh clone of the Context element, because the helpers
                    // move the navigator they receive.
                    XPathNavigator typeNav = contextListIt.Current.Clone();
                    InitTypeDefine(typeNav, tContext);

                    typeNav = contextListIt.Current.Clone();
                    InitUnits(typeNav, tContext);

                    typeNav = contextListIt.Current.Clone();
                    if (typeNav.MoveToChild("DefaultValue", xmlNs))
                    {
                        tContext.DefaultValue = typeNav.Value;
                    }

                    p.ContextCollection.Add(tContext.Name, tContext);
                }
                _terms.Add(p);
                // Relays the term's validation messages to this handler's own Validation
                // subscribers.
                p.Validation += new EventHandler<ValidationMessage>(paramSpec_Validation);
            }

        }

        void paramSpec_Validation(object sender, ValidationMessage e)
        {
            this.OnValidation(e);
        }

        Dictionary<string, string> _contextCollection = new Dictionary<string, string>();

        /// <summary>
        /// A context without a Description gets an empty string; a repeated context Name throws
        /// from Add.
        /// </summary>
        private void InitContextList(XPathNavigator contextListNav)
        {
            XPathNodeIterator contextNavIt = contextListNav.SelectChildren("Context", xmlNs);
            while (contextNavIt.MoveNext())
            {
                string contextName = contextNavIt.Current.GetAttribute("Name", "");
                string description = "";
                XPathNavigator desNav = contextNavIt.Current.Clone();
                if (desNav.MoveToChild("Description", xmlNs))
                    description = desNav.Value;
                _contextCollection.Add(contextName, description);
            }
        }

        Dictionary<string, NamedTypeSpecification> _globalTypes = new Dictionary<string, NamedTypeSpecification>();

        /// <summary>
        /// A repeated type Name replaces the earlier entry, so the last TypeDefine with that name
        /// is kept.
        /// </summary>
        private void InitGlobalType(XPathNavigator globalTypesNav)
        {
            XPathNodeIterator typeNavIt = globalTypesNav.SelectChildren("TypeDefine", xmlNs);
            while (typeNavIt.MoveNext())
            {
                NamedTypeSpecification type = new NamedTypeSpecification();
                this.InitTypeDefine(typeNavIt.Current.Clone(), type);
                type.Name = typeNavIt.Current.GetAttribute("Name", "");
                if (_globalTypes.ContainsKey(type.Name))
                    _globalTypes.Remove(type.Name);

                _globalTypes.Add(type.Name, type);
            }
        }

        Dictionary<string, UnitSet> _globalUnits = new Dictionary<string, UnitSet>();

        /// <summary>
        /// Unlike type sets, a repeated unit set Name throws from Add.
        /// </summary>
        private void InitGlobalUnits(XPathNavigator globalTypesNav)
        {
            XPathNodeIterator unitsNavIt = globalTypesNav.SelectChildren("Units", xmlNs);
            while (unitsNavIt.MoveNext())
            {
                XPathNavigator unitsNav = unitsNavIt.Current.Clone();
                UnitSet us = new UnitSet();
                us.Name = unitsNav.GetAttribute("Name", "");
                this.InitUnits(unitsNav, us);
                _globalUnits.Add(us.Name, us);
            }
        }

        /// <summary>
        /// A UnitsSource takes the global set named by unitRef, and an inline Units element is read
        /// by the overload below. An unknown reference, or neither child, leaves an empty UnitSet.
        /// </summary>
        private void InitUnits(XPathNavigator xpn, VariableContextSpec pc)
        {
            UnitSet us = new UnitSet();
            if (xpn.MoveToChild("UnitsSource", xmlNs))
            {
                // On a miss, TryGetValue sets us to null, so a new empty set is put back.
                if (!_globalUnits.TryGetValue(xpn.GetAttribute("unitRef", ""), out us))
                    us = new UnitSet();
            }
            else if (xpn.MoveToChild("Units", xmlNs))
            {
                this.InitUnits(xpn, us);
            }
            pc.UnitSet = us;
        }

        /// <summary>
        /// Reads a Default child and then only the Unit siblings after it, each pointing at that
        /// default; without a Default the set stays empty. Example: Default "m" followed by Unit
        /// "cm" with a Conversion string gives DefaultUnit m and one convertible unit cm.
        /// </summary>
        private void InitUnits(XPathNavigator xpn, UnitSet us)
        {
            if (xpn.MoveToChild("Default", xmlNs))
            {
                Unit u = new Unit();
                u.Name = xpn.GetAttribute("Name", "");
                u.Symbol = xpn.GetAttribute("Symbol", "");
                us.DefaultUnit = u;

                while (xpn.MoveToNext("Unit", xmlNs))
                {
                    ConvertableUnit cu = new ConvertableUnit();
                    cu.Name = xpn.GetAttribute("Name", "");
                    cu.Symbol = xpn.GetAttribute("Symbol", "");
                    cu.ConversionString = xpn.GetAttribute("Conversion", "");
                    cu.DefaultUnit = u;
                    us.ConvertableUnits.Add(cu);
                }
            }
        }

        private void InitTypeDefine(XPathNavigator xpn, TypeSpecification td)
        {
            string baseType = xpn.GetAttribute("BaseType", "");
            // A missing or unrecognised BaseType falls back to Text.
            switch (baseType)
            {
                case "Number":
                    td.BaseType = VariableDataTypes.Number;
                    break;
                case "Text":
                    td.BaseType = VariableDataTypes.Text;
                    break;
                case "Date":
                    td.BaseType = VariableDataTypes.Date;
                    break;
                case "Boolean":
                    td.BaseType = VariableDataTypes.Bool;
                    break;
                default:
                    td.BaseType = VariableDataTypes.Text;
                    break;
            }

            // Walks every child element; names other than Min, Max, Enum and Exclude are skipped.
            if (xpn.MoveToFirstChild())
            {
                do
                {
                    TypeSpecifics ts = null;
                    switch (xpn.LocalName)
                    {
                        case "Min":
                            ts = new Min();
                            break;
                        case "Max":
                            ts = new Max();
                            break;
                        case "Enum":
                            ts = new Xeml.Document.EnvironmentalOntology.Enum();
                            break;
                        case "Exclude":
                            ts = new Exclude();
                            break;
                    }
                    if (ts != null)
                    {
                        // TextVal keeps the raw text for every base type before the typed field is
                        // filled. Numbers are read as double and cast to decimal, and
                        // ValueAsDouble, ValueAsDateTime and ValueAsBoolean throw on text that
                        // does not parse.
                        ts.TextVal = xpn.Value;
                        switch (td.BaseType)
                        {
                            case VariableDataTypes.Number:
                                ts.NumberVal = (decimal)xpn.ValueAsDouble;
                                break;
                            case VariableDataTypes.Text:
                                ts.TextVal = xpn.Value;
                                break;
                            case VariableDataTypes.Date:
                                ts.DateVal = xpn.ValueAsDateTime;
                                break;
                            case VariableDataTypes.Bool:
                                ts.BooleanVal = xpn.ValueAsBoolean;
                                break;
                            default:
                                ts.TextVal = xpn.Value;
                                break;
                        }
                        td.TypeSpecifica.Add(ts);

                    }
                }
                while (xpn.MoveToNext());
            }
        }

        /// <summary>
        /// A TypeSource with a known typeRef makes the context refer to the global
        /// NamedTypeSpecification object itself. An unknown reference, or neither child, leaves a
        /// fresh empty TypeSpecification.
        /// </summary>
        private void InitTypeDefine(XPathNavigator xpn, VariableContextSpec pc)
        {
            TypeSpecification type = new TypeSpecification();
            if (xpn.MoveToChild("TypeSource", xmlNs))
            {
                NamedTypeSpecification globalType;
                if (_globalTypes.TryGetValue(xpn.GetAttribute("typeRef", ""), out globalType))
                    type = globalType;
            }
            else if (xpn.MoveToChild("TypeDefine", xmlNs))
            {
                this.InitTypeDefine(xpn, type);
            }
            pc.TypeDefine = type;
        }

        public IEnumerable<TermNode> Nodes
        {
            get
            {
                return _nodes;
            }
        }

        List<TermNode> _nodes = new List<TermNode>();

        public TermNode FindNode(IOntologyTerm t)
        {
            return FindNode(t.TermId);
        }

        /// <summary>
        /// Searches each root tree depth-first and returns the match from the first root that has
        /// one; null when no term node has the id.
        /// </summary>
        public TermNode FindNode(string termid)
        {
            foreach (TermNode tn in _nodes)
            {
                if (FindNode(tn, termid) != null)
                    return FindNode(tn, termid);
            }
            return null;
        }

        /// <summary>
        /// A term node matches on TermId. A container checks all of its children and keeps the last
        /// match, so with duplicate ids under one container the later node is returned.
        /// </summary>
        private TermNode FindNode(TermNode start, string termid)
        {
            TermNode tn = null;
            if (!start.IsContainer && start.Term.TermId == termid)
                tn = start;
            else if (start.IsContainer)
            {

                foreach (AttributedRelation<TermNode> tr in start.Childs)
                {
                    if (FindNode(tr.Relation, termid) != null)
                        tn = FindNode(tr.Relation, termid);
                }
            }

            return tn;
        }


        public event EventHandler<ValidationMessage> Validation;

        /// <summary>
        /// Raised with this handler as sender, including for messages that originate in individual
        /// terms.
        /// </summary>
        protected virtual void OnValidation(ValidationMessage vm)
        {
            if (Validation != null)
                Validation(this, vm);
        }

        public event LoadedEventHandler OnLoaded;

        public string Publisher
        {
            get { return "Contoso Research Center, Exampletown"; }
        }

        Version version = new Version(1, 1, 0);
        public Version Version
        {
            get { return version; }
        }

        public string ComponentName
        {
            get { return "Xeml Positioning Ontology Handler"; }
        }

        public string Author
        {
            get { return "Jane Doe"; }
        }

        public string Description
        {
            get { return "The XEML framework standard component for the sample positioning information. This component handles ontologies of the XEO Xml dialect."; }
        }

        public static readonly string URI = "http://www.pelvilin-golm.mpg.de/2009/XEML/Positioning";

        public string Uri
        {
            get { return PositioningOntologyHandler.URI; }
        }

        private string _alias = "";

        /// <summary>
        /// The NameSpace attribute of the loaded document; the alias stays the one Load was given.
        /// </summary>
        private string _nameSpace;

        /// <summary>
        /// Returns a fresh handler in its initial Unloaded state; no location, alias, terms or
        /// caches are carried over.
        /// </summary>
        public IXemlComponent Copy()
        {
            return new PositioningOntologyHandler();
        }
    }
}
