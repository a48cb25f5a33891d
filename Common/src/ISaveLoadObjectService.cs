namespace Common
{
    /// <summary>
    /// Saves objects to files and loads them back in one serialization format.
    /// </summary>
    public interface ISaveLoadObjectService
    {
        void SaveObject<T>(string path, T obj);

        T LoadObject<T>(string path);

        /// <summary>
        /// Saves the object; false when it fails.
        /// </summary>
        bool TrySaveObject<T>(string path, T obj);

        /// <summary>
        /// The loaded object, or default when the file is missing or can't be read.
        /// </summary>
        T TryLoadObject<T>(string path);
    }
}
