using System.Net;
using System.Net.Sockets;
using System.Text;

namespace cyroRel.Core.API.Tests;

/// <summary>
/// A small HTTP endpoint on 127.0.0.1 (HttpListener) standing in for the absent REST server:
/// it records each request and answers with what the test's handler returns.
/// </summary>
internal sealed class LocalHttpServer : IDisposable
{
    public record Seen(string Method, string PathAndQuery, string Authorization, string Body, string Impersonation);

    private readonly HttpListener _listener = new();
    private readonly Func<Seen, (int Status, string Json)> _handler;
    private readonly Task _loop;
    public List<Seen> Requests { get; } = new();
    public string BaseUrl { get; }

    public LocalHttpServer(Func<Seen, (int Status, string Json)> handler)
    {
        _handler = handler;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        BaseUrl = $"http://127.0.0.1:{port}";
        _listener.Prefixes.Add(BaseUrl + "/");
        _listener.Start();
        _loop = Task.Run(Loop);
    }

    private async Task Loop()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch { return; }
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = await reader.ReadToEndAsync();
            var seen = new Seen(ctx.Request.HttpMethod, ctx.Request.Url!.PathAndQuery, ctx.Request.Headers["Authorization"], body, ctx.Request.Headers["X-Impersonation"]);
            lock (Requests) Requests.Add(seen);
            var (status, json) = _handler(seen);
            var bytes = Encoding.UTF8.GetBytes(json ?? "");
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    public void Dispose()
    {
        _listener.Stop();
        _listener.Close();
    }
}
