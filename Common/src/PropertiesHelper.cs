using System.Reflection;

namespace Common
{
    /// <summary>
    /// Reads a string of a strongly typed resource class (T) by its name.
    /// </summary>
    public static class PropertiesHelper<T>
    {
        /// <summary>
        /// Null when T has no such string.
        /// </summary>
        public static string GetValue(string name)
        {
            return typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string;
        }
    }
}
