/*
 * Exposes each operation of the authenticated gRPC contract IGrpcApiAuthenticated as an async
 * method of this client. Every method repeats one sequence: get a code-first service proxy from
 * the class's Channel through protobuf-net's CreateGrpcService, build a call context from the
 * caller's IHierarchyProviderState, then send either the plain argument or a request object that
 * bundles several arguments, and await the reply. Most replies are returned unchanged. Only
 * DocListGetPageWithLinks reshapes its reply into dictionaries, and DocumentRetrieveBySearch turns
 * its reply into a NorneniaDocument. Calls share no state beyond the Channel, so any number of
 * them can run at once.
 */
using Grpc.Core;
using cyroRel.Common;
using cyroRel.API.Service;
using cyroRel.Archive_copy.API;
using cyroRel.Common.GRPC;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Client;
using ProtoBuf.Grpc.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CustomAction = Nornenia.API.CustomAction;
using NorneniaDocument = cyroRel.API.Service.NorneniaDocument;
using ArchiveOptions = cyroRel.Archive_copy.API.ArchiveOptions;
using StorageSchemeInfo = cyroRel.Archive_copy.API.StorageSchemeInfo;


namespace cyroRel.API.GRPC
{
    public partial class GrpcApiAuthenticatedClient : IDisposable
    {
        private bool disposedValue;

        /// <summary>
        /// Sends the item URI as the whole message, with no request wrapper, and returns the
        /// service's string as it comes.
        /// </summary>
        public async Task<string> GetBreadcrumb(string itemUri, IHierarchyProviderState state)
        {
            // The proxy is a local, so a fresh one is made from the shared Channel on every call
            // and none is kept between calls.
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            // When state is null the token falls back to CancellationToken.None, so the caller
            // cannot cancel that call. Credentials are built from the same state each time, so
            // every call carries whatever identity that state supplies.
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            // Nothing is caught here. Any failure of the remote call, or a cancellation, reaches
            // the caller through the awaited task.
            var result = await client.GetBreadcrumb(itemUri, context);
            return result;
        }

        /// <summary>
        /// Same path as GetBreadcrumb, but the service returns the breadcrumb as a list of
        /// BreadcrumbItem entries instead of one string.
        /// </summary>
        public async Task<List<BreadcrumbItem>> GetBreadcrumbPath(string itemUri, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.GetBreadcrumbPath(itemUri, context);
            return result;
        }




        /// <summary>
        /// The contract operation takes one message, so pagelet, user and tenant are packed into a
        /// GetActionsByDepartmentRequest before sending.
        /// </summary>
        public async Task<CustomActionList> GetActionsByDepartment(string pagelet, int userId, int tenantId, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new GetActionsByDepartmentRequest
            {
                Pagelet = pagelet,
                TenantId = tenantId,
                UserId = userId
            };
            var result = await client.GetActionsByDepartment(request, context);
            return result;
        }

        /// <summary>
        /// Unlike the department variant, this request carries no tenant id. The pagelet list is
        /// assigned to the request as given and serialized when the call is sent.
        /// </summary>
        public async Task<CustomActionList> GetActionsMultiple(List<string> pagelets, int userId, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new GetActionsMultipleRequest
            {
                Pagelets = pagelets,
                UserId = userId
            };
            var result = await client.GetActionsMultiple(request, context);
            return result;
        }

        /// <summary>
        /// Returns the int the service sends back for the created action. Nothing on this side
        /// checks or interprets that number.
        /// </summary>
        public async Task<int> ActionCreate(CustomAction customAction, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.ActionCreate(customAction, context);
            return result;
        }

        /// <summary>
        /// Has no result value. The task completes once the service has answered, and an error
        /// reply surfaces as an exception from the await.
        /// </summary>
        public async Task ActionDelete(CustomAction customAction, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            await client.ActionDelete(customAction, context);
        }

        /// <summary>
        /// Forwards includeDefault to the service with the pagelet and HTML id. This client does
        /// not decide which actions count as default.
        /// </summary>
        public async Task ActionDeleteAll(string pagelet, string htmlId, bool includeDefault, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new ActionDeleteAllRequest
            {
                Pagelet = pagelet,
                HtmlId = htmlId,
                IncludeDefault = includeDefault
            };
            await client.ActionDeleteAll(request, context);
        }


        /// <summary>
        /// Sends pagelet and tenant together and returns nothing. The reset itself is done entirely
        /// by the service.
        /// </summary>
        public async Task ActionReset(string pagelet, int tenantId, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new ActionResetRequest
            {
                Pagelet = pagelet,
                TenantId = tenantId
            };
            await client.ActionReset(request, context);
        }

        /// <summary>
        /// Sends the whole CustomAction object as the message, so every field set on it is
        /// serialized, not just the changed ones.
        /// </summary>
        public async Task ActionUpdate(CustomAction customAction, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            await client.ActionUpdate(customAction, context);
        }




        /// <summary>
        /// The service answers with a generic list value rather than typed documents, so the reply
        /// is converted locally before returning.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> DocListGetPageWithLinks(DocListPageRequest request, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.DocListGetPageWithLinks(request, context);
            // Each element of the list value is read as a map. Every map key becomes a dictionary
            // key, and its value's Values becomes the entry, or null when that value is null. For
            // example, a reply holding two maps gives a list of two dictionaries, in the same
            // order. A null map becomes a null entry in the list rather than being dropped.
            return result.FromListValue().Select(a =>a.FromMapValue()?.ToDictionary(k=>k.Key, v=>v.Value?.Values))?.ToList() ?? new List<Dictionary<string, object>>();

        }

        /// <summary>
        /// Uri and filter list travel together in one request, and the count comes back as the
        /// service computed it.
        /// </summary>
        public async Task<int> DocListGetCount(string uri, List<DocListFilter> filter, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new DocListGetCountRequest
            {
                Uri = uri,
                Filter = filter
            };
            var result = await client.DocListGetCount(request, context);
            return result;
        }

        /// <summary>
        /// Wraps the page request together with the URI to select. The returned int is the position
        /// the service reports for that item.
        /// </summary>
        public async Task<int> DocListGetPositionForSelect(DocListPageRequest request, string selectUri, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var doclist = new DocListGetPositionForSelectRequest
            {
                Request = request,
                SelectUri = selectUri
            };
            var result = await client.DocListGetPositionForSelect(doclist, context);
            return result;
        }

        /// <summary>
        /// The name keeps the contract's spelling, "Postion", because the call below binds to that
        /// exact operation. The NameValue is sent beside the page request to pick the jump target.
        /// </summary>
        public async Task<int> DocListGetPostionForJumpTo(DocListPageRequest request, NameValue nameValue, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var doclist = new DocListGetPostionForJumpToRequest
            {
                Request = request,
                NameValue = nameValue
            };
            var result = await client.DocListGetPostionForJumpTo(doclist, context);
            return result;
        }

        /// <summary>
        /// Kept for existing callers; the service result is converted back into the older
        /// NorneniaDocument shape before returning.
        /// </summary>
        [Obsolete("find a new implementation without NorneniaDocument!")]
        public async Task<NorneniaDocument> DocumentRetrieveBySearch(int hierarchyId, string searchField, object searchValue, cyroRel.Archive_copy.API.RetrieveOptions options, IHierarchyProviderState state)
        {
            // Uses the same proxy-and-context sequence as the other calls, even though the method
            // is marked obsolete.
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new DocumentRetrieveBySearchRequest
            {
                HierarchyId = hierarchyId,
                SearchField = searchField,
                SearchValue = searchValue.ToAnyType(),
                Options = options
            };
            var result = await client.DocumentRetrieveBySearch(request, context);
            // The typed reply is converted here, so callers get the NorneniaDocument shape and
            // never see the service's own result type.
            return result.ToWcfNorneniaDocument();
        }


        /// <summary>
        /// Returns the service's list of documents for the element URI unchanged. An empty list
        /// reaches the caller as is.
        /// </summary>
        public async Task<List<HierarchyDocument>> Document_GetWithLinks(string elementItemUri, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.Document_GetWithLinks(elementItemUri, context);
            return result;
        }

        /// <summary>
        /// The SearchQuery is itself the message. Whatever filters it carries are evaluated by the
        /// service, not here.
        /// </summary>
        public async Task<List<HierarchyDocument>> GetDocumentsBySearchQuery(SearchQuery searchQuery, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.GetDocumentsBySearchQuery(searchQuery, context);
            return result;
        }

        /// <summary>
        /// Resolves a WebDAV path to an item URI. WebDavResolveUriToFullPath below goes the other
        /// way, and each is a single round trip.
        /// </summary>
        public async Task<string> WebDavResolveFullPathToUri(string path, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.WebDavResolveFullPathToUri(path, context);
            return result;
        }

        /// <summary>
        /// Reverse of the previous method: it sends a URI and returns the full WebDAV path the
        /// service builds for it.
        /// </summary>
        public async Task<string> WebDavResolveUriToFullPath(string uri, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.WebDavResolveUriToFullPath(uri, context);
            return result;
        }

        /// <summary>
        /// The service returns both parts in one reply, the tree items leading down to the path and
        /// the document found there, packed in a Tuple.
        /// </summary>
        public async Task<Tuple<List<TreeItem>, HierarchyDocument>> GetTreeItemsDownToItemWithDocument(string path, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.GetTreeItemsDownToItemWithDocument(path, context);
            return result;
        }

        /// <summary>
        /// The property name and value are sent as strings next to the URI. Matching them against
        /// documents happens on the service side.
        /// </summary>
        public async Task<List<Nornenia.API.Result.WebDavDocument>> WebDavGetDocumentsEx(string uri, string docProperty, string docPropertyValue, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new WebDavGetDocumentsExRequest
            {
                Uri = uri,
                DocProperty = docProperty,
                DocPropertyValue = docPropertyValue
            };
            var result = await client.WebDavGetDocumentsEx(request, context);
            return result;
        }

        /// <summary>
        /// Both flags go to the service, which decides whether deleted items are included and what
        /// "remaining" means. The list of URIs is forwarded as given.
        /// </summary>
        public async Task<List<HierarchyDocument>> GetMultipleDocuments(List<string> itemUris, bool returnDeleted, bool returnRemaining, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new GetMultipleDocumentsRequest
            {
                ItemUris = itemUris,
                ReturnDeleted = returnDeleted,
                ReturnRemaining = returnRemaining
            };
            var result = await client.GetMultipleDocuments(request, context);
            return result;
        }

        /// <summary>
        /// The hash is sent as the whole message, and the matching documents come back as a list.
        /// </summary>
        public async Task<List<HierarchyDocument>> GetRelatedDocuments(string hash, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.GetRelatedDocuments(hash, context);
            return result;
        }

        /// <summary>
        /// Returns the UNC path string the service produces for the item, with no local checking or
        /// formatting.
        /// </summary>
        public async Task<string> GetWebDavUNCPath(string itemUri, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.GetWebDavUNCPath(itemUri, context);
            return result;
        }

        /// <summary>
        /// Copies several documents in one call. The bool is the service's verdict, and an empty
        /// source list is still sent rather than short-circuited here.
        /// </summary>
        public async Task<bool> DocumentCopyMultiple(List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new DocumentCopyMultipleRequest
            {
                SourceDocumentItemURIs = sourceDocumentItemURIs,
                TargetFolderItemURI = targetFolderItemURI,
                Options = options
            };
            var result = await client.DocumentCopyMultiple(request, context);
            return result;
        }

        /// <summary>
        /// Mirrors DocumentCopyMultiple, with the same request shape and the same bool reply, but
        /// calls the move operation.
        /// </summary>
        public async Task<bool> DocumentMoveMultiple(List<string> sourceDocumentItemURIs, string targetFolderItemURI, ArchiveOptions options, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new DocumentMoveMultipleRequest
            {
                SourceDocumentItemURIs = sourceDocumentItemURIs,
                TargetFolderItemURI = targetFolderItemURI,
                Options = options
            };
            var result = await client.DocumentMoveMultiple(request, context);
            return result;
        }


        /// <summary>
        /// StorageSchemeInfo resolves through the using alias to the Archive_copy API type, which
        /// matches the type the contract returns.
        /// </summary>
        public async Task<List<StorageSchemeInfo>> DocumentListStorageSchemes(string itemTextUri, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var result = await client.DocumentListStorageSchemes(itemTextUri, context);
            return result;
        }

        /// <summary>
        /// returnDeleted goes to the service in the request. Whether a deleted document yields a
        /// value or nothing depends on the service's reply.
        /// </summary>
        public async Task<HierarchyDocument> GetDocument(string documentItemUri, bool returnDeleted, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<cyroRel.Common.GRPC.IGrpcApiAuthenticated>();
            var context = CreateCallContext(null, state?.CancellationToken ?? System.Threading.CancellationToken.None, CreateCallCredentials(state));
            var request = new GetDocumentRequest
            {
                DocumentItemUri = documentItemUri,
                ReturnDeleted = returnDeleted
            };
            var result = await client.GetDocument(request, context);
            return result;
        }
    }
}
