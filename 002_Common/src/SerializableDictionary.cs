using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A dictionary that serializers (protobuf, binary) can store, with lookups that don't throw.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// The value under the key, or default when there is none.
        /// </summary>
        public TValue GetValue(TKey key)
        {
            return TryGetValue(key, out var value) ? value : default(TValue);
        }

        /// <summary>
        /// Adds the value, or replaces the one already under the key.
        /// </summary>
        public void AddOrSet(TKey key, TValue value)
        {
            this[key] = value;
        }
    }
}
