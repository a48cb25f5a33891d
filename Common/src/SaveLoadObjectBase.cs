using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// File handling shared by the save/load services; subclasses write and read the stream.
    /// </summary>
    public abstract class SaveLoadObjectBase : ISaveLoadObjectService
    {
        protected abstract void Write<T>(Stream stream, T obj);

        protected abstract T Read<T>(Stream stream);

        public void SaveObject<T>(string path, T obj)
        {
            // A bare file name has no directory part and is written to the current directory.
            var dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            // An existing file is overwritten.
            using (var stream = File.Create(path))
                Write(stream, obj);
        }

        public T LoadObject<T>(string path)
        {
            using (var stream = File.OpenRead(path))
                return Read<T>(stream);
        }

        public bool TrySaveObject<T>(string path, T obj)
        {
            try
            {
                SaveObject(path, obj);
                return true;
            }
            catch (Exception)
            {
                // Any failure, including one raised by Write, is reported only as false.
                return false;
            }
        }

        public T TryLoadObject<T>(string path)
        {
            try
            {
                // A missing file and a failed read both give default(T), so callers cannot tell
                // them apart.
                return File.Exists(path) ? LoadObject<T>(path) : default(T);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
