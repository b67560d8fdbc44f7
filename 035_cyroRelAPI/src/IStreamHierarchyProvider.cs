/*
 * Exposes whether gRPC is active, the provider state, and a wrapper that runs a call on an
 * authenticated gRPC client.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using cyroRel.API.GRPC;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public interface IStreamHierarchyProvider
    {
        bool gRpcActive { get; }
        IHierarchyProviderState State { get; }
        
        /// <summary>
        /// methodName defaults to the calling member's name through CallerMemberName; the parameter
        /// factory is optional and defaults to null.
        /// </summary>
        Task<TaskResult<TResult>> GrpcAsync<TResult>(Func<GrpcApiAuthenticatedClient, Task<TResult>> taskFunc, Func<NameValueCollectionEx> paramsNameValueCollection = null, [CallerMemberName] string methodName = "");
    }
}
