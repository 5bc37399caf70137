// Stand-in for Titanium.Web.Proxy: the endpoint and upstream proxy types the service names.
using System.Net;
using System.Net.Sockets;
using Titanium.Web.Proxy.EventArguments;

namespace Titanium.Web.Proxy.Models
{
    public abstract class ProxyEndPoint
    {
        protected ProxyEndPoint(IPAddress ipAddress, int port)
        {
            IpAddress = ipAddress;
            Port = port;
        }

        public IPAddress IpAddress { get; }

        /// <summary>The port asked for; after Start, the port listened on (0 picks a free one).</summary>
        public int Port { get; internal set; }

        internal TcpListener? Listener { get; set; }
    }

    /// <summary>An endpoint that clients know as their proxy. Only the compiler needs it here.</summary>
    public class ExplicitProxyEndPoint : ProxyEndPoint
    {
        public ExplicitProxyEndPoint(IPAddress ipAddress, int port, bool decryptSsl = true) : base(ipAddress, port)
        {
        }

        public event AsyncEventHandler<TunnelConnectSessionEventArgs>? BeforeTunnelConnectRequest;

        public event AsyncEventHandler<TunnelConnectSessionEventArgs>? BeforeTunnelConnectResponse;
    }

    /// <summary>An endpoint that receives the clients' plain HTTP requests redirected to it.</summary>
    public class TransparentProxyEndPoint : ProxyEndPoint
    {
        public TransparentProxyEndPoint(IPAddress ipAddress, int port, bool decryptSsl = true) : base(ipAddress, port)
        {
        }

        public string GenericCertificateName { get; set; } = "localhost";

        public event AsyncEventHandler<BeforeSslAuthenticateEventArgs>? BeforeSslAuthenticate;
    }

    public interface IExternalProxy
    {
        string? HostName { get; set; }
        int Port { get; set; }
        string? UserName { get; set; }
        string? Password { get; set; }
        bool UseDefaultCredentials { get; set; }
        bool BypassLocalhost { get; set; }
    }

    public class ExternalProxy : IExternalProxy
    {
        public string? HostName { get; set; }
        public int Port { get; set; }
        public string? UserName { get; set; }
        public string? Password { get; set; }
        public bool UseDefaultCredentials { get; set; }
        public bool BypassLocalhost { get; set; }
    }

    [Flags]
    public enum ProxyProtocolType
    {
        None = 0,
        Http = 1,
        Https = 2,
        AllHttp = Http | Https
    }
}
