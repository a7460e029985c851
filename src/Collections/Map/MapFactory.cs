namespace Collections.Map
{
    /// <summary>
    /// Static entry point for creating maps, so callers name only the Map interface.
    /// </summary>
    public static class Map
    {
        /// <summary>
        /// Every call gives a new, independent map.
        /// </summary>
        public static Map<K, V> Empty<K, V>()
        {
            return new DictionaryMap<K, V>();
        }
    }
}
