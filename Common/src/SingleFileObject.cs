using System;
using System.IO;
using System.Reflection;
using Common.CompositeEvents;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// A settings object kept in one protobuf file, named after its type, in the Config folder of the
    /// current directory. Save makes the saved object the one T's static cache (its I) holds, then
    /// publishes SingletonChanged&lt;T&gt;.
    /// </summary>
    [Serializable]
    public abstract class SingleFileObject<T> where T : SingleFileObject<T>
    {
        private static string FilePath => Path.Combine(Environment.CurrentDirectory, "Config", typeof(T).Name + ".cfg");

        /// <summary>
        /// The object read from the file, or this one (with its defaults) when there is no file.
        /// </summary>
        public T Load()
        {
            if (!File.Exists(FilePath))
                return (T)this;
            using (var stream = File.OpenRead(FilePath))
                return Serializer.Deserialize<T>(stream);
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
                Serializer.Serialize(stream, (T)this);
            foreach (var field in typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.FieldType == typeof(T) && !field.IsInitOnly)
                    field.SetValue(null, this);
            Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Publish((T)this);
        }
    }
}
