using System.Net;
using System.Net.Sockets;
using System.Text;
using Nornenia.Unify.Common;

namespace cyroRel.API.Tests;

/// <summary>Element/ItemLink members of HierarchyProvider against an in-test SOAP endpoint on 127.0.0.1 (WCF path).</summary>
public class ElementTests
{
    private const string Ns = "http://www.lormezo.com/webservices/NORNENIA-STORAGE/";

    private static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        var port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    private static UnifyConfiguration Config(int port)
    {
        var config = UnifyConfiguration.LoadFromFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config"));
        config.SetCurrentEnvironmentForTest(new EnvironmentAddress("test", "test"));
        config.NorneniaWcf = $"basic.http://127.0.0.1:{port}/NorneniaWCF.svc";
        config.UnifyWcf = $"basic.http://127.0.0.1:{port}/UnifyWcf.svc";
        return config;
    }

    /// <summary>Serves the given SOAP response bodies one request after the other; yields the SOAP actions and request texts.</summary>
    private static Task<List<(string action, string request)>> Serve(HttpListener listener, params string[] responseBodies) => Task.Run(async () =>
    {
        var seen = new List<(string, string)>();
        foreach (var body in responseBodies)
        {
            var ctx = await listener.GetContextAsync();
            seen.Add((ctx.Request.Headers["SOAPAction"], await new StreamReader(ctx.Request.InputStream).ReadToEndAsync()));
            var bytes = Encoding.UTF8.GetBytes($"<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>{body}</s:Body></s:Envelope>");
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
        return seen;
    });

    private static HttpListener Listen(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        return listener;
    }

    [Fact]
    public async Task Element_DeleteAsync_deletes_logically_then_removes_the_dependent_objects()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var serve = Serve(listener,
            $"<RepositoryLogicalDeleteItemResponse xmlns=\"{Ns}\"/>",
            $"<DeleteItemDependentObjectsResponse xmlns=\"{Ns}\"/>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var result = await provider.Element_DeleteAsync("nornenia-item://hierarchy=3@folder");
        var seen = await serve.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.True(result.Result);
        Assert.Equal($"\"{Ns}INorneniaWCF/RepositoryLogicalDeleteItem\"", seen[0].action);
        Assert.Equal($"\"{Ns}IUnifyWcf/DeleteItemDependentObjects\"", seen[1].action);
        Assert.All(seen, s => Assert.Contains("nornenia-item://hierarchy=3@folder", s.request));
    }

    [Fact]
    public async Task ItemLink_DeleteAsync_reports_false_when_the_server_deleted_no_link()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var serve = Serve(listener, $"<ItemLink_DeleteResponse xmlns=\"{Ns}\"><ItemLink_DeleteResult>0</ItemLink_DeleteResult></ItemLink_DeleteResponse>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var result = await provider.ItemLink_DeleteAsync("nornenia-item://hierarchy=1@src", "nornenia-item://hierarchy=1@tgt", ItemLinkType.Shortcut);
        var seen = await serve.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.False(result.Result);
        Assert.Equal($"\"{Ns}IUnifyWcf/ItemLink_Delete\"", seen[0].action);
        Assert.Contains(">Shortcut<", seen[0].request);
        Assert.Contains("hierarchy=1@tgt", seen[0].request);
    }

    [Fact]
    public async Task LazyHierarchyElement_without_a_format_reads_it_by_item_uri()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var serve = Serve(listener, $"<GetElementFormatByItemUriResponse xmlns=\"{Ns}\"><GetElementFormatByItemUriResult/></GetElementFormatByItemUriResponse>");

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var lazy = new LazyHierarchyElement(provider, "nornenia-item://hierarchy=1@f", default(ItemStatuses?), null, null);

        Assert.NotNull(lazy.ElementFormat);
        var seen = await serve.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Equal($"\"{Ns}IUnifyWcf/GetElementFormatByItemUri\"", seen[0].action);
        Assert.Contains("hierarchy=1@f", seen[0].request);
    }
}
