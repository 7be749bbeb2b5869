using System;
using System.Collections.Generic;

namespace Xeml.Document.Contracts
{
    /// <summary>
    /// An ontology term of a variable whose values change over time, one value line per context.
    /// </summary>
    public interface IDynamicOntologyTerm : IOntologyTerm
    {
        int ContextCount { get; }
        string[] Contexts { get; }

        /// <summary>
        /// A new value of the context with its default value and unit at the given time.
        /// </summary>
        DynamicValueBase DefaultValue(string context, TimeSpan time);
        VariableDataTypes GetDataType(string context);

        /// <summary>
        /// The allowed values of the context; empty when any value is allowed.
        /// </summary>
        List<KeyValuePair<string, string>> GetEnums(string context);
        decimal? GetMin(string context);
        decimal? GetMax(string context);
    }
}
