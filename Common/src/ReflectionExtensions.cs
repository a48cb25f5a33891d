using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Common
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// The type's public instance fields marked with the attribute.
        /// </summary>
        public static IEnumerable<FieldInfo> GetFieldsWithAttribute<T>(this Type type) where T : Attribute
        {
            // Only public instance fields are matched; properties and static fields are never
            // returned.
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(x => x.HasCustomAttribute<T>());
        }

        public static bool HasCustomAttribute<T>(this MemberInfo member) where T : Attribute
        {
            return member.IsDefined(typeof(T), true);
        }
    }
}
