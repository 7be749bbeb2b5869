/*
 * Shared base for values that carry a label, a unit and a context, each raising PropertyChanged on
 * a real change. It also provides an explicit conversion to text. That conversion writes a
 * DynamicValue as its value alone. It treats any other instance as a Cycle and writes the times of
 * its values, a semicolon, and then the values themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Caldaza.Common;

namespace Xeml.Document
{

    public abstract class ValueBase : INotifyPropertyChanged
    {
        protected String _context;

        protected String _unit;

        protected String _label;

        #region IUnitable Members

        public String Label
        {
            get { return _label; }
            set
            {
                if (_label != value)
                {
                    _label = value;
                    OnPropertyChanged("Label");
                }
            }
        }

        public String Unit
        {
            get { return _unit; }
            set
            {
                if (_unit != value)
                {
                    _unit = value;
                    OnPropertyChanged("Unit");
                }
            }
        }

        public String Context
        {
            get { return _context; }
            set
            {
                if (_context != value)
                {
                    _context = value;
                    OnPropertyChanged("Context");
                }
            }
        }
        #endregion

        public ValueBase(){}

        /// <summary>
        /// Chains to the empty constructor, then keeps only the context; label and unit remain
        /// null.
        /// </summary>
        public ValueBase(String context):this()
        {
            _context = context;
        }

        /// <summary>
        /// Copies the three strings only; the source's PropertyChanged subscribers do not carry
        /// over.
        /// </summary>
        public ValueBase(ValueBase vb)
        {
            _unit = vb.Unit;
            _context = vb.Context;
            _label = vb.Label;
        }


        #region INotifyPropertyChanged custom event declaration
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(String propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        #endregion


        public static explicit operator String(ValueBase vb)
        {
            StringBuilder sb;
            // For a dynamic value the result is just its Val passed through string formatting, so
            // a null Val gives an empty string.
            if (vb is DynamicValue)
            {
                sb = new StringBuilder();
                sb.AppendFormat("{0}", (vb as DynamicValue).Val);
                return sb.ToString();
            }
            else
            {
                sb = new StringBuilder();
                StringBuilder valueSb = new StringBuilder();
                // Times and values go into two builders in the same order, so item k before the
                // semicolon matches item k after it. For two values at times a and b holding 5 and
                // 7, the result reads a/b;5/7, with each time written by
                // OptimizedStringRepresentation using OmitMinusSign.
                foreach (DynamicValue dv in (vb as Cycle).Values)
                {
                    sb.AppendFormat("{0}/",dv.Time.OptimizedStringRepresentation(TimeSpanParseOption.OmitMinusSign));
                    valueSb.AppendFormat("{0}/", dv.Val);
                }
                // Drops the trailing slash; a cycle without values gives ";".
                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                    valueSb.Remove(valueSb.Length - 1, 1);
                }
                sb.Append(";");
                sb.Append(valueSb);
                return sb.ToString();
            }

        }
    }



}
