using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Deep copies objects through protobuf.
    /// </summary>
    public class ObjectCopierProto
    {
        public T Clone<T>(T source)
        {
            return source.CloneByProto();
        }
    }
}
