using System;
using System.Collections.Generic;
using System.Linq;

namespace Xeml.Document
{
    /// <summary>
    /// A term with one fixed value per context, e.g. the position a partition was taken from.
    /// </summary>
    public class VariableTerm : Term
    {
        private ValueCollection _values = new ValueCollection();

        public ValueCollection Values
        {
            get { return _values; }
        }

        public VariableTerm(String termId)
            : base(termId)
        {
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
