/*
 * Declares a generic key-value map whose Get and Remove return Maybe values, with an indexer
 * alongside Get and Put.
 */
using System.Collections.Generic;
using Functional.Maybe;

namespace Collections.Map
{
    public interface Map<K, V>
    {
        bool IsEmpty();
        bool ContainsKey(K key);
        Maybe<V> Get(K key);
        void Put(K key, V value);
        V this[K key] { get; set; }
        Maybe<V> Remove(K key);
        int Size();
        void Clear();
        IEnumerable<K> Keys { get; }
    }
}
