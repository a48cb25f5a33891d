using System;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Helpers
{
    public static class ProtoHelperPM
    {
        /// <summary>
        /// Null when the bytes are not a well-formed T message.
        /// </summary>
        public static T TryDeserialize<T>(byte[] bytes) where T : class
        {
            try
            {
                return Serializer.Deserialize<T>(new ReadOnlyMemory<byte>(bytes));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
