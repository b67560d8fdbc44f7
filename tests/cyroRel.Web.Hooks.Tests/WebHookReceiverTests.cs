/*
 * Tests the webhook signature filter and payload binder outside a running server. Post builds an
 * MVC ActionContext around a DefaultHttpContext that holds the body and signature header.
 * RunFilter calls WebHookVerifySignatureFilter as the MVC pipeline would, and the binder test
 * reads a typed payload from the same kind of request. The secret is random for each run, so every
 * signature is computed here.
 */
using System.Security.Cryptography;
using System.Text;
using cyroRel.Web.Hooks.Client;
using cyroRel.Web.Hooks.Common.Abstractions;
using cyroRel.Web.Hooks.Common.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace cyroRel.Web.Hooks.Tests;

public class WebHookReceiverTests
{
    /// <summary>
    /// jsonData is itself a JSON string, escaped twice: once for the outer JSON and once for C#.
    /// </summary>
    private const string Body = "{\"id\":\"e1\",\"event\":\"IPWF.Change\",\"attempt\":1,\"jsonData\":\"{\\\"WorkflowId\\\":\\\"w1\\\"}\"}";
    private static readonly string Secret = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

    /// <summary>
    /// The expected signature is "sha256=" plus the lower-case hex HMAC-SHA256 of the UTF-8 body.
    /// The key is the UTF-8 bytes of the hex secret string itself, not the decoded bytes.
    /// </summary>
    private static string Sign(string body, string secret) =>
        "sha256=" + Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(secret), Encoding.UTF8.GetBytes(body))).ToLowerInvariant();

    private static ActionContext Post(string body, string signature, bool https = true)
    {
        var services = new ServiceCollection();
        services.AddLogging();
        // AddControllers provides the MVC services the binder test takes from RequestServices:
        // model metadata, MvcOptions and the request stream reader factory.
        services.AddControllers();
        var http = new DefaultHttpContext { RequestServices = services.BuildServiceProvider() };
        http.Request.Method = "POST";
        // The scheme is settable so the plain-HTTP test can show that non-https requests are
        // refused.
        http.Request.Scheme = https ? "https" : "http";
        http.Request.ContentType = "application/json";
        http.Request.Headers[VerifySignature.SignatureHeaderName] = signature;
        http.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(body));
        return new ActionContext(http, new RouteData(), new ActionDescriptor());
    }

    // Runs the [WebHookVerifySignatureFilter(secret)] attribute as MVC would; true if the action ran.
    private static async Task<bool> RunFilter(ActionContext ctx)
    {
        var executing = new ResourceExecutingContext(ctx, new List<IFilterMetadata>(), new List<IValueProviderFactory>());
        var ran = false;
        // The next delegate only records that the action ran. A refusal is an exception, which
        // propagates out of RunFilter.
        await new WebHookVerifySignatureFilter(Secret).OnResourceExecutionAsync(executing, () =>
        {
            ran = true;
            return Task.FromResult(new ResourceExecutedContext(ctx, new List<IFilterMetadata>()));
        });
        return ran;
    }

    [Fact]
    public async Task Filter_RightHmac_PassesAndLeavesBodyReadable()
    {
        var ctx = Post(Body, Sign(Body, Secret));

        Assert.True(await RunFilter(ctx));
        // After verification, reading the body from its current position must still yield the
        // whole text.
        Assert.Equal(Body, await new StreamReader(ctx.HttpContext.Request.Body).ReadToEndAsync());
    }

    [Fact]
    public async Task Filter_WrongHmac_IsRefused()
    {
        await Assert.ThrowsAsync<ArgumentException>(() => RunFilter(Post(Body, Sign(Body, Convert.ToHexString(RandomNumberGenerator.GetBytes(16))))));
        // The second case signs the original body but sends it with w2 in place of w1, so the HMAC
        // no longer matches.
        await Assert.ThrowsAsync<ArgumentException>(() => RunFilter(Post(Body.Replace("w1", "w2"), Sign(Body, Secret))));
    }

    [Fact]
    public async Task Filter_PlainHttp_IsRefused()
    {
        await Assert.ThrowsAsync<ArgumentException>(() => RunFilter(Post(Body, Sign(Body, Secret), https: false)));
    }

    [Fact]
    public void IsValid_String_ChecksHmacOfBody()
    {
        // An upper-cased signature is still accepted, and one trailing space in the body changes
        // the HMAC. A sha1 prefix throws NotImplementedException.
        Assert.True(VerifySignature.IsValid(Sign(Body, Secret).ToUpperInvariant(), Secret, Body));
        Assert.False(VerifySignature.IsValid(Sign(Body, Secret), Secret, Body + " "));
        Assert.Throws<NotImplementedException>(() => VerifySignature.IsValid("sha1=00", Secret, Body));
    }

    public class ChangeData : IWebHookPayloadData
    {
        public string WorkflowId { get; set; }
    }

    [Fact]
    public async Task Binder_FillsTypedDataFromJsonData()
    {
        var ctx = Post(Body, Sign(Body, Secret));
        var sp = ctx.HttpContext.RequestServices;
        var metadata = sp.GetRequiredService<IModelMetadataProvider>();
        var binder = new WebHookPayloadDataBinder(sp.GetRequiredService<ILoggerFactory>(), metadata,
            sp.GetRequiredService<IOptions<MvcOptions>>(), sp.GetRequiredService<IHttpRequestStreamReaderFactory>());
        var binding = DefaultModelBindingContext.CreateBindingContext(ctx, new CompositeValueProvider(),
            metadata.GetMetadataForType(typeof(WebHookPayload<ChangeData>)), null, "payload");

        // The binder keeps envelope fields such as Event and deserializes the jsonData string into
        // ChangeData as Data.
        await binder.BindModelAsync(binding);

        var payload = Assert.IsType<WebHookPayload<ChangeData>>(binding.Result.Model);
        Assert.Equal("IPWF.Change", payload.Event);
        Assert.Equal("w1", payload.Data.WorkflowId);
    }
}
