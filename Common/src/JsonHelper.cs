using System.Text.Json;
using System.Text.Json.Serialization;

namespace Common
{
    /// <summary>
    /// Writes objects as indented JSON, public fields and infinite or NaN numbers included, for logs and files.
    /// </summary>
    public static class JsonHelper
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            ReferenceHandler = ReferenceHandler.IgnoreCycles
        };

        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, obj?.GetType() ?? typeof(object), Options);
        }

        public static string ToJson(object obj)
        {
            return Serialize(obj);
        }
    }
}
