using System;

namespace Xeml.Document
{
    /// <summary>
    /// The value of one context of a variable term that does not change over time.
    /// </summary>
    public class Value : ValueBase
    {
        private String _val;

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

        public Value(String context)
            : base(context)
        {
        }
    }
}
