using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A dictionary that serializers (protobuf, binary) can store.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
