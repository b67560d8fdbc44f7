using System;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Net.Client;
using cyroRel.Common.GRPC;
using Nornenia.Unify.Common;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Client;

namespace cyroRel.API.GRPC
{
    /// <summary>
    /// Represents a anonymous gRPC API client that manages a GrpcChannel for making calls.
    /// This client holds a GrpcChannel object that is created using the address.
    /// </summary>
    public class GrpcApiAnonymousClient : IDisposable
    {
        #region Properties

        /// <summary>
        /// The Address Url.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Represents the deadline for a gRPC operation.
        /// </summary>
        public DateTime? Deadline { get; }

        /// <summary>
        /// The cancellation token used to cancel the gRPC call.
        /// </summary>
        public CancellationToken CancellationToken { get; }

        /// <summary>
        /// Gets the GrpcChannel created using the address.
        /// </summary>
        public GrpcChannel Channel { get; }

        /// <summary>
        /// Use to track whether Dispose has been called.
        /// </summary>
        private bool disposedValue;

        #endregion  

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the GrpcApiAnonymousClient class.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="deadline"></param>
        /// <param name="cancellationToken"></param>
        public GrpcApiAnonymousClient(string address, DateTime? deadline = null, CancellationToken cancellationToken = default)
        {
            // Store the address
            Address = address;
            // The deadline is an absolute time shared by every call that gives none of its own.
            // Calls started after it has passed exceed their deadline at once.
            Deadline = deadline;
            // Used by every call that passes CancellationToken.None, so cancelling it cancels all
            // such calls.
            CancellationToken = cancellationToken;

            // Create a GrpcChannel
            Channel = GrpcChannel.ForAddress(Address);

        }
        /// <summary>
        /// The finalizer releases nothing itself. The channel is managed and is disposed only
        /// through Dispose().
        /// </summary>
        ~GrpcApiAnonymousClient()
        {
            Dispose(disposing: false);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Perform a ping request
        /// </summary>
        /// <param name="request"></param>
        /// <param name="deadline"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<PingResponse> Ping(PingRequest request, DateTime? deadline = null, CancellationToken cancellationToken = default)
        {
            // Create the client call
            IGrpcApiAnonymous client = Channel.CreateGrpcService<IGrpcApiAnonymous>();
            // A per-call deadline or token wins. A missing deadline or a None token falls back to
            // the constructor's value. If nothing is left, the call runs with a default
            // CallContext and no options.
            CallContext callContext = CreateCallContext(deadline, cancellationToken);

            // Call the service
            PingResponse response = await client.Ping(request, callContext);

            // Return
            return response;
        }

        /// <summary>
        /// Performs a ServiceVersionCheck request.
        /// </summary>
        /// <param name="clientVersion"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<ServiceVersionCheckResponse> ServiceVersionCheck(ServiceVersion clientVersion, CancellationToken cancellationToken)
        {
            // Create the request
            ServiceVersionCheckRequest request = new ServiceVersionCheckRequest
            {
                ClientVersion = clientVersion
            };

            // Create the call
            IGrpcApiAnonymous client = Channel.CreateGrpcService<IGrpcApiAnonymous>();
            // This method takes no deadline, so only the constructor's Deadline can bound it. A
            // None token also falls back to the constructor's token.
            CallContext callContext = CreateCallContext(cancellationToken: cancellationToken);

            // Call the service and return
            ServiceVersionCheckResponse response = await client.ServiceVersionCheck(request, callContext);
            return response;
        } 

        /// <summary>
        /// Creates a CallContext object with the specified deadline and cancellation token.
        /// </summary>
        /// <param name="deadline">The deadline for the call. Can be null.</param>
        /// <param name="cancellationToken">The cancellation token for the call.</param>
        /// <param name="credentials">The credentials for the call. Can be null.</param>
        /// <returns>The created CallContext object.</returns>
        private CallContext CreateCallContext(DateTime? deadline = null, CancellationToken cancellationToken = default, CallCredentials credentials = null)
        {
            // If the cancellation token is not defined, use the default
            if (cancellationToken == CancellationToken.None)
                cancellationToken = CancellationToken;

            // If the deadline is not defined, use the default
            if (!deadline.HasValue)
                deadline = Deadline;

            // If nothing specified, just return the default
            if (cancellationToken == CancellationToken.None
                && !deadline.HasValue
                && credentials == null)
                return default;

            // Create the call options
            CallOptions callOptions = new CallOptions(
                deadline: deadline,
                cancellationToken: cancellationToken,
                credentials: credentials);

            // Create and return the context
            CallContext callContext = new CallContext(callOptions);
            return callContext;
        }

        /// <summary>
        /// Dispose the channel when the object is disposed of and method called
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls, and the finalizer after Dispose, do nothing.
            if (!disposedValue)
            {
                // On the finalizer path the channel may already be finalized, so it is touched
                // only when disposing is true.
                if (disposing)
                {
                    // Dispose managed state (managed objects)
                    Channel.Dispose();
                }
               disposedValue = true;
            }
        }

        ///<inheritdoc/>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // The channel is already disposed, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
