namespace ZenreVex.Common
{
    /// <summary>
    /// The editor's clipboard: the last copied data, read back by its type.
    /// </summary>
    public static class Buffer
    {
        private static object _data;

        public static void SetData(object data)
        {
            _data = data;
        }

        public static T GetData<T>() where T : class
        {
            return _data as T;
        }

        public static bool HasData<T>() where T : class
        {
            return _data is T;
        }
    }
}
