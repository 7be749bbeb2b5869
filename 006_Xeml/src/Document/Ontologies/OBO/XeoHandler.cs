/*
 * Classifies the term stanzas of a parsed OBO environment ontology, then attaches context
 * specifications to environment-variable terms. DoTagTypeAnnotation marks each term as an
 * environment variable, a context or a data type by following is_a links down from one of three
 * named roots, keeping the ids of marked terms in one sorted list per class. BuildContexts then
 * reads the has_context and has_enum tags of environment-variable stanzas and builds one
 * VariableContextSpec per referenced stanza, shared by every variable that references it. The
 * component-info properties return fixed values.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xeml.Document.Contracts;
using Xeml.Document.Ontologies;
using Xeml.Document.EnvironmentalOntology;
using Xeml.Document.Ontologies.OBO;
using Caldaza.Common;


namespace Xeml.Document.Ontologies.OBO
{
    public class XeoHandler : OboHandler, IDynamicOntologyHandler
    {
        #region Members ###############################################################
        
        /// <summary> Default uri for XEO ontology download </summary>
        public static readonly string URI = "http://xeml.example/xemlobo";

        /// <summary>
        /// Fixed component version returned by Version; nothing in this class changes it after
        /// construction.
        /// </summary>
        private Version _version = new Version(1, 0, 0, 0);

        #endregion

        #region Constructor ##########################################################

        /// <summary>
        /// Sets a default ontology location.
        /// </summary>
        public XeoHandler()
        {
            InstanceLocation = "http://rest.bioontology.org/bioportal/virtual/download/3176?apikey=YOUR_API_KEY";
        }

        /// <summary>
        /// Copies only the instance location; _version starts from its own initializer.
        /// </summary>
        public XeoHandler(XeoHandler other)
        {
            InstanceLocation = other.InstanceLocation;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Builds the new handler through the copy constructor, so only the instance location is
        /// carried over by this class.
        /// </summary>
        public IXemlComponent Copy()
        {
            return new XeoHandler(this);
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
            get { return "XEML Environment Ontolgy Handler"; }
        }

        public string Author
        {
            get { return "Alex Doe"; }
        }

        public string Description
        {
            get { return "The XEML framework standard component for the definiton of environments. This component handles the environment ontolgy in OBO file format."; }
        }

        public string Uri { get { return URI; } }

        #endregion

        #region Implementation of abstract Methods
        
        /// <summary>
        /// Gives term stanzas a HeaderClass over repeated passes. A stanza without is_a counts as a
        /// root and is classified by its name. A stanza whose is_a parent id is already in one of
        /// the three lists joins that parent's class. Passes repeat so that a term is reached
        /// whatever order the stanzas come in.
        /// </summary>
        protected override void DoTagTypeAnnotation(ParsedOboFile collection)
        {
            // One id list per class; a BinarySearch on a list tells whether a parent id belongs to
            // that class.
            List<string> variableIds = new List<string>();
            List<string> contextIds = new List<string>();
            List<string> dataTypeIds = new List<string>();
            
            //Find EnvironmentVariable Roots and build context
            bool redo = true;
            // redo is set only when a stanza is classified, so the loop ends after a whole pass
            // classifies nothing. Example: if a term C with is_a B is enumerated before B is
            // classified, C's parent is not yet listed, and C waits for a later pass.
            while(redo)
            {
                redo = false;

                // The query is evaluated again on each pass. AsParallel with AsUnordered gives no
                // fixed order, but the foreach body runs on the enumerating thread, so the lists
                // are not changed from several threads at once.
                foreach (OboStanza stanza in collection.AsParallel().AsUnordered().Where(x => x.StanzaType == OboStanzaTypes.Term && x.isNoneTerm))
                {
                    if (stanza.Any(x => x.Item1 == OboTags.is_a))
                    {
                        // The three id lists must stay sorted for BinarySearch; inserting at ~index
                        // keeps that order. Single throws if a term carries more than one is_a
                        // tag.
                        int index = variableIds.BinarySearch(stanza.Single(x => x.Item1 == OboTags.is_a).Item2);
                        // A non-negative index means the parent is a listed environment variable.
                        // The stanza's own id is then searched so that a second stanza with an id
                        // already in the list throws.
                        if (index >= 0)
                        {
                            index = variableIds.BinarySearch(stanza.Id);
                            if (index < 0)
                            {
                                stanza.HeaderClass = OboTermClass.EnvironmentVariable;
                                variableIds.Insert(~index, stanza.Id);
                            }
                            else
                            {
                                throw new Exception("Duplicated environment identifier '" + stanza.Id + "' found'");
                            }
                            // continue skips the context and data type checks once the stanza has
                            // a class.
                            redo = true;
                            continue;
                        }

                        // Reached only when the parent is not an environment variable; the same
                        // test is repeated for contexts.
                        index = contextIds.BinarySearch(stanza.Single(x => x.Item1 == OboTags.is_a).Item2);
                        if (index >= 0)
                        {
                            index = contextIds.BinarySearch(stanza.Id);
                            if (index < 0)
                            {
                                stanza.HeaderClass = OboTermClass.Context;
                                contextIds.Insert(~index, stanza.Id);
                            }
                            else
                            {
                                throw new Exception("Duplicated context identifier '" + stanza.Id + "' found'");
                            }
                            redo = true;
                            continue;
                        }

                        
                        // The same test for data types. A stanza whose parent is in no list stays
                        // unclassified in this pass.
                        index = dataTypeIds.BinarySearch(stanza.Single(x => x.Item1 == OboTags.is_a).Item2);
                        if (index >= 0)
                        {
                            index = dataTypeIds.BinarySearch(stanza.Id);
                            if (index < 0)
                            {
                                stanza.HeaderClass = OboTermClass.DataType;
                                dataTypeIds.Insert(~index, stanza.Id);
                            }
                            else
                            {
                                throw new Exception("Duplicated datatype identifier '" + stanza.Id + "' found'");
                            }
                            redo = true;
                            continue;
                        }

                        //Noop, maybe info term
                    }
                    else
                    {
                        // A stanza without is_a is taken as a root only while nothing has been
                        // classified yet in the current pass; once redo is set, it waits for the
                        // next pass. Its name must be one of the three root names, or the whole
                        // annotation throws.
                        if (!redo)
                        {
                            switch (stanza.Name)
                            { 
                                case "EnvironmentVariable":
                                    variableIds.Insert(0, stanza.Id);
                                    stanza.HeaderClass = OboTermClass.EnvironmentVariable;
                                    break;
                                case "Context":
                                    contextIds.Insert(0, stanza.Id);
                                    stanza.HeaderClass = OboTermClass.Context;
                                    break;
                                case "DataTypes":
                                    dataTypeIds.Insert(0, stanza.Id);
                                    stanza.HeaderClass = OboTermClass.DataType;
                                    break;
                                    
                                default:
                                    throw new Exception("expected root element from set 'EnvironmentVariable', 'Context' or 'DataTypes'");  
                            }

                            // After a root is listed, the next pass can classify that root's
                            // direct children.
                            redo = true;
                            continue;
                        }
                    }

                }  
            }
        }

        /// <summary>
        /// Walks the has_context tags, then the has_enum tags, of environment-variable stanzas.
        /// Each tag value must be the id of exactly one stanza, since Single throws otherwise.
        /// buffer is keyed by that referenced id, so each referenced stanza yields a single
        /// VariableContextSpec shared by all variables that reference it.
        /// </summary>
        protected override void BuildContexts(ParsedOboFile collection)
        { 
            //Insert missing non-term context specs

            SortedDictionary<string, VariableContextSpec> buffer = new SortedDictionary<string, VariableContextSpec>();

            // Specs first built in this loop get a unit set from CreateContextUnitSet.
            foreach(OboStanza stanza in collection.Where(x => x.isEnvironmentVariableTerm && x.Any(y => y.Item1 == OboTags.has_context)))
            {
                foreach (Tuple<OboTags, string> attr in stanza.Where(x => x.Item1 == OboTags.has_context))
                {
                    OboStanza owner_stanza = collection.Single(x => x.Id == attr.Item2);
                   
                    VariableContextSpec buffered_spec = null;
                    
                    //If there is already a contextspec for the other context
                    if (!buffer.TryGetValue(owner_stanza.Id, out buffered_spec))
                    {
                        //if the other context xml structure isn't already created create it now
                        buffered_spec = CreateContext(collection, stanza, attr.Item2, owner_stanza.Name);
                        
                        //Create datastructure for the other context
                        CreateContextUnitSet(collection, buffered_spec, attr.Item2);
                        
                        // Caching by id lets later references to the same stanza, in this loop or
                        // the has_enum loop, reuse this spec.
                        buffer.Add(owner_stanza.Id, buffered_spec);
                    }

                    //Add the other context to the context data part of this one
                    stanza.term.ContextCollection.Add(owner_stanza.Name, buffered_spec);
                    // The spec is registered twice: in the term's ContextCollection under the
                    // referenced stanza's name, and in the stanza's own contextCollection.
                    stanza.contextCollection.Add(buffered_spec);
                } 
            }     
   
            // This loop shares buffer with the one above. An id already reached through
            // has_context reuses that spec, so CreateContextEnumeration is not called for it.
            foreach (OboStanza stanza in collection.Where(x => x.isEnvironmentVariableTerm && x.Any(y => y.Item1 == OboTags.has_enum)))
            {
                foreach (Tuple<OboTags, string> attr in stanza.Where(x => x.Item1 == OboTags.has_enum))
                {
                    OboStanza owner_stanza = collection.Single(x => x.Id == attr.Item2);
                   
                    VariableContextSpec buffered_spec = null;
                    
                    //If there is already a contextspec for the other context
                    if (!buffer.TryGetValue(owner_stanza.Id, out buffered_spec))
                    {
                        //if the other context xml structure isn't already created create it now
                        buffered_spec = CreateContext(collection, stanza, attr.Item2, owner_stanza.Name);
                        
                        //Create datastructure for the xs:enumeration context
                        CreateContextEnumeration(collection, buffered_spec, attr.Item2);
                        
                        buffer.Add(owner_stanza.Id, buffered_spec);
                    }

                    //Add the other context to the context data part of this one
                    stanza.term.ContextCollection.Add(owner_stanza.Name, buffered_spec);
                    stanza.contextCollection.Add(buffered_spec);                   
                }
            }
        } 

        
        
        #endregion 
    }
}
