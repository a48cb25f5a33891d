using System.IO;
using System.Text.Json;

namespace Common
{
    /// <summary>
    /// Saves and loads objects as JSON, fields included.
    /// </summary>
    public class SaveLoadObjectJson : SaveLoadObjectBase
    {
        protected override void Write<T>(Stream stream, T obj)
        {
            JsonSerializer.Serialize(stream, obj, JsonHelper.Options);
        }

        protected override T Read<T>(Stream stream)
        {
            return JsonSerializer.Deserialize<T>(stream, JsonHelper.Options);
        }
    }
}
