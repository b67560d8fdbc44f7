using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using static cyroRel.API.Tests.SoapEndpoint;

namespace cyroRel.API.Tests;

public class HierarchyProviderTests
{
    [Theory]
    [InlineData("basic.http://127.0.0.1/x", typeof(BasicHttpBinding), "http://127.0.0.1/x/basic")]
    [InlineData("net.tcpa://127.0.0.1/x", typeof(NetTcpBinding), "net.tcp://127.0.0.1/x/tcpa")]
    [InlineData("http://127.0.0.1/x", typeof(WSHttpBinding), "http://127.0.0.1/x/wia")]
    public void WcfProxy_maps_the_url_prefix_to_binding_and_endpoint_suffix(string url, Type binding, string endpoint)
    {
        var proxy = new NorneniaWcf(Config(url), allowFactoryCache: false);
        var (b, e) = proxy.CreateClient(url, (bb, ee) => (bb, ee), TimeSpan.FromSeconds(5));
        Assert.IsType(binding, b);
        Assert.Equal(endpoint, e.Uri.ToString());
    }

    [Fact]
    public void WcfProxy_with_a_bearer_token_uses_the_wsa_endpoint_and_rejects_unknown_schemes()
    {
        var proxy = new NorneniaWcf(Config("http://127.0.0.1/x"), allowFactoryCache: false, bearerToken: "abc");
        var (_, e) = proxy.CreateClient("http://127.0.0.1/x", (bb, ee) => (bb, ee), TimeSpan.FromSeconds(5));
        Assert.Equal("http://127.0.0.1/x/wsa", e.Uri.ToString());
        Assert.Throws<NotImplementedException>(() => proxy.CreateClient("ftp://127.0.0.1/x", (bb, ee) => (bb, ee), TimeSpan.FromSeconds(5)));
    }

    [Fact]
    public async Task A_HierarchyProvider_call_reaches_the_NorneniaWCF_endpoint_through_its_own_proxy()
    {
        var port = FreePort();
        using var listener = Listen(port);
        string soapAction = null, path = null, request = null;
        var serve = Task.Run(async () =>
        {
            var ctx = await listener.GetContextAsync();
            soapAction = ctx.Request.Headers["SOAPAction"];
            path = ctx.Request.Url.AbsolutePath;
            request = await new StreamReader(ctx.Request.InputStream).ReadToEndAsync();
            var bytes = Encoding.UTF8.GetBytes($"<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><ActionResetResponse xmlns=\"{Ns}\"/></s:Body></s:Envelope>");
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        });

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        Assert.False(provider.gRpcActive);
        var result = await provider.CustomMenuAction_ResetAsync("mainPagelet", 42);
        await serve;

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.Equal($"\"{Ns}INorneniaWCF/ActionReset\"", soapAction);
        Assert.Equal("/NorneniaWCF.svc/basic", path);
        Assert.Contains("mainPagelet", request);
        Assert.Contains(">42<", request);
    }

    [Fact]
    public async Task A_HierarchyProvider_call_to_an_unreachable_endpoint_gives_a_failed_result()
    {
        using var provider = new HierarchyProvider(Config(FreePort()), allowFactoryCache: false);
        var result = await provider.CustomMenuAction_ResetAsync("p", 1);
        Assert.True(result.IsFailure);
        Assert.NotNull(result.Exception);
    }
}
