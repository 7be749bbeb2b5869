using System;
using System.Globalization;

namespace Xeml.Document
{
    /// <summary>
    /// A single value of a variable, kept as text. Numeric and boolean editors read and write
    /// it through DoubleValue and BooleanValue.
    /// </summary>
    public class DynamicValue : DynamicValueBase
    {
        private String _val;
        private bool _isCycleValue;

        public String Val
        {
            get { return _val; }
            set
            {
                if (_val != value)
                {
                    _val = value;
                    OnPropertyChanged("Val");
                }
            }
        }

        /// <summary>
        /// Val as a number; 0 when Val is no number.
        /// </summary>
        public decimal DoubleValue
        {
            get
            {
                decimal d;
                if (decimal.TryParse(_val, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
                return 0;
            }
            set { Val = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Val as a boolean; false when Val is no boolean.
        /// </summary>
        public bool BooleanValue
        {
            get
            {
                bool b;
                return bool.TryParse(_val, out b) && b;
            }
            set { Val = value.ToString(); }
        }

        /// <summary>
        /// True while the value belongs to a cycle; its Time is then the duration it lasts
        /// within one repetition.
        /// </summary>
        public bool IsCycleValue
        {
            get { return _isCycleValue; }
            set { _isCycleValue = value; }
        }

        public DynamicValue()
        {
        }

        /// <summary>
        /// Copies context, unit, time and value; the copy belongs to no cycle.
        /// </summary>
        public DynamicValue(DynamicValue dv)
            : base(dv)
        {
            _val = dv.Val;
        }
    }
}
