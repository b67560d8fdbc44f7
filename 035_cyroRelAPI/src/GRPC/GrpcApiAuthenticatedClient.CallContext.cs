// Part of GrpcApiAuthenticatedClient: the wrappers call CreateCallContext with the credentials argument named
// "callCredentials" or "headers" (two generations of the helper in GrpcApiAuthenticatedClient.7.cs, which names it
// "credentials"). This overload takes those names and hands on to the existing helper.
using System;
using System.Threading;
using Grpc.Core;
using ProtoBuf.Grpc;

namespace cyroRel.API.GRPC
{
    public partial class GrpcApiAuthenticatedClient
    {
        private CallContext CreateCallContext(DateTime? deadline = null, CancellationToken cancellationToken = default, CallCredentials callCredentials = null, CallCredentials headers = null)
            => CreateCallContext(deadline, cancellationToken, callCredentials ?? headers);
    }
}
