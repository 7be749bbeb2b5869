using System;
using System.Collections.Generic;
using System.Linq;
using Xeml.Document.Contracts;
using Xeml.Document.Ontologies;

namespace Xeml.Document.EnvironmentalOntology
{
    /// <summary>
    /// A term of an environment ontology: a variable whose values change over time, one line of
    /// values per context. Each context gives the data type, allowed values, bounds, units and
    /// default value. Supervision of document terms works as for any OBO term.
    /// </summary>
    public class XeoTerm : SimpleOboTerm, IDynamicOntologyTerm
    {
        private Dictionary<string, VariableContextSpec> _contextCollection = new Dictionary<string, VariableContextSpec>();

        public XeoTerm(string termId, string nameSpace, string nameSpaceAlias)
            : base(termId)
        {
            NameSpace = nameSpace;
            NameSpaceAlias = nameSpaceAlias;
        }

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

        /// <summary>
        /// A value of the context at the given time, holding the context's default value and the
        /// symbol of its default unit.
        /// </summary>
        public DynamicValueBase DefaultValue(string context, TimeSpan time)
        {
            VariableContextSpec spec = _contextCollection[context];
            DynamicValue dv = new DynamicValue();
            dv.Context = context;
            dv.Time = time;
            dv.Val = spec.DefaultValue;
            if (spec.UnitSet != null && spec.UnitSet.DefaultUnit != null)
                dv.Unit = spec.UnitSet.DefaultUnit.Symbol;
            return dv;
        }

        public VariableDataTypes GetDataType(string context)
        {
            return _contextCollection[context].TypeDefine.BaseType;
        }

        /// <summary>
        /// The enumerated values of the context, each as key and value.
        /// </summary>
        public List<KeyValuePair<string, string>> GetEnums(string context)
        {
            return _contextCollection[context].TypeDefine.TypeSpecifica.OfType<Enum>()
                .Select(x => new KeyValuePair<string, string>(x.TextVal, x.TextVal)).ToList();
        }

        public decimal? GetMin(string context)
        {
            Min min = _contextCollection[context].TypeDefine.TypeSpecifica.OfType<Min>().FirstOrDefault();
            return min != null ? min.NumberVal : (decimal?)null;
        }

        public decimal? GetMax(string context)
        {
            Max max = _contextCollection[context].TypeDefine.TypeSpecifica.OfType<Max>().FirstOrDefault();
            return max != null ? max.NumberVal : (decimal?)null;
        }

        /// <summary>
        /// A new document variable of this term with the default value of each context at time
        /// zero; supervised by this term if asked.
        /// </summary>
        public new DynamicTerm EmitDefaultObject(bool supervised)
        {
            DynamicTerm dt = new DynamicTerm(TermId);
            dt.Name = Name;
            dt.NameSpaceAlias = NameSpaceAlias;
            dt.Annotations.Add(new TaggedAnnotation("def", Definition));
            foreach (string context in Contexts)
            {
                dt.Values.Add(DefaultValue(context, TimeSpan.Zero));
            }
            if (supervised)
                Supervise(dt);
            return dt;
        }

        Term IOntologyTerm.EmitDefaultObject(bool supervised)
        {
            return EmitDefaultObject(supervised);
        }
    }
}
