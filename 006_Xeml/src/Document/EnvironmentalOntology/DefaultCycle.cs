/*
 * Stores an ordered list of duration and value pairs for a default cycle. AddValue appends pairs,
 * and both enumerators return them in insertion order.
 */
using System;
using System.Collections.Generic;

namespace Xeml.Document.EnvironmentalOntology
{
    public class DefaultCycle : IEnumerable<KeyValuePair<TimeSpan, string>>
    {
        private List<KeyValuePair<TimeSpan, string>> vals;

        /// <summary>
        /// Appends without any check, so duplicate or zero durations are kept as given, and no
        /// total length is stored.
        /// </summary>
        public void AddValue(TimeSpan duration, string val)
        {
            KeyValuePair<TimeSpan, string> kvp = 
                new KeyValuePair<TimeSpan, string>(duration, val);
            vals.Add(kvp);
        }

        public DefaultCycle()
        {
            vals = new List<KeyValuePair<TimeSpan, string>>();
        }

        #region IEnumerable<KeyValuePair<TimeSpan,string>> Members

        public IEnumerator<KeyValuePair<TimeSpan, string>> GetEnumerator()
        {
            return vals.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Non-generic enumeration returns the same list enumerator, so both forms give the same
        /// order.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return vals.GetEnumerator();
        }

        #endregion
    }
}
