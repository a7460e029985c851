using System.Collections.Generic;
using Functional.Maybe;

namespace Collections.Map
{
    /// <summary>
    /// Map over a Dictionary. The indexer throws KeyNotFoundException for a missing key, while Get
    /// and Remove give Nothing instead.
    /// </summary>
    public class DictionaryMap<K, V> : Map<K, V>
    {
        private readonly Dictionary<K, V> dictionary = new Dictionary<K, V>();

        public bool IsEmpty()
        {
            return dictionary.Count == 0;
        }

        public bool ContainsKey(K key)
        {
            return dictionary.ContainsKey(key);
        }

        /// <summary>
        /// A key stored with a null value also gives Nothing.
        /// </summary>
        public Maybe<V> Get(K key)
        {
            return dictionary.TryGetValue(key, out var value) ? value.ToMaybe() : Maybe<V>.Nothing;
        }

        /// <summary>
        /// Adds the key or replaces the value already stored under it.
        /// </summary>
        public void Put(K key, V value)
        {
            dictionary[key] = value;
        }

        public V this[K key]
        {
            get { return dictionary[key]; }
            set { dictionary[key] = value; }
        }

        /// <summary>
        /// Gives the removed value, or Nothing when the key was not there.
        /// </summary>
        public Maybe<V> Remove(K key)
        {
            var removed = Get(key);
            dictionary.Remove(key);
            return removed;
        }

        public int Size()
        {
            return dictionary.Count;
        }

        public void Clear()
        {
            dictionary.Clear();
        }

        public IEnumerable<K> Keys
        {
            get { return dictionary.Keys; }
        }
    }
}
