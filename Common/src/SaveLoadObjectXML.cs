using System.IO;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// Saves and loads objects as XML (XmlSerializer).
    /// </summary>
    public class SaveLoadObjectXML : SaveLoadObjectBase
    {
        protected override void Write<T>(Stream stream, T obj)
        {
            // A new serializer is built on every call. XmlSerializer needs T to be public and to
            // have a parameterless constructor.
            new XmlSerializer(typeof(T)).Serialize(stream, obj);
        }

        protected override T Read<T>(Stream stream)
        {
            // Throws InvalidOperationException if the stream holds malformed XML or a different
            // root element.
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
