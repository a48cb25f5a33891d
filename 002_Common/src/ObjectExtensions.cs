namespace Common
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Casts inline, e.g. el.Cast&lt;Window&gt;(); throws InvalidCastException for a wrong type.
        /// </summary>
        public static T Cast<T>(this object obj)
        {
            return (T)obj;
        }
    }
}
