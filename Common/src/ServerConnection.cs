/*
 * Holds PostgreSQL server settings; ToString renders them as connection-string pairs that
 * ConnectionExtensions.Open extends with a database name.
 */
using System;

namespace Common
{
    [Serializable]
    [ProtoBuf.ProtoContract]
    public class ServerConnection : IEquatable<ServerConnection>
    {
        [ProtoBuf.ProtoMember(1)]
        public string Host;

        [ProtoBuf.ProtoMember(2)]
        public string User;

        [ProtoBuf.ProtoMember(3)]
        public int Port;

        [ProtoBuf.ProtoMember(4)]
        public string Password;

        /// <summary>
        /// Timeout, CommandTimeout and PoolSize carry no ProtoMember attribute, so protobuf
        /// serialization skips them.
        /// </summary>
        public string Timeout;
        public string CommandTimeout;
        public int PoolSize;

        public bool Equals(ServerConnection other)
        {
            // Only the four protobuf fields are compared; other must not be null, since it is
            // dereferenced directly.
            return
                other.Host == Host &&
                other.User == User &&
                other.Port == Port &&
                other.Password == Password;
        }

        public override string ToString()
        {
            // Every pair ends with a semicolon so Open can append "Database=..." directly.
            return $"\r\n" +
                   $"                User ID={User};\r\n" +
                   $"                Password={Password};\r\n" +
                   $"                Host={Host};\r\n" +
                   $"                Port={Port};\r\n" +
                   $"                Timeout={Timeout};\r\n" +
                   $"                CommandTimeout={CommandTimeout};\r\n" +
                   $"                MaxPoolSize={PoolSize};";
        }
    }
}
