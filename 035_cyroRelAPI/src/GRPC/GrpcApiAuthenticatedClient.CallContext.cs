using System;
using System.Threading;
using Grpc.Core;
using ProtoBuf.Grpc;

namespace cyroRel.API.GRPC
{
    public partial class GrpcApiAuthenticatedClient
    {
        /// <summary>
        /// For the wrappers that pass the credentials as "callCredentials" or "headers": hands on to the overload that
        /// names them "credentials".
        /// </summary>
        private CallContext CreateCallContext(DateTime? deadline = null, CancellationToken cancellationToken = default, CallCredentials callCredentials = null, CallCredentials headers = null)
            => CreateCallContext(deadline, cancellationToken, callCredentials ?? headers);
    }
}
