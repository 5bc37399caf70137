// Stand-in for Titanium.Web.Proxy: the HTTP messages of a proxy session.
using System.Collections;
using System.Net;
using System.Text;

namespace Titanium.Web.Proxy.Models
{
    public class HttpHeader
    {
        public HttpHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }

        public override string ToString() => Name + ": " + Value;
    }
}

namespace Titanium.Web.Proxy.Http
{
    using Titanium.Web.Proxy.Models;

    /// <summary>Headers in their order; names compare without case.</summary>
    public class HeaderCollection : IEnumerable<HttpHeader>
    {
        private readonly List<HttpHeader> headers = new List<HttpHeader>();

        public HttpHeader? GetFirstHeader(string name) =>
            headers.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));

        public void AddHeader(string name, string value) => headers.Add(new HttpHeader(name, value));

        public void SetOrAddHeaderValue(string name, string value)
        {
            RemoveHeader(name);
            AddHeader(name, value);
        }

        public bool RemoveHeader(string name) =>
            headers.RemoveAll(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase)) > 0;

        public IEnumerator<HttpHeader> GetEnumerator() => headers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class RequestResponseBase
    {
        public Version HttpVersion { get; set; } = System.Net.HttpVersion.Version11;

        public HeaderCollection Headers { get; } = new HeaderCollection();

        public byte[]? Body { get; set; }
    }

    public class Request : RequestResponseBase
    {
        public string Method { get; set; } = "GET";

        public Uri RequestUri { get; set; } = null!;

        public string Url => RequestUri?.AbsoluteUri ?? string.Empty;
    }

    public class Response : RequestResponseBase
    {
        public Response()
        {
        }

        public Response(byte[] body)
        {
            Body = body;
        }

        public int StatusCode { get; set; }

        public string StatusDescription { get; set; } = string.Empty;

        /// <summary>The status line, headers and body as they go to the client.</summary>
        internal byte[] ToBytes()
        {
            var head = new StringBuilder();
            head.Append("HTTP/").Append(HttpVersion.ToString(2)).Append(' ').Append(StatusCode).Append(' ').Append(StatusDescription).Append("\r\n");
            // These two calls overwrite any Content-Length and Connection a handler set, so every
            // response from this stub closes the connection, where the library can keep it alive.
            Headers.SetOrAddHeaderValue("Content-Length", (Body?.Length ?? 0).ToString());
            Headers.SetOrAddHeaderValue("Connection", "close");
            foreach (var header in Headers)
                head.Append(header).Append("\r\n");
            head.Append("\r\n");
            return Encoding.ASCII.GetBytes(head.ToString()).Concat(Body ?? Array.Empty<byte>()).ToArray();
        }
    }

    public enum TunnelType
    {
        Unknown,
        Https,
        Websocket,
        Http2
    }

    public class ConnectRequest : Request
    {
        public TunnelType TunnelType { get; internal set; }
    }

    /// <summary>The request of a session, the response it gets and the origin it goes to.</summary>
    public class HttpWebClient
    {
        internal HttpWebClient(Request request)
        {
            Request = request;
        }

        public Request Request { get; }

        public Response? Response { get; internal set; }

        public ConnectRequest? ConnectRequest { get; internal set; }

        /// <summary>The local address the connection to the origin goes out from.</summary>
        public IPEndPoint? UpStreamEndPoint { get; set; }
    }

    public enum WebsocketOpCode : byte
    {
        Continuation = 0,
        Text = 1,
        Binary = 2,
        ConnectionClose = 8,
        Ping = 9,
        Pong = 10
    }

    public class WebSocketFrame
    {
        public WebsocketOpCode OpCode { get; internal set; }

        public ReadOnlyMemory<byte> Data { get; internal set; }

        public string GetText() => Encoding.UTF8.GetString(Data.Span);
    }

    /// <summary>
    /// This proxy opens no websocket tunnels, so no session ever has frames to decode.
    /// </summary>
    public class WebSocketDecoder
    {
        public IEnumerable<WebSocketFrame> Decode(byte[] buffer, int offset, int count) => Enumerable.Empty<WebSocketFrame>();
    }
}

namespace Titanium.Web.Proxy.Http.Responses
{
    using Titanium.Web.Proxy.Http;

    public class OkResponse : Response
    {
        public OkResponse() : this(Array.Empty<byte>())
        {
        }

        public OkResponse(byte[] body) : base(body)
        {
            StatusCode = 200;
            StatusDescription = "OK";
        }
    }

    public class RedirectResponse : Response
    {
        public RedirectResponse()
        {
            StatusCode = 302;
            StatusDescription = "Found";
        }
    }
}
