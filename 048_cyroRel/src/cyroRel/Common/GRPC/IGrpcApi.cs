/*
 * Declares code-first gRPC service contracts for protobuf-net. The Service attribute fixes the
 * service name on the wire, so that name, not the interface name, must stay stable for clients.
 * IGrpcApi is marked obsolete as an error, so any use of it fails to build.
 */
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Configuration;
using System.Threading.Tasks;

namespace cyroRel.Common.GRPC
{
    [System.Obsolete("OLD - JUST HERE TO NOT BREAK BUILDS", true)]
    [Service("cyroRel.Core.Grpc.Api.Oboslete")] // name of deprecated IGrpcApi service
    public interface IGrpcApi
    {
        Task<PingResponse> Ping(PingRequest request, CallContext context = default);
        Task<WhoAmIResponse> WhoAmI(WhoAmIRequest helloData, CallContext context = default);
    }

    [Service("cyroRel.Core.Grpc.Api.Anonymous")] // renamed from IGrpcApi to IGrpcApiAnonymous with Anonymous Namespace with Core
    public interface IGrpcApiAnonymous
    {
        Task<PingResponse> Ping(PingRequest request, CallContext context = default);
        Task<ServiceVersionCheckResponse> ServiceVersionCheck(ServiceVersionCheckRequest request, CallContext context = default);
    }
}
