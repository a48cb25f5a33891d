using System.IO;
using ProtoBuf.Meta;

namespace Common
{
    /// <summary>
    /// Saves and loads objects as protobuf, with the default or a given type model.
    /// </summary>
    public class SaveLoadObjectProto : SaveLoadObjectBase
    {
        private readonly TypeModel _model;

        public SaveLoadObjectProto(TypeModel model = null)
        {
            _model = model ?? RuntimeTypeModel.Default;
        }

        protected override void Write<T>(Stream stream, T obj)
        {
            _model.Serialize(stream, obj);
        }

        protected override T Read<T>(Stream stream)
        {
            return _model.Deserialize<T>(stream);
        }
    }
}
