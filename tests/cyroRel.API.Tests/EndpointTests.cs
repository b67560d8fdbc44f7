/*
 * Hosts a code-first gRPC service in an in-process Kestrel server on a free loopback port over
 * HTTP/2, then calls it through GrpcApiAnonymousClient. The hosted service echoes the ping string
 * and answers the version check with the client's own version. It stores the version it received
 * in a static field so the test can see what reached the server.
 */
using System.Net;
using System.ServiceModel;
using System.Text;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.Common.GRPC;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Nornenia.Unify.Common;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Server;
using static cyroRel.API.Tests.SoapEndpoint;

namespace cyroRel.API.Tests;

public class EndpointTests
{
    // Stand-in for the Core gRPC service (anonymous part): answers the version check with its own version.
    private sealed class AnonymousService : IGrpcApiAnonymous
    {
        /// <summary>
        /// The field is static because the hosting framework creates the service instance, so the
        /// test has no reference to it.
        /// </summary>
        public static ServiceVersion Received;
        public Task<PingResponse> Ping(PingRequest request, CallContext context = default) => Task.FromResult(new PingResponse { Str1 = request.Str1 });
        public Task<ServiceVersionCheckResponse> ServiceVersionCheck(ServiceVersionCheckRequest request, CallContext context = default)
        {
            Received = request.ClientVersion;
            return Task.FromResult(new ServiceVersionCheckResponse { ServiceVersionCheckResult = true, ServiceVersion = request.ClientVersion });
        }
    }

    [Fact]
    public async Task The_grpc_client_reaches_a_code_first_endpoint()
    {
        var port = FreePort();
        var builder = WebApplication.CreateBuilder();
        // The endpoint is HTTP/2 only, as gRPC requires, and no TLS is configured.
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, o => o.Protocols = HttpProtocols.Http2));
        builder.Services.AddCodeFirstGrpc();
        await using var app = builder.Build();
        app.MapGrpcService<AnonymousService>();
        await app.StartAsync();

        using var client = new GrpcApiAnonymousClient($"http://127.0.0.1:{port}");
        var ping = await client.Ping(new PingRequest { Str1 = "hello" });
        // Major is checked on the server side and Minor on the returned version, so both
        // directions of the call are covered.
        var check = await client.ServiceVersionCheck(new ServiceVersion { Major = 7, Minor = 3 }, CancellationToken.None);

        Assert.Equal("hello", ping.Str1);
        Assert.True(check.ServiceVersionCheckResult);
        Assert.Equal(7, AnonymousService.Received.Major);
        Assert.Equal(3, check.ServiceVersion.Minor);
        await app.StopAsync();
    }
}
