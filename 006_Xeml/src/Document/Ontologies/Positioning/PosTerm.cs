using System.Collections.Generic;
using System.Linq;
using Xeml.Document.Contracts;
using Xeml.Document.EnvironmentalOntology;

namespace Xeml.Document.Ontologies.Positioning
{
    /// <summary>
    /// A term of the positioning ontology: a variable with its contexts, placed in a group path
    /// such as "Greenhouse.Table". Supervision of document terms works as for any OBO term.
    /// </summary>
    public class PosTerm : SimpleOboTerm, IVariableOntologyTerm
    {
        private Dictionary<string, VariableContextSpec> _contextCollection = new Dictionary<string, VariableContextSpec>();
        private string[] _groupLevels = new string[0];

        public PosTerm(string termId, string nameSpace, string alias)
            : base(termId)
        {
            NameSpace = nameSpace;
            NameSpaceAlias = alias;
        }

        /// <summary>
        /// The dot separated group path; each part is one level of the term's group tree.
        /// </summary>
        public string GroupPath
        {
            set { _groupLevels = value.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries); }
        }

        public string[] GroupLevels
        {
            get { return _groupLevels; }
        }

        public int RecommendationLevel { get; set; }

        /// <summary>
        /// The contexts of the term, keyed by context name.
        /// </summary>
        public Dictionary<string, VariableContextSpec> ContextCollection
        {
            get { return _contextCollection; }
        }

        public int ContextCount
        {
            get { return _contextCollection.Count; }
        }

        public string[] Contexts
        {
            get { return _contextCollection.Keys.ToArray(); }
        }
    }
}
