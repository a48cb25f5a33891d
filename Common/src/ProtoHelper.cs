using System;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Common
{
    /// <summary>
    /// Protobuf serialization to and from base64 strings, and deep copies through protobuf.
    /// </summary>
    public static class ProtoHelper
    {
        /// <summary>
        /// Uses the given type model, or the default one when null. The byte overloads below always
        /// use the default serializer.
        /// </summary>
        public static string SerializeToString<T>(T obj, TypeModel model = null)
        {
            using (var stream = new MemoryStream())
            {
                (model ?? RuntimeTypeModel.Default).Serialize(stream, obj);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static byte[] SerializeToBytes<T>(this T obj)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(this byte[] data)
        {
            using (var stream = new MemoryStream(data))
                return Serializer.Deserialize<T>(stream);
        }

        public static T Deserialize<T>(string base64, TypeModel model = null)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(base64)))
                return (model ?? RuntimeTypeModel.Default).Deserialize<T>(stream);
        }

        /// <summary>
        /// A deep copy made by serializing and deserializing the object.
        /// </summary>
        public static T CloneByProto<T>(this T obj)
        {
            // Null is returned as is, without serializing.
            return obj == null ? obj : Serializer.DeepClone(obj);
        }
    }
}
