using System;
using Common;
using ProtoBuf;
using ZenreVex.Config;

namespace ZenreVex.Database
{
    /// <summary>
    /// Where the hands database lives: the bundled server with its data folder, or a custom
    /// server.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigDbServer : SingleFileObject<ConfigDbServer>, IConnectionProvider
    {
        private static ConfigDbServer _instance;

        [ProtoMember(1)]
        public ServerConnection BundledServerConnection = new ServerConnection { Host = "127.0.0.1", User = "postgres", Port = 5432, Password = "" };
        [ProtoMember(2)]
        public string BundledServerDatabaseName = "CalsaLia3";
        [ProtoMember(3)]
        public ServerConnection CustomServerConnection;
        [ProtoMember(4)]
        public string CustomServerDatabaseName;
        [ProtoMember(5)]
        public string CustomDataDirectory;
        [ProtoMember(6)]
        public bool IsUsingCustomServer;

        /// <summary>
        /// The bundled server's cluster folder: the custom one when set, else h2ndb beside the
        /// program.
        /// </summary>
        public string DataDirectory => CustomDataDirectory ?? Directories.Root + "\\h2ndb";

        public ServerConnection ServerConnection => IsUsingCustomServer ? CustomServerConnection : BundledServerConnection;

        public string DatabaseName => IsUsingCustomServer ? CustomServerDatabaseName : BundledServerDatabaseName;

        public ConfigDbServer SetCustomServer(ServerConnection connection, string databaseName)
        {
            IsUsingCustomServer = true;
            CustomServerConnection = connection;
            CustomServerDatabaseName = databaseName;
            return this;
        }

        public static ConfigDbServer I => _instance ?? (_instance = new ConfigDbServer().Load());
    }
}
