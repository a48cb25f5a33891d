using System.Net;

namespace ZenreVex.Common
{
    public enum NetworkProtocols
    {
        TCP,
        UPD
    }

    /// <summary>
    /// An IP address and port, as netstat prints it ("127.0.0.1:80"); equal to an IPEndPoint with
    /// the same address and port.
    /// </summary>
    public class IPPort
    {
        public IPAddress Address;
        public int Port;

        public IPPort(IPEndPoint endPoint)
        {
            Address = endPoint.Address;
            Port = endPoint.Port;
        }

        public static IPPort Parse(string text)
        {
            return new IPPort(IPEndPoint.Parse(text));
        }

        public override bool Equals(object obj)
        {
            switch (obj)
            {
                case IPPort other:
                    return Port == other.Port && Address.Equals(other.Address);
                case IPEndPoint endPoint:
                    return Port == endPoint.Port && Address.Equals(endPoint.Address);
                default:
                    return false;
            }
        }

        public override int GetHashCode()
        {
            return Address.GetHashCode() ^ Port;
        }

        public override string ToString()
        {
            return $"{Address}:{Port}";
        }
    }

    /// <summary>
    /// One row of netstat: a connection of this machine and the id of the process that owns it.
    /// </summary>
    public class LocalIPConnection
    {
        public IPPort LocalAddress;
        public IPPort OuterAddress;
        public int ProcessId;
        public NetworkProtocols Protocol;

        /// <summary>
        /// Whether this connection joins the two endpoints, in either direction.
        /// </summary>
        public bool Connects(IPEndPoint source, IPEndPoint destination)
        {
            return LocalAddress.Equals(source) && OuterAddress.Equals(destination) || LocalAddress.Equals(destination) && OuterAddress.Equals(source);
        }

        public override string ToString()
        {
            return $"{Protocol} {LocalAddress} {OuterAddress} {ProcessId}";
        }
    }

    /// <summary>
    /// Finds the process that owns a network connection.
    /// </summary>
    public interface INetworkConnectionProcessProvider
    {
        int GetProcessId(IPEndPoint source, IPEndPoint destination);
    }
}
