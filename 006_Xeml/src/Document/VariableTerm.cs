using System;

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
    }
}
