using System;
using System.Collections.Generic;
using System.Linq;

namespace Xeml.Document
{
    /// <summary>
    /// A variable of a story whose values change over time, one line of values per context.
    /// </summary>
    public class DynamicTerm : Term
    {
        private DynamicValueCollection _values = new DynamicValueCollection();

        public DynamicValueCollection Values
        {
            get { return _values; }
        }

        public DynamicTerm(String termId)
            : base(termId)
        {
        }

        /// <summary>
        /// The values of the given context, in the order they were added.
        /// </summary>
        public List<DynamicValueBase> ValueBy(String context)
        {
            return _values.Where(x => x.Context == context).ToList();
        }

        /// <summary>
        /// The contexts the values belong to, each once.
        /// </summary>
        public IEnumerable<String> ContextList()
        {
            return _values.Select(x => x.Context).Distinct();
        }
    }
}
