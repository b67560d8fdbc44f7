/*
 * Wraps a remote authenticated gRPC service, reached through protobuf-net code-first contracts, in
 * one async method per operation. Every operation takes the same path: it makes a service proxy
 * for IGrpcApiAuthenticated over the single Channel opened in the constructor, and turns the
 * bearer token in the caller's IHierarchyProviderState into per-call credentials.
 * CreateCallContext then merges the state's cancellation token with the client's own default token
 * and deadline. Some methods first pack their arguments into a request object, while the rest pass
 * them straight through. The instance owns the Channel and releases it in Dispose, so calls belong
 * before disposal.
 */
using Grpc.Core;
using Grpc.Net.Client;

using Nornenia.Archive.API;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.GRPC;
using cyroRel.Common.Templates;
using cyroRel.Templates;

using Microsoft.Extensions.Logging;

using Nornenia.Unify.Common;

using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Client;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.API.GRPC
{
    public partial class GrpcApiAuthenticatedClient : IDisposable
    {
        /// <summary>
        /// Deadline and cancellationToken become the defaults for every call that brings none of
        /// its own. The channel is opened once here without channel credentials, so authentication
        /// is added to each call rather than to the channel.
        /// </summary>
        public GrpcApiAuthenticatedClient(ILogger logger, string address, DateTime? deadline = null, CancellationToken cancellationToken = default)
        {
            Logger            = logger;
            Address           = address;
            Deadline          = deadline;
            CancellationToken = cancellationToken;
            Channel           = GrpcChannel.ForAddress(Address);
        }
        public ILogger            Logger { get; }
        public string             Address { get; }
        public DateTime?          Deadline { get; }
        public CancellationToken  CancellationToken { get; }
        /// <summary>
        /// Shared by every call made through this instance and disposed together with it.
        /// </summary>
        public GrpcChannel        Channel { get; }


        /// <summary>
        /// Sends the template context to TemplateRender and returns the service's render result
        /// unchanged; the three preparation steps before the call are the same in every method
        /// below.
        /// </summary>
        public async Task<TemplateRenderResult> Template_RenderAsync(TemplateContext templateContext, IHierarchyProviderState state)
        {
            // A protobuf-net proxy for the contract interface is created on each call, bound to
            // the shared Channel.
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            // With a null state, a null BearerToken or an empty token this yields null, and the
            // call then goes out without an Authorization header.
            var callCredentials = CreateCallCredentials(state);
            // The deadline argument is null, so the client's Deadline applies. A null state gives
            // CancellationToken.None, which CreateCallContext replaces with the token given to the
            // constructor.
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            return await client.TemplateRender(templateContext, callContext);
        }
        /// <summary>
        /// The caller's request is forwarded as built, and the service's response is returned as
        /// is.
        /// </summary>
        public async Task<CreateDocumentResponse> DocTemplate_CreateDocument(CreateDocumentRequest request, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            return await client.DocTemplate_CreateDocument(request, callContext);
        }


        public async Task<DocListSchema> GetDocListSchema(string uri, List<string> desiredProperties, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            // Packs the URI and the list of wanted property names into one
            // DocListGetSchemaRequest; the list object itself is placed in the request, not copied
            // here.
            var request = new DocListGetSchemaRequest()
            {
                Uri               = uri,
                DesiredProperties = desiredProperties,
            };
            return await client.DocListGetSchema(request, callContext);
        }


        /// <summary>
        /// Returns the service's string-to-string dictionary for the item without checking or
        /// adding any keys.
        /// </summary>
        public async Task<Dictionary<string, string>> CloudItemFind(string itemUri, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            return await client.CloudItemFind(itemUri, callContext);
        }

        /// <summary>
        /// Nothing is returned, so the await only reports completion, or rethrows a failed call as
        /// an exception.
        /// </summary>
        public async Task DeleteItemDependentObjects(string itemUri, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            await client.DeleteItemDependentObjects(itemUri, callContext);
        }



        public async Task<bool> UserAddSubscription(string itemUri, string name, int targetUserId, int targetGroupId, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            // The target user id and the target group id are both sent in every request; this
            // method does not choose between them.
            var request = new UserAddSubscriptionRequest()
            {
                ItemUri       = itemUri,
                Name          = name,
                TargetUserId  = targetUserId,
                TargetGroupId = targetGroupId,
            };
            return await client.UserAddSubscription(request, callContext);
        }
        public async Task<bool> UserAddElementLink(string itemUri, string name, LinkType linkType, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            // Builds the request from item URI, name and link type; the bool returned is the
            // service's answer, passed through.
            var request = new UserAddElementLinkRequest()
            {
                ItemUri       = itemUri,
                Name          = name,
                LinkType      = linkType
            };
            return await client.UserAddElementLink(request, callContext);
        }
        /// <summary>
        /// Removal is keyed by item URI and link type, while UserRemoveSubscription and
        /// RemoveSearchTermFromFavorites take a numeric link id instead.
        /// </summary>
        public async Task<bool> UserRemoveElementLinkByUri(string itemUri, LinkType linkType, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            var request = new UserRemoveElementLinkByUriRequest()
            {
                ItemUri       = itemUri,
                LinkType      = linkType
            };
            return await client.UserRemoveElementLinkByUri(request, callContext);
        }
        /// <summary>
        /// Takes only the int id and awaits completion; failures surface as exceptions from the
        /// await.
        /// </summary>
        public async Task RemoveSearchTermFromFavorites(int linkId, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            await client.RemoveSearchTermFromFavorites(linkId, callContext);
        }


        /// <summary>
        /// No request data beyond the state is sent; only the state's bearer token and cancellation
        /// token go with the call.
        /// </summary>
        public async Task<List<ElementLink>> UserGetSubscriptions(IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            return await client.UserGetSubscriptions(callContext);
        }
        public async Task<bool> UserRemoveSubscription(int linkId, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            return await client.UserRemoveSubscription(linkId, callContext);
        }
        /// <summary>
        /// Term and name travel together in one request, and the int produced by the service is
        /// returned unchanged.
        /// </summary>
        public async Task<int> SaveSearchTermAsFavorite(string term, string name, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            var request = new SaveSearchTermAsFavoriteRequest()
            {
                Term = term,
                Name = name,
            };
            return await client.SaveSearchTermAsFavorite(request, callContext);
        }
        /// <summary>
        /// The term is sent as a bare string, without a name, and the service's int is returned
        /// unchanged.
        /// </summary>
        public async Task<int> SaveSearchTermAsRecent(string term, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            return await client.SaveSearchTermAsRecent(term, callContext);
        }

        /// <summary>
        /// The returned item is whatever DocumentCleanupVersion yields for the state, the document
        /// item URI and the list of version numbers to keep.
        /// </summary>
        public async Task<Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem> DocumentDeletePurge(string documentItemUri, System.Collections.Generic.List<int> keepVersions, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            return await DocumentCleanupVersion(state, documentItemUri, keepVersions); // DocumentDeletePurge is the contract's DocumentCleanupVersion under another name
        }

        public async Task<TreeItem> GetTreeItem(string itemUriOrLink, TreeItemMode mode, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            // Sends the URI or link with a TreeItemMode in a GetTreeItemRequest and returns a
            // single TreeItem.
            var request = new GetTreeItemRequest()
            {
                ItemUriOrLink = itemUriOrLink,
                Mode          = mode
            };
            return await client.GetTreeItem(request, callContext);
        }

        public async Task<List<TreeItem>> GetTreeItems(string itemUriOrLink, TreeItemsMode mode, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            // Same request shape as GetTreeItem, but with TreeItemsMode, and the result is a list
            // of TreeItem.
            var request = new GetTreeItemsRequest()
            {
                ItemUriOrLink = itemUriOrLink,
                Mode          = mode
            };
            return await client.GetTreeItems(request, callContext);
        }

        public async Task<List<TreeItem>> GetTreeItemChilds(DocListPageRequest request, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            // The caller's DocListPageRequest is used directly as the request message.
            return await client.GetTreeItemChilds(request, callContext);
        }

        public async Task<List<TreeItem>> GetTreeItemsDownToItem(string itemUri, bool? includeDeleted, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            // IncludeDeleted keeps the nullable value, so a null from the caller is passed on
            // unchanged rather than turned into false.
            var request = new GetTreeItemsDownToItemRequest()
            {
                ItemUri          = itemUri,
                IncludeDeleted   = includeDeleted
            };
            return await client.GetTreeItemsDownToItem(request, callContext);
        }

        public async Task<List<TreeItem>> GetSpecialTreeItems(SpecialTreeItem type, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            // The enum value is sent on its own as the whole request.
            return await client.GetSpecialTreeItems(type, callContext);
        }

        public async Task<List<TreeItem>> GetFolderItemsBySiteTypeWithLinks(HierarchySiteType siteType, IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            // The site type is sent on its own, and the list of TreeItem from the service is
            // returned as is.
            return await client.GetFolderItemsBySiteTypeWithLinks(siteType, callContext);
        }

        /// <summary>
        /// The three workflow calls carry no request data, only the call context built from the
        /// state.
        /// </summary>
        public async Task<List<WorkflowTask>> Workflow_GetUserTasks(IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            return await client.Workflow_GetUserTasks(callContext);
        }
        public async Task<List<Workflow>> Workflow_GetUserWorkflows(IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            return await client.Workflow_GetUserWorkflows(callContext);
        }
        /// <summary>
        /// Returns the service's bool unchanged; no local check is made.
        /// </summary>
        public async Task<bool> Workflow_VisibleForUser(IHierarchyProviderState state)
        {
            var client = GrpcClientFactory.CreateGrpcService<IGrpcApiAuthenticated>(Channel);
            var callCredentials = CreateCallCredentials(state);
            var callContext     = CreateCallContext(null, state?.CancellationToken ?? CancellationToken.None, credentials: callCredentials);
            return await client.Workflow_VisibleForUser(callContext);
        }

        #region IDisposable Support

        /// <summary>
        /// Standard dispose pattern: disposing is true for an explicit Dispose and false from the
        /// finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The channel is a managed object, so it is released only on an explicit
                    // Dispose; from the finalizer it may already have been finalized itself.
                    Channel.Dispose();
                }
                // Set on both paths, so any later call to Dispose does nothing.
                disposedValue = true;
            }
        }
        /// <summary>
        /// Runs only if Dispose was never called, and then touches no managed objects.
        /// </summary>
        ~GrpcApiAuthenticatedClient()
        {
            Dispose(false);
        }
        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in Dispose(bool disposing) weiter oben ein.
            Dispose(true);
            // After an explicit dispose nothing is left for the finalizer, so it is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Builds a channel for Address. Without a bearer token it is a plain channel, and with one
        /// the token is bound to the channel instead of to single calls.
        /// </summary>
        private GrpcChannel CreateChannel(string bearerToken = null)
        {
            if (string.IsNullOrEmpty(bearerToken))
                return GrpcChannel.ForAddress(Address);
            var callCredentials = CreateCallCredentials(bearerToken);
            if (callCredentials == null)
                return GrpcChannel.ForAddress(Address);
            // Combines TLS transport security with the bearer-token call credentials, so the
            // header is added to every call made on the resulting channel.
            var channelCredentials = ChannelCredentials.Create(new SslCredentials(), callCredentials);
            var channelOptions = new GrpcChannelOptions
            {
                Credentials = channelCredentials
            };
            return GrpcChannel.ForAddress(Address, channelOptions);
        }
        /// <summary>
        /// state.BearerToken?.Token is a string, so this overload forwards to the string one; a
        /// null state or a null BearerToken gives null credentials.
        /// </summary>
        private CallCredentials CreateCallCredentials(IHierarchyProviderState state = null) => CreateCallCredentials(state != null ? state.BearerToken?.Token : null);
        /// <summary>
        /// Unwraps the token string from a TokenInfo; a null TokenInfo leads to null credentials.
        /// </summary>
        private CallCredentials CreateCallCredentials(TokenInfo bearerToken = null) => CreateCallCredentials(bearerToken?.Token);
        private CallCredentials CreateCallCredentials(string bearerToken = null)
        {
            // Null or empty token means no credentials at all, so CallOptions is built with
            // credentials left null.
            if (string.IsNullOrEmpty(bearerToken))
                return null;
            // The interceptor runs for each call using the token string captured here. For the
            // token "abc" it adds the header Authorization with the value "Bearer abc".
            return CallCredentials.FromInterceptor((context, metadata) =>
            {
                metadata.Add("Authorization", "Bearer " + bearerToken);
                return Task.CompletedTask;
            });
        }
        /// <summary>
        /// Fills in missing values from the client's defaults and returns a CallContext for the
        /// proxy call.
        /// </summary>
        private CallContext CreateCallContext(DateTime? deadline = null, CancellationToken cancellationToken = default, CallCredentials credentials = null)
        {
            // CancellationToken.None equals default, so a token that is not supplied, or a state
            // whose own token is None, falls back to the constructor's token.
            if (cancellationToken == CancellationToken.None)
                cancellationToken = CancellationToken;
            // Every caller in this class passes null, so the deadline always comes from the
            // constructor, and stays null if none was given there.
            if (deadline == null)
                deadline = Deadline;
            // When no token, no deadline and no credentials remain, a default CallContext with no
            // call options is returned. For example, a null state on a client built without a
            // token or deadline ends here.
            if (cancellationToken == CancellationToken.None && deadline == null && credentials == null)
                return default;
            // At least one value is set at this point, and CallOptions carries all three to the
            // call.
            var options = new CallOptions(deadline: deadline, cancellationToken: cancellationToken, credentials: credentials);
            return new CallContext(options);
        }

        #endregion
    }
}
