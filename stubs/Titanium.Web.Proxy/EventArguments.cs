// Stand-in for Titanium.Web.Proxy: the arguments its events hand to the service's handlers.
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Titanium.Web.Proxy.Http;
using Titanium.Web.Proxy.Http.Responses;
using Titanium.Web.Proxy.Models;
using Titanium.Web.Proxy.StreamExtended.Network;

namespace Titanium.Web.Proxy.StreamExtended.Network
{
    public class DataEventArgs : EventArgs
    {
        public DataEventArgs(byte[] buffer, int offset, int count)
        {
            Buffer = buffer;
            Offset = offset;
            Count = count;
        }

        public byte[] Buffer { get; }

        public int Offset { get; }

        public int Count { get; }
    }
}

namespace Titanium.Web.Proxy.EventArguments
{
    public delegate Task AsyncEventHandler<in TEventArgs>(object sender, TEventArgs e);

    public abstract class ProxyEventArgsBase : EventArgs
    {
        /// <summary>Whatever the handlers keep with the client connection.</summary>
        public object? ClientUserData { get; set; }
    }

    public abstract class SessionEventArgsBase : ProxyEventArgsBase
    {
        internal SessionEventArgsBase(IPEndPoint clientLocalEndPoint, Request request)
        {
            ClientLocalEndPoint = clientLocalEndPoint;
            HttpClient = new HttpWebClient(request);
        }

        public IPEndPoint ClientLocalEndPoint { get; }

        public HttpWebClient HttpClient { get; }

        /// <summary>Set by TerminateServerConnection: the origin is not (or no longer) asked.</summary>
        internal bool ServerConnectionTerminated { get; private set; }

        public void TerminateServerConnection() => ServerConnectionTerminated = true;
    }

    public class SessionEventArgs : SessionEventArgsBase
    {
        internal SessionEventArgs(IPEndPoint clientLocalEndPoint, Request request)
            : base(clientLocalEndPoint, request)
        {
        }

        /// <summary>The response a handler set; it goes to the client instead of the origin's.</summary>
        internal Response? HandlerResponse { get; private set; }

        public WebSocketDecoder WebSocketDecoder { get; } = new WebSocketDecoder();

        /// <summary>
        /// DataSent and DataReceived are never raised in this stub, unlike the library, which
        /// raises them with the bytes passed over the session's connections, so WebSocketDecoder
        /// never gets data here either.
        /// </summary>
        public event EventHandler<DataEventArgs>? DataSent;

        public event EventHandler<DataEventArgs>? DataReceived;

        public void Respond(Response response) => HandlerResponse = response;

        public void Ok(string html)
        {
            var response = new OkResponse(Encoding.UTF8.GetBytes(html)) { HttpVersion = HttpClient.Request.HttpVersion };
            response.Headers.AddHeader("Content-Type", "text/html; charset=utf-8");
            Respond(response);
        }

        public void Redirect(string url)
        {
            var response = new RedirectResponse { HttpVersion = HttpClient.Request.HttpVersion };
            response.Headers.AddHeader("Location", url);
            Respond(response);
        }
    }

    public class TunnelConnectSessionEventArgs : SessionEventArgsBase
    {
        internal TunnelConnectSessionEventArgs(IPEndPoint clientLocalEndPoint, ConnectRequest request)
            : base(clientLocalEndPoint, request)
        {
        }

        /// <summary>
        /// No CONNECT request reaches this stub's handlers, so this flag is never read, whereas in
        /// the library it decides whether a tunnel is decrypted.
        /// </summary>
        public bool DecryptSsl { get; set; } = true;
    }

    public class BeforeSslAuthenticateEventArgs : ProxyEventArgsBase
    {
        public string SniHostName { get; internal set; } = string.Empty;

        public bool DecryptSsl { get; set; } = true;
    }

    public class CertificateValidationEventArgs : ProxyEventArgsBase
    {
        public X509Certificate? Certificate { get; internal set; }

        public X509Chain? Chain { get; internal set; }

        public SslPolicyErrors SslPolicyErrors { get; internal set; }

        public bool IsValid { get; set; }
    }

    public class CertificateSelectionEventArgs : ProxyEventArgsBase
    {
    }

    public class MultipartRequestPartSentEventArgs : ProxyEventArgsBase
    {
        public HeaderCollection Headers { get; } = new HeaderCollection();
    }
}
