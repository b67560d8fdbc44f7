using System.Net;
using System.Reflection;
using System.Security.Claims;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Services;
using cyroRel.Web.Server.Services;
using cyroRel.Web.Server.Tus;
using cyroRel.Web.Server.Tus.Abstractions;
using cyroRel.Web.Server.Tus.Extensions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using tusdotnet;
using tusdotnet.Models.Configuration;
using tusdotnet.Stores;

namespace cyroRel.Web.Server.Tests;

/// <summary>
/// The licence verify and the upload path as the server registers them (Startup: AddLicenseVerify
/// with the General section, LicensingService, AddTusServices, UseTus with UseTusConfiguration).
/// </summary>
public sealed class LicenceAndUploadTests : IAsyncLifetime
{
    private readonly string tempDir = Path.Combine(Path.GetTempPath(), "cyroRel.Web.Server.Tests-" + Guid.NewGuid().ToString("N"));
    private WebApplication app = null!;
    private HttpClient client = null!;

    /// <summary>Documents are not reached on the refused paths; any call would fail the test.</summary>
    private sealed class NoDocuments : ITusDocumentHandler
    {
        public Task<bool> Create(string fileName, CreateNewDocRequestDTO dto, Stream stream, CancellationToken cancellationToken = default) => throw new InvalidOperationException("no document expected");
        public Task<bool> Update(string fileName, string itemUri, Stream stream, CancellationToken cancellationToken = default) => throw new InvalidOperationException("no document expected");
    }

    public async Task InitializeAsync()
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?> { ["General:LicenseFile"] = Path.Combine(tempDir, "none.license") });
        builder.Services.AddLicenseVerify(builder.Configuration.GetSection("General"));
        builder.Services.AddSingleton<ILicensingService, LicensingService>();
        builder.Services.AddTusServices(new TusOptions { TusTempDir = Path.Combine(tempDir, "tus"), UseAmsi = false });
        builder.Services.AddScoped<ITusDocumentHandler, NoDocuments>();
        builder.Services.AddSingleton<IDirectory, DirectoryWrapper>();
        app = builder.Build();
        app.UseLicenseVerify();
        app.UseTus(httpContext => httpContext.UseTusConfiguration());
        await app.StartAsync();
        var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        client = new HttpClient { BaseAddress = new Uri(address) };
    }

    public async Task DisposeAsync()
    {
        client.Dispose();
        await app.StopAsync();
        await app.DisposeAsync();
        try { Directory.Delete(tempDir, true); } catch (IOException) { }
    }

    [Fact]
    public async Task Licence_verify_refuses_without_a_licence()
    {
        var licensing = app.Services.GetRequiredService<ILicensingService>();

        Assert.False(await licensing.IsValid());
        Assert.False(await licensing.AllowEdit());
        Assert.Equal(Guid.Empty, await licensing.GetLicenseId());
    }

    [Fact]
    public void A_licence_file_that_cannot_be_verified_is_refused()
    {
        Directory.CreateDirectory(tempDir);
        var file = Path.Combine(tempDir, "some.license");
        File.WriteAllText(file, "{\"LicenseId\":\"" + Guid.NewGuid() + "\",\"Signature\":\"AAAA\"}");

        var verify = new LicenseVerifyService(file);

        Assert.False(verify.IsValid);
        Assert.Equal(Guid.Empty, verify.LicenseId);
    }

    [Fact]
    public async Task Upload_is_refused_for_a_signed_in_user_when_the_licence_is_not_valid()
    {
        using var scope = app.Services.CreateScope();
        var worker = scope.ServiceProvider.GetRequiredService<ITusWorker>();
        var context = new AuthorizeContext
        {
            Intent = IntentType.CreateFile,
            HttpContext = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("sub", "7") }, "Bearer")) }
        };

        await worker.OnAuthorizeAsync(context);

        Assert.True(context.HasFailed);
        Assert.Equal(HttpStatusCode.Unauthorized, context.StatusCode);
    }

    [Fact]
    public async Task Each_upload_request_keeps_the_callbacks_of_its_own_worker()
    {
        using var first = app.Services.CreateScope();
        using var second = app.Services.CreateScope();

        var firstConfiguration = await new DefaultHttpContext { RequestServices = first.ServiceProvider }.UseTusConfiguration();
        await new DefaultHttpContext { RequestServices = second.ServiceProvider }.UseTusConfiguration();

        Assert.Same(first.ServiceProvider.GetRequiredService<ITusWorker>(), firstConfiguration.Events.OnAuthorizeAsync.Target);
    }

    [Fact]
    public async Task A_finished_upload_of_an_old_file_is_kept_by_the_cleanup_while_it_is_being_archived()
    {
        var configuration = app.Services.GetRequiredService<TusConfiguration>();
        var store = (TusDiskStore)configuration.Store;
        var fileId = await store.CreateFileAsync(5, "name " + Convert.ToBase64String("a.txt"u8.ToArray()), default);
        await store.SetExpirationAsync(fileId, DateTimeOffset.UtcNow.Add(configuration.Expiration.Timeout), default);
        await store.AppendDataAsync(fileId, new MemoryStream("hello"u8.ToArray()), default);
        (await store.GetFileAsync(fileId, default)).UpdateLastModified(configuration, fileId, DateTime.Now.AddYears(-1));

        var purge = typeof(TusCleanupHostedService).GetMethod("PurgeNotArchivedFiles", BindingFlags.NonPublic | BindingFlags.Instance)!;
        await (Task)purge.Invoke(new TusCleanupHostedService(configuration), new object[] { CancellationToken.None })!;

        Assert.True(await store.FileExistAsync(fileId, default));
    }

    [Fact]
    public async Task Tus_endpoint_refuses_an_upload_and_stores_nothing()
    {
        var request = new HttpRequestMessage(HttpMethod.Post, "/__up");
        request.Headers.Add("Tus-Resumable", "1.0.0");
        request.Headers.Add("Upload-Length", "5");
        request.Headers.Add("Upload-Metadata", "name " + Convert.ToBase64String("a.txt"u8.ToArray()));

        var response = await client.SendAsync(request);

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Empty(Directory.GetFiles(Path.Combine(tempDir, "tus")));
    }
}
