using System.Net;
using System.Text;

namespace SelvaLio.Tests;

/// <summary>
/// A web server on 127.0.0.1 and 127.0.0.2 that the proxy's requests go to: every page says
/// "origin page", /report answers as a download of report.zip. It counts the requests it gets.
/// </summary>
public sealed class Origin : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    public readonly int Port = BackEnd.Tests.Ports.Free();
    public int Hits;

    public Origin()
    {
        listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        listener.Prefixes.Add($"http://127.0.0.2:{Port}/");
        listener.Start();
        _ = Serve();
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
            Interlocked.Increment(ref Hits);
            if (context.Request.Url.AbsolutePath == "/report")
                context.Response.AddHeader("Content-Disposition", "attachment; filename=\"report.zip\"");
            byte[] body = Encoding.UTF8.GetBytes("origin page");
            context.Response.ContentType = "text/plain";
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }

    /// <summary>
    /// A request sent to the proxy's port as a transparently redirected client sends it.
    /// </summary>
    public static HttpResponseMessage ThroughProxy(string host, string pathAndQuery)
    {
        using var client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = false, UseProxy = false });
        var request = new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1:8888" + pathAndQuery);
        request.Headers.Host = host;
        return client.Send(request);
    }

    public HttpResponseMessage Get(string ip, string pathAndQuery) => ThroughProxy($"{ip}:{Port}", pathAndQuery);

    public void Dispose() => listener.Close();
}
