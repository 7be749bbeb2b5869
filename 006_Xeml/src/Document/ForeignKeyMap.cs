/*
 * Keeps an ordered list of string key/value entries and raises CollectionChanged when entries are
 * added, removed or cleared, or when an entry's own PropertyChanged fires, since the map
 * subscribes to each entry it creates. Lookups are linear scans with case-sensitive ordinal key
 * comparison. Implicit conversions to and from "key=value;key=value" text let the map be stored as
 * one string, and ToString relies on that conversion.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Linq;
using System.Collections.ObjectModel;

namespace Xeml.Document
{
    public class ForeignKeyMap : IEnumerable<ForeignKeyValue>, ICloneable
    {
        private List<ForeignKeyValue> _innerList;

        public ForeignKeyMap()
        {
            _innerList = new List<ForeignKeyValue>();
        }
        public ForeignKeyMap(ForeignKeyMap copy)
        {
            // The new list holds the same entry objects as copy, so changing a value through one
            // map changes it in the other.
            _innerList = new List<ForeignKeyValue>(copy);
        }
        public ReadOnlyCollection<string> Keys
        {
            get
            {
                // A fresh list is built on every call, in insertion order.
                return new ReadOnlyCollection<string>((from x in this select x.Key).ToList());
            }
        }
        public int Count { get { return _innerList.Count; } }
        /// <summary>
        /// The setter only updates an existing entry and never adds one. A null or empty key throws
        /// ArgumentNullException, and an unknown key throws ArgumentException.
        /// </summary>
        public string this[string key]
        {
            get
            {
                if (string.IsNullOrEmpty(key)) throw new ArgumentNullException();
                ForeignKeyValue fkv = FindForeignKeyValue(key);
                if (fkv != null) return fkv.Value;
                else
                    throw new ArgumentException("UnknownSample key");
            }
            set
            {
                if (string.IsNullOrEmpty(key)) throw new ArgumentNullException();
                ForeignKeyValue fkv = FindForeignKeyValue(key);
                if (fkv != null) fkv.Value = value;
                else
                    throw new ArgumentException("UnknownSample key");
            }
        }
        private ForeignKeyValue FindForeignKeyValue(string key)
        {
            // Returns the first entry whose key matches exactly, or null when none does.
            return _innerList.Find(x => x.Key == key);
        }
        public void Add(string key, string val)
        {
            Add(key, val, false);
        }
        /// <summary>
        /// A duplicate key throws unless overwriteIfExist is set. In that case the existing entry
        /// is updated in place and keeps its position. CollectionChanged is raised for both the
        /// update and the insert.
        /// </summary>
        public void Add(string key, string val, bool overwriteIfExist)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException();
            if (ContainsKey(key))
            {
                if (overwriteIfExist)
                {
                    this[key] = val;
                }
                else
                    throw new ArgumentException("A value with the given key already exist");
            }
            else
            {
                ForeignKeyValue fkv = new ForeignKeyValue() { Key = key, Value = val };
                _innerList.Add(fkv);
                fkv.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(fkv_PropertyChanged);
            }
            OnCollectionChanged();
        }

        public void Remove(string key)
        {
            //found the item to remove
            ForeignKeyValue fkv = FindForeignKeyValue(key);
            if (fkv != null)
            {
                // A new delegate instance still detaches the handler because delegates compare
                // equal when their target and method match.
                fkv.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(fkv_PropertyChanged);
                _innerList.Remove(fkv);
                // An unknown or null key changes nothing and raises no event.
                OnCollectionChanged();
            }
        }
        public void Clear()
        {
            foreach (var fkv in this)
            {
                fkv.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(fkv_PropertyChanged);
            }

            _innerList.Clear();
            OnCollectionChanged();
        }
        private void fkv_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnCollectionChanged();
        }
        public bool ContainsKey(string key)
        {
            // Builds the whole Keys list for each check, so the cost grows with the number of
            // entries.
            return Keys.Contains(key);
        }
        public static implicit operator string(ForeignKeyMap fmp)
        {
            // A null map converts to null, not to an empty string.
            if (fmp == null) return null;
            var sb = new StringBuilder();
            foreach (var fkv in fmp)
            {
                sb.AppendFormat("{0}={1};", fkv.Key, fkv.Value);
            }
            // Drops the trailing separator, so a=1 and b=2 give "a=1;b=2" rather than "a=1;b=2;".
            if (sb.Length > 0 && sb[sb.Length - 1] != '=')
                sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
        public static implicit operator ForeignKeyMap(string fmpString)
        {
            ForeignKeyMap fmp = new ForeignKeyMap();
            // Null and empty text both give an empty map.
            if (string.Empty == fmpString)
                return fmp;
            if(fmpString == null)
                return fmp;
            var arr = fmpString.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (var tmpStr in arr)
            {
                var arrInner = tmpStr.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // Empty pieces are dropped by both splits, so "a=1; b ;c=2=3" gives a="1", b=""
                // and no entry for c, whose three parts are ignored. A repeated key throws because
                // Add is called without overwrite.
                if (arrInner.Length == 2)
                {
                    fmp.Add(arrInner[0].Trim(), arrInner[1].Trim());
                }
                else if (arrInner.Length == 1)
                {
                    fmp.Add(arrInner[0].Trim(), "");
                }
            }
            return fmp;
        }

        public event EventHandler CollectionChanged;
        protected virtual void OnCollectionChanged()
        {
            if (CollectionChanged != null)
                CollectionChanged(this, new EventArgs());
        }

        public override string ToString()
        {
            return this;
        }




        #region IEnumerable<ForeignKeyValue> Members

        public IEnumerator<ForeignKeyValue> GetEnumerator()
        {
            // The list's own enumerator throws if the map is modified during a foreach.
            return _innerList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        #endregion
        #region ICloneable Members

        /// <summary>
        /// Unlike the copy constructor, this creates new entries through Add, so the clone has its
        /// own entries and handlers, and it starts with no CollectionChanged subscribers.
        /// </summary>
        public object Clone()
        {
            var newFmp = new ForeignKeyMap();
            foreach (var fkv in _innerList)
            {
                newFmp.Add(fkv.Key, fkv.Value);
            }
            return newFmp;
        }

        #endregion
    }
}
