/*
 * Stores values under a pair of keys as a dictionary of dictionaries, creating the inner
 * dictionary for a first key on its first Add; lookups, counts and key lists all go through that
 * nested map.
 */
using System.Collections.Generic;



namespace Caldaza.Common.Collections
{
    public class KeyKeyValueCollection<K1, K2, V>
    {
        private Dictionary<K1, Dictionary<K2, V>> innerCollection;

        public V this[K1 key1, K2 key2]
        {
            // The getter throws KeyNotFoundException if either key is absent; the setter can
            // replace or add under key2, but only once Add has created an inner dictionary for
            // key1.
            get { return innerCollection[key1][key2]; }
            set { innerCollection[key1][key2] = value; }
        }

        public int Count
        {
            get 
            {
                int result = 0;
                foreach (K1 k1 in innerCollection.Keys)
                {
                    // Count is summed over the inner dictionaries on every read, one pass over the
                    // first-level keys.
                    result += innerCollection[k1].Count;
                }
                return result;
            }
        }

        public KeyKeyValueCollection()
        {
            innerCollection = new Dictionary<K1, Dictionary<K2, V>>();
        }

        public bool Contains(K1 key1, K2 key2)
        {
            if (innerCollection.ContainsKey(key1))
            {
                return innerCollection[key1].ContainsKey(key2);
            }
            else
                return false;
        }

        public void Add(K1 key1, K2 key2, V val)
        {
            if (!innerCollection.ContainsKey(key1))
            {
                Dictionary<K2, V> single = new Dictionary<K2, V>();
                innerCollection.Add(key1, single);
            }

            // If the pair is already present, Dictionary.Add throws ArgumentException.
            innerCollection[key1].Add(key2, val);
        }

        public void Remove(K1 key1, K2 key2)
        {
            // Throws if key1 is unknown; an inner dictionary emptied here stays in place, so
            // FirstLevelKeys can still return key1 with no values under it.
            innerCollection[key1].Remove(key2);
        }

        public List<K1> FirstLevelKeys()
        {
            // Returns a copy, so callers may Add or Remove while iterating it.
            return new List<K1>(innerCollection.Keys);
        }

        public List<K2> SecondLevelKeys(K1 k1)
        {
            return new List<K2>(innerCollection[k1].Keys);
        }
    }
}
