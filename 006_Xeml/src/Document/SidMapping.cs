/*
 * Models one sample's record in a project data model: a fixed sample id plus a ForeignKeyMap of
 * key/value pairs, with ForeignKeyValue as the pair type. SidMapping subscribes to its map's
 * CollectionChanged event and re-raises it as a PropertyChanged for ForeignKeyMap. It moves that
 * subscription whenever the map is replaced. Equality and hashing look only at the map's contents
 * and ignore SampleId, so mappings for different samples with the same pairs compare equal.
 * Collection is a back reference to the owning DataMappings that callers maintain.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Caldaza.Common.Collections;

#endregion Using


namespace Xeml.Document
{
    /// <summary>
    /// Defines a record in the project specific data model in terms of
    /// foreign key mappings
    /// </summary>
    public class SidMapping : XemlAnnotatableObject, INotifyPropertyChanged
    {
        #region fields

        /// <summary>
        /// Assigned only in the constructor, since the property has no setter.
        /// </summary>
        private int _sampleId;
        private ForeignKeyMap _keyMap;
        private DataMappings _collection;
        
        #endregion fields

        #region properties

        /// <summary>
        /// Sample id is immutable
        /// </summary>
        public int SampleId
        { get { return _sampleId; } }

        /// <summary>
        /// Gets or sets the collection of key-value pairs
        /// </summary>
        public ForeignKeyMap ForeignKeyMap
        {
            get { return _keyMap; }
            set 
            {
                if (_keyMap != value)
                {
                    // Unhooking the old map first keeps edits to a discarded map from raising
                    // notifications on this mapping.
                    if (_keyMap != null)
                        _keyMap.CollectionChanged -= _keyMap_CollectionChanged;
                    
                    _keyMap = value;
                    
                    // A null map is accepted; Equals and GetHashCode both handle it explicitly.
                    if(_keyMap != null)
                    _keyMap.CollectionChanged += new EventHandler(_keyMap_CollectionChanged);

                    OnPropertyChanged("ForeignKeyMap");
                }
            }
        }

        #endregion properties

        #region constructors

        public SidMapping(int sampleId)
        {
            _sampleId = sampleId;
            // Every new mapping starts with an empty, already subscribed map, so ForeignKeyMap is
            // non-null unless a caller later assigns null.
            _keyMap = new ForeignKeyMap();
            _keyMap.CollectionChanged += new EventHandler(_keyMap_CollectionChanged);
        }

        #endregion constructors

        #region Event sinks

        void _keyMap_CollectionChanged(object sender, EventArgs e)
        {
            // Any change inside the map is reported as a change of the whole ForeignKeyMap
            // property.
            OnPropertyChanged("ForeignKeyMap");
        }

        #endregion Event sinks

        #region Overrides

        /// <summary>
        /// Built from the key/value pairs in any order, so mappings that are Equal hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // Each pair contributes keyHash * 31 + valueHash, and null keys or values hash like an
            // empty string. An empty or null map gives 0.
            int hash = 0;
            if (_keyMap != null)
                foreach (ForeignKeyValue fkv in _keyMap)
                    hash ^= (fkv.Key ?? "").GetHashCode() * 31 + (fkv.Value ?? "").GetHashCode();
            return hash;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a SidMapping, including null, falls through to the final
            // false.
            if (obj is SidMapping && obj != null)
            {
                SidMapping other = obj as SidMapping;
                // A missing map equals only another missing map.
                if (_keyMap == null || other.ForeignKeyMap == null)
                    return _keyMap == other.ForeignKeyMap;
                // This loop requires every key of this map to exist in the other map with a value
                // that compares equal through the map indexer and the != operator.
                foreach (string key in _keyMap.Keys)
                {
                    if(other.ForeignKeyMap.ContainsKey(key))
                    {
                        if(_keyMap[key] != other.ForeignKeyMap[key])
                            return false;
                    }
                    else
                        return false;
                }

                // This loop catches keys present only in the other map. Values of shared keys were
                // already compared above, so that comparison repeats here.
                foreach (string key in other.ForeignKeyMap.Keys)
                {
                    if (this.ForeignKeyMap.ContainsKey(key))
                    {
                        if (_keyMap[key] != other.ForeignKeyMap[key])
                        return false;
                    }
                    else
                        return false;
                }

                return true;
            }

            return false;
        }

        #endregion Overrides

        #region ICollection-Element
        /// <summary>
        /// Gets and sets containing collection object
        /// </summary>
        public DataMappings Collection
        {
            get { return _collection; }
            set
            {
                if (value != _collection)
                {
                    _collection = value;
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Overrides

        /// <summary>
        /// Public, so code outside the class can also raise change notifications for this mapping.
        /// </summary>
        public virtual void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new 
                    PropertyChangedEventArgs(prop));
        }

        #endregion Overrides
        #endregion

    }

    /// <summary>
    /// A single mutable key/value pair. Each setter raises PropertyChanged with its own property
    /// name only when the new value differs.
    /// </summary>
    public class ForeignKeyValue : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Both start null, and SidMapping's hashing treats null like an empty string.
        /// </summary>
        private string _key, _val;

        #endregion Fields

        #region Properties

        public string Key
        {
            get { return _key; }
            set 
            {
                if (_key != value)
                {
                    _key = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Key"));
                }
            }
        }
        
        public string Value
        {
            get { return _val; }
            set 
            {
                if (_val != value)
                {
                    _val = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        #endregion Properties

        #region Events

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #endregion Events
    }
}
