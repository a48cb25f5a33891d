using System.Reflection;

namespace Common
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Casts inline, e.g. el.Cast&lt;Window&gt;(); a number of another numeric type is converted
        /// (a boxed ushort to int). Throws InvalidCastException for a wrong type.
        /// </summary>
        public static T Cast<T>(this object obj)
        {
            return obj is T value || obj == null || !(obj is System.IConvertible) || !typeof(T).IsPrimitive
                ? (T)obj
                : (T)System.Convert.ChangeType(obj, typeof(T));
        }

        /// <summary>
        /// Copies to target every public field and settable property of source whose value differs
        /// from the one a new T holds; values are compared by their JSON.
        /// </summary>
        public static void CopyNonDefaultValuesTo<T>(this T source, T target) where T : new()
        {
            var defaults = new T();
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsInitOnly && JsonHelper.Serialize(field.GetValue(source)) != JsonHelper.Serialize(field.GetValue(defaults)))
                    field.SetValue(target, field.GetValue(source));
            }
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && JsonHelper.Serialize(property.GetValue(source)) != JsonHelper.Serialize(property.GetValue(defaults)))
                    property.SetValue(target, property.GetValue(source));
            }
        }
    }
}
