// Stand-in for the cyroRel.Core server (Admin API, document services, Core REST API): the host.
using System.Net;
using System.Security.Cryptography.X509Certificates;
using cyroRel.Core;
using cyroRel.Core.AdminApi;
using cyroRel.Core.CoreApi;
using cyroRel.Core.Soap;
using Microsoft.AspNetCore.Authentication.JwtBearer;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var config = builder.Configuration;

// HTTPS on 127.0.0.1 at the port of Urls:cyroRelCore, with the certificate file of Host:Certificates:Default.
var address = new Uri(config["Urls:cyroRelCore"] ?? throw new InvalidOperationException("Urls:cyroRelCore is missing"));
var certificatePath = config["Host:Certificates:Default:Path"];
if (string.IsNullOrWhiteSpace(certificatePath))
{
    throw new InvalidOperationException("Host:Certificates:Default:Path names no certificate (a PFX file with its Password)");
}
var certificate = X509CertificateLoader.LoadPkcs12FromFile(Path.Combine(builder.Environment.ContentRootPath, certificatePath),
    config["Host:Certificates:Default:Password"]);
builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, address.Port, listen => listen.UseHttps(certificate)));
// Names of folders and documents go into response headers (X-WebDavName …) as UTF-8.
builder.WebHost.ConfigureKestrel(kestrel => kestrel.ResponseHeaderEncodingSelector = _ => System.Text.Encoding.UTF8);

// Callers sign in at the identity server (Urls:cyroRelIdentity); its tokens are checked against its published keys.
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
    .AddJwtBearer(options =>
    {
        options.Authority = config["Urls:cyroRelIdentity"] ?? throw new InvalidOperationException("Urls:cyroRelIdentity is missing");
        options.Audience = AdminApiRoutes.Audience;
        options.MapInboundClaims = false;
    });
// The document services take the users' tokens for the core API (audience cyroRel.Core.API), from the same identity server.
builder.Services.AddAuthentication()
    .AddJwtBearer(DocumentServices.Scheme, options =>
    {
        options.Authority = config["Urls:cyroRelIdentity"];
        options.Audience = DocumentServices.Audience;
        options.MapInboundClaims = false;
    });
builder.Services.AddAuthorization();

builder.Services.AddSingleton(Store.Load(Path.Combine(builder.Environment.ContentRootPath, config["Store:Seed"] ?? "seed.json")));

var app = builder.Build();
app.Services.GetRequiredService<Store>().MailLog = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("cyroRel.Core.Mails");
app.UseAuthentication();
app.UseAuthorization();
app.MapAdminApi();
app.MapDocumentServices();
app.MapCoreApi();
app.MapCoreItemApi();
app.Run();
