/*
 * Forwards authenticated document, mailbox, search-form, layout and security calls to the
 * IGrpcApiAuthenticated service over gRPC. Every method follows the same path: it builds a service
 * proxy over the shared Channel, derives call credentials from the caller's state, and wraps them
 * with that state's cancellation token in a call context. It then awaits the remote operation and
 * returns its result unchanged. None of these methods keeps state of its own, so they all rely on
 * Channel being ready before the first call.
 */
using System.Threading;
using Grpc.Core;
using Grpc.Core.Interceptors;
using Grpc.Net.Client;
using cyroRel.Common;
using cyroRel.Common.GRPC;
using cyroRel.Utils;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Nornenia.Unify.Common;
using Nornenia.WCF;
using ProtoBuf.Grpc.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API.GRPC;

public partial class GrpcApiAuthenticatedClient : IDisposable
{
    /// <summary>
    /// Sends the document URI and the list of version numbers to keep, and returns the server's
    /// FailedPurgedItem as is; the list is not checked for null or emptiness before sending.
    /// </summary>
    public async Task<DocumentDeleteResult.FailedPurgedItem> DocumentCleanupVersion(IHierarchyProviderState state, string documentItemUri,
        List<int> keepVersions)
    {
        var grpcApiAuthenticated = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
        var callCredentials = CreateCallCredentials(state);
        // With a null state the token falls back to CancellationToken.None, so the call can then
        // end only by completing or failing, not by being cancelled.
        var callContext = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, callCredentials);
        var request = new DocumentCleanupVersionRequest()
        {
            DocumentItemUri = documentItemUri,
            KeepVersions = keepVersions
        };
        return await grpcApiAuthenticated.DocumentCleanupVersion(request, callContext);
    }

    /// <summary>
    /// continueId defaults to null and is passed through untouched, so a first request can omit it.
    /// </summary>
    public async Task<RetrieveAsPdfResult> DocumentRetrieveAsPdf(IHierarchyProviderState state,
        string textItemUri, string continueId = null)
    {
        IGrpcApiAuthenticated grpcApiAuthenticated = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
        var callCredentials = CreateCallCredentials(state);
        var callContext = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, callCredentials);
        var request = new RetrieveAsPdfRequest
        {
            TextItemUri = textItemUri,
            ContinueId = continueId,
        };

        return await grpcApiAuthenticated.DocumentRetrieveAsPdf(request, callContext);
    }
    public async Task<MailBoxDocument> GetMailBoxDocument(IHierarchyProviderState state, string itemUri)
    {
        var grpcApiAuthenticated = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
        var callCredentials = CreateCallCredentials(state);
        var callContext = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, callCredentials);
        return await grpcApiAuthenticated.GetMailBoxDocument(itemUri, callContext);
    }

    public async Task<SearchForm> GetSearchForm(IHierarchyProviderState state, int searchFormId)
    {
        var grpcApiAuthenticated = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
        var callCredentials = CreateCallCredentials(state);
        var callContext = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, callCredentials);
        // The form id is sent as a bare int argument, with no request object around it.
        return await grpcApiAuthenticated.GetSearchForm(searchFormId, callContext);
    }

    public async Task<Layout> Layout_GetForItemUri(IHierarchyProviderState state, string itemUri)
    {
        var grpcApiAuthenticated = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
        var callCredentials = CreateCallCredentials(state);
        var callContext = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, callCredentials);
        // The URI is cast to StringValue here, unlike the mailbox call, which sends the raw
        // string.
        return await grpcApiAuthenticated.Layout_GetForItemUri((StringValue)itemUri, callContext);
    }

    public async Task<Nornenia.Security.ExtendedAcl> Security_Get(IHierarchyProviderState state, int tenantId, Nornenia.Security.ItemType itemType, string itemUri)
    {
        var grpcApiAuthenticated = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
        var callCredentials = CreateCallCredentials(state);
        var callContext = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, callCredentials);
        // Tenant, item type and URI travel in one request object, and the ExtendedAcl comes
        // straight back from RepositoryGetExtendedSecurity.
        var request = new RepositoryGetExtendedSecurityRequest { TenantId = tenantId, ItemType = itemType, ItemUri = itemUri };
        return await grpcApiAuthenticated.RepositoryGetExtendedSecurity(request, callContext);
    }
}
