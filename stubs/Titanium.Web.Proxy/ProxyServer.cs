// Stand-in for Titanium.Web.Proxy: a plain HTTP/1.1 proxy that raises the library's events.
// It serves one request per client connection and answers each with Connection: close.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using Titanium.Web.Proxy.EventArguments;
using Titanium.Web.Proxy.Exceptions;
using Titanium.Web.Proxy.Http;
using Titanium.Web.Proxy.Models;
using Titanium.Web.Proxy.Network;

namespace Titanium.Web.Proxy
{
    public class ProxyServer : IDisposable
    {
        private const int MaxHeadLength = 64 * 1024;
        private readonly List<ProxyEndPoint> proxyEndPoints = new List<ProxyEndPoint>();
        private CancellationTokenSource? stopping;
        private int serverConnectionCount;

        public ProxyServer(bool userTrustRootCertificate = true, bool machineTrustRootCertificate = false, bool trustRootCertificateAsAdmin = false)
        {
            CertificateManager = new CertificateManager(null, null, userTrustRootCertificate, machineTrustRootCertificate,
                trustRootCertificateAsAdmin, e => ExceptionFunc?.Invoke(e));
        }

        public ExceptionHandler? ExceptionFunc { get; set; }

        public CertificateManager CertificateManager { get; }

        /// <summary>
        /// TcpTimeWaitSeconds, EnableConnectionPool, ForwardToUpstreamGateway and
        /// SupportedSslProtocols are kept but never read in this stub: each request gets a new
        /// origin connection, no upstream gateway is used and no TLS is spoken, where the library
        /// pools connections, can forward to the system's gateway and negotiates TLS with these
        /// protocols.
        /// </summary>
        public int TcpTimeWaitSeconds { get; set; } = 30;

        public int ConnectionTimeOutSeconds { get; set; } = 60;

        public bool ReuseSocket { get; set; } = true;

        public bool EnableConnectionPool { get; set; } = true;

        public bool ForwardToUpstreamGateway { get; set; }

        public SslProtocols SupportedSslProtocols { get; set; } = SslProtocols.Tls12 | SslProtocols.Tls13;

        public IReadOnlyList<ProxyEndPoint> ProxyEndPoints => proxyEndPoints;

        /// <summary>Connections to origin servers that are open now.</summary>
        public int ServerConnectionCount => serverConnectionCount;

        public event AsyncEventHandler<SessionEventArgs>? BeforeRequest;

        public event AsyncEventHandler<SessionEventArgs>? BeforeResponse;

        public event AsyncEventHandler<SessionEventArgs>? AfterResponse;

        /// <summary>
        /// Neither certificate callback is ever raised here, since this stub opens no TLS
        /// connection on either side.
        /// </summary>
        public event AsyncEventHandler<CertificateValidationEventArgs>? ServerCertificateValidationCallback;

        public event AsyncEventHandler<CertificateSelectionEventArgs>? ClientCertificateSelectionCallback;

        public void AddEndPoint(ProxyEndPoint endPoint) => proxyEndPoints.Add(endPoint);

        /// <summary>Setting the system proxy is Windows' business; this stand-in leaves it alone.</summary>
        public void SetAsSystemProxy(ExplicitProxyEndPoint endPoint, ProxyProtocolType protocolType)
        {
        }

        public void Start()
        {
            if (stopping != null)
                return;
            stopping = new CancellationTokenSource();
            foreach (var endPoint in proxyEndPoints)
            {
                var listener = new TcpListener(endPoint.IpAddress, endPoint.Port);
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, ReuseSocket);
                listener.Start();
                endPoint.Listener = listener;
                endPoint.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                _ = AcceptLoop(endPoint, listener, stopping.Token);
            }
        }

        public void Stop()
        {
            if (stopping == null)
                return;
            stopping.Cancel();
            foreach (var endPoint in proxyEndPoints)
            {
                endPoint.Listener?.Stop();
                endPoint.Listener = null;
            }
            stopping = null;
        }

        public void Dispose() => Stop();

        private async Task AcceptLoop(ProxyEndPoint endPoint, TcpListener listener, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(token);
                }
                catch (Exception) when (token.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception ex)
                {
                    ExceptionFunc?.Invoke(ex);
                    continue;
                }
                _ = HandleClient(endPoint, client);
            }
        }

        private async Task HandleClient(ProxyEndPoint endPoint, TcpClient client)
        {
            SessionEventArgs? session = null;
            using (client)
            {
                try
                {
                    var clientStream = client.GetStream();
                    clientStream.ReadTimeout = ConnectionTimeOutSeconds * 1000;
                    var (head, body) = await ReadRequest(clientStream);
                    if (head == null)
                        return;
                    var request = ParseRequest(head, body);
                    if (request == null)
                    {
                        await clientStream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                        return;
                    }

                    session = new SessionEventArgs((IPEndPoint)client.Client.LocalEndPoint!, request);
                    await Raise(BeforeRequest, session);
                    if (session.HandlerResponse != null || session.ServerConnectionTerminated)
                    {
                        // The handler answered: the origin is not asked.
                        if (session.HandlerResponse != null)
                            await clientStream.WriteAsync(session.HandlerResponse.ToBytes());
                        return;
                    }

                    byte[] originReply = await SendToOrigin(session);
                    await Raise(BeforeResponse, session);
                    // Handlers that change HttpClient.Response in BeforeResponse change nothing
                    // the client gets: unless they call Respond, the origin's reply bytes go out
                    // unchanged, where the library sends the response as the handlers left it.
                    await clientStream.WriteAsync(session.HandlerResponse != null ? session.HandlerResponse.ToBytes() : originReply);
                    await Raise(AfterResponse, session);
                }
                catch (Exception ex)
                {
                    ExceptionFunc?.Invoke(new ProxyHttpException("Error occured whilst handling session request: " + ex.Message, ex, session));
                }
            }
        }

        private async Task Raise(AsyncEventHandler<SessionEventArgs>? handlers, SessionEventArgs session)
        {
            if (handlers == null)
                return;
            foreach (AsyncEventHandler<SessionEventArgs> handler in handlers.GetInvocationList())
                await handler(this, session);
        }

        /// <summary>
        /// Sends the request in origin form with Connection: close, reads the whole reply, puts its
        /// status and headers into HttpClient.Response and returns the reply's bytes unchanged.
        /// </summary>
        private async Task<byte[]> SendToOrigin(SessionEventArgs session)
        {
            Request request = session.HttpClient.Request;
            Uri uri = request.RequestUri;
            using var server = new TcpClient(session.HttpClient.UpStreamEndPoint?.AddressFamily ?? AddressFamily.InterNetworkV6);
            if (server.Client.AddressFamily == AddressFamily.InterNetworkV6)
                server.Client.DualMode = true;
            if (session.HttpClient.UpStreamEndPoint != null)
                server.Client.Bind(session.HttpClient.UpStreamEndPoint);
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(ConnectionTimeOutSeconds));
            await server.ConnectAsync(uri.DnsSafeHost, uri.Port, timeout.Token);
            Interlocked.Increment(ref serverConnectionCount);
            try
            {
                var head = new StringBuilder();
                head.Append(request.Method).Append(' ').Append(uri.PathAndQuery).Append(" HTTP/").Append(request.HttpVersion.ToString(2)).Append("\r\n");
                foreach (var header in request.Headers)
                {
                    if (!header.Name.Equals("Connection", StringComparison.OrdinalIgnoreCase)
                        && !header.Name.Equals("Proxy-Connection", StringComparison.OrdinalIgnoreCase)
                        && !header.Name.Equals("Keep-Alive", StringComparison.OrdinalIgnoreCase))
                        head.Append(header).Append("\r\n");
                }
                head.Append("Connection: close\r\n\r\n");
                var serverStream = server.GetStream();
                await serverStream.WriteAsync(Encoding.ASCII.GetBytes(head.ToString()), timeout.Token);
                if (request.Body != null)
                    await serverStream.WriteAsync(request.Body, timeout.Token);

                var reply = new MemoryStream();
                // Reading to the end of the stream relies on the Connection: close sent above, so
                // each request costs one new origin connection.
                await serverStream.CopyToAsync(reply, timeout.Token);
                byte[] replyBytes = reply.ToArray();
                session.HttpClient.Response = ParseResponse(replyBytes);
                return replyBytes;
            }
            finally
            {
                Interlocked.Decrement(ref serverConnectionCount);
            }
        }

        /// <summary>
        /// Reads a request head up to the empty line, then the body that Content-Length gives.
        /// A null head means the client sent nothing.
        /// </summary>
        private static async Task<(string? head, byte[] body)> ReadRequest(Stream stream)
        {
            var buffer = new List<byte>();
            var one = new byte[1];
            while (true)
            {
                int read = await stream.ReadAsync(one);
                if (read == 0)
                    return (null, Array.Empty<byte>());
                buffer.Add(one[0]);
                int n = buffer.Count;
                if (n >= 4 && buffer[n - 4] == '\r' && buffer[n - 3] == '\n' && buffer[n - 2] == '\r' && buffer[n - 1] == '\n')
                    break;
                if (n > MaxHeadLength)
                    throw new InvalidDataException("The message head is too long.");
            }
            string head = Encoding.ASCII.GetString(buffer.ToArray());
            var lengthHeader = head.Split("\r\n").FirstOrDefault(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
            // Only Content-Length sizes the body here; a chunked request body is not decoded,
            // unlike in the library, and stays unread.
            int length = lengthHeader == null ? 0 : int.Parse(lengthHeader.Substring("Content-Length:".Length).Trim());
            var body = new byte[length];
            await stream.ReadExactlyAsync(body);
            return (head, body);
        }

        /// <summary>
        /// A request line in absolute form, or in origin form with the Host header (transparent
        /// mode); null when neither gives a URL.
        /// </summary>
        private static Request? ParseRequest(string head, byte[] body)
        {
            string[] lines = head.Split("\r\n");
            string[] requestLine = lines[0].Split(' ');
            if (requestLine.Length != 3 || !requestLine[2].StartsWith("HTTP/"))
                return null;
            var request = new Request { Method = requestLine[0], HttpVersion = Version.Parse(requestLine[2].Substring(5)), Body = body.Length > 0 ? body : null };
            ReadHeaders(lines, request.Headers);
            string target = requestLine[1];
            // Only plain http URLs are served: an https absolute target or a CONNECT request gets
            // null and so a 400 reply, where the library opens a tunnel for CONNECT.
            if (!target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                string? host = request.Headers.GetFirstHeader("Host")?.Value;
                if (string.IsNullOrEmpty(host) || !target.StartsWith('/'))
                    return null;
                target = "http://" + host + target;
            }
            if (!Uri.TryCreate(target, UriKind.Absolute, out Uri? uri))
                return null;
            request.RequestUri = uri;
            return request;
        }

        private static Response ParseResponse(byte[] reply)
        {
            int end = reply.AsSpan().IndexOf("\r\n\r\n"u8);
            string[] lines = Encoding.ASCII.GetString(reply, 0, end < 0 ? reply.Length : end).Split("\r\n");
            string[] statusLine = lines[0].Split(' ', 3);
            if (statusLine.Length < 2 || !statusLine[0].StartsWith("HTTP/"))
                throw new InvalidDataException("The origin server sent no HTTP response.");
            var response = new Response
            {
                HttpVersion = Version.Parse(statusLine[0].Substring(5)),
                StatusCode = int.Parse(statusLine[1]),
                StatusDescription = statusLine.Length > 2 ? statusLine[2] : string.Empty
            };
            ReadHeaders(lines, response.Headers);
            return response;
        }

        private static void ReadHeaders(string[] lines, HeaderCollection headers)
        {
            foreach (string line in lines.Skip(1))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    headers.AddHeader(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }
        }
    }
}
