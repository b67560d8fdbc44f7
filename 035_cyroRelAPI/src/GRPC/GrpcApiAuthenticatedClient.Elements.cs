/*
 * Each public method here is a thin client wrapper around one remote operation of the code-first
 * gRPC contract IGrpcApiAuthenticated, reached through the class's shared Channel. Every method
 * repeats the same steps: it creates a service proxy over Channel, builds call credentials from
 * the caller's IHierarchyProviderState, and wraps them with that state's cancellation token in a
 * call context. Where an operation takes several arguments, they are packed into one request
 * object, and the awaited reply is returned unchanged. ElementListGetPage is the only method that
 * reshapes the reply, turning a generic list value into a list of dictionaries.
 */
namespace cyroRel.API.GRPC {
  using System.Threading.Tasks;
  using Grpc.Net.Client;
  using ProtoBuf.Grpc.Client;
  using System.Threading;
  using Microsoft.AspNetCore.JsonPatch.Operations;
  using System.Collections.Generic;
  using Grpc.Core;
  using System;
  using cyroRel.Common;
  using System.Text.Json;
  using cyroRel.Common.GRPC;
  using System.Runtime.Serialization.Json;
  using Nornenia.Unify.Common;
  using Nornenia.API;
  using Nornenia.Unify.CommonItemURI;
  using System.Linq;

  public partial class GrpcApiAuthenticatedClient : IDisposable {
    /// <summary>
    /// Packs the source URI, target URI, transfer type and JSON Patch operations into one request
    /// and returns the server's result unchanged. The patch is converted with ToGrpcPatch because
    /// the wire request cannot carry the JsonPatch Operation list directly. The grpcOptions
    /// serializer settings built below are not passed to the call.
    /// </summary>
    public async Task<AuthorizeAndTransferResult> AuthorizeAndTransfer(string sourceUri, string targetUri, TransferType transferType, List<Operation> patch, IHierarchyProviderState state) {
      // A new proxy for the contract is made on every call from the shared Channel. Connection
      // state therefore lives in the channel, not in this local.
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      // The first argument is left at its default. When state is null, the null-conditional and
      // the null-coalescing default give CancellationToken.None, so the call cannot be cancelled
      // from the caller's side.
      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      var grpcOptions = new JsonSerializerOptions() { WriteIndented = false };

      var request = new AuthorizeForTransferRequest() {
        SourceUri = sourceUri,
        TargetUri = targetUri,
        TransferType = transferType,
        Patch = patch.ToGrpcPatch()
      };

      // Nothing in this method catches errors, so a failed remote call surfaces to the caller as
      // an exception from this await.
      return await client.AuthorizeAndTransfer(request, callContext);
    }

    /// <summary>
    /// Sends only the item URI for a logical delete and returns no value. Any failure surfaces as
    /// an exception from the await.
    /// </summary>
    public async Task RepositoryLogicalDeleteItem(string itemUri, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      await client.RepositoryLogicalDeleteItem(itemUri, callContext);
    }

    /// <summary>
    /// Counterpart of RepositoryLogicalDeleteItem, built the same way: only the item URI is sent,
    /// and nothing is returned.
    /// </summary>
    public async Task RepositoryLogicalRestoreItem(string itemUri, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      await client.RepositoryLogicalRestoreItem(itemUri, callContext);
    }

    /// <summary>
    /// Fetches the element addressed by itemUri and returns it as the contract deserialized it,
    /// with no checks or mapping.
    /// </summary>
    public async Task<HierarchyElement> GetHierarchyElement(string itemUri, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      return await client.GetHierarchyElement(itemUri, callContext);
    }

    /// <summary>
    /// Returns the integer the server computes for itemUri. The value is passed through untouched.
    /// </summary>
    public async Task<int> RepositoryLevelCountItem(string itemUri, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      return await client.RepositoryLevelCountItem(itemUri, callContext);
    }

    /// <summary>
    /// Bundles source URI, target URI and masterItemFields into one request. The field list is sent
    /// as given, including when it is null or empty, and the server's string reply is returned.
    /// </summary>
    public async Task<string> RepositoryMoveItem(string sourceItemUri, string targetItemUri, List<NameValue> masterItemFields, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);
      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      var request = new RepositoryMoveItemRequest() {
        SourceItemUri = sourceItemUri,
        TargetItemUri = targetItemUri,
        MasterItemFields = masterItemFields,
      };

      return await client.RepositoryMoveItem(request, callContext);
    }

    /// <summary>
    /// The URI argument is sent alone, and the call returns nothing.
    /// </summary>
    public async Task ItemClearContents(string textUri, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);
      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      await client.ItemClearContents(textUri, callContext);
    }

    /// <summary>
    /// Returns the string the server sends back for itemUri, without interpreting it.
    /// </summary>
    public async Task<string> MarkItemForDeleteDefinite(string itemUri, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      return await client.MarkItemForDeleteDefinite(itemUri, callContext);
    }

    /// <summary>
    /// The whole GlobalSite object is sent as the request, and the server's string reply is
    /// returned.
    /// </summary>
    public async Task<string> GlobalSite_Create(GlobalSite newSite, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      return await client.GlobalSite_Create(newSite, callContext);
    }

    /// <summary>
    /// Like GlobalSite_Create, it sends the full object, but no reply value comes back.
    /// </summary>
    public async Task GlobalSite_Modify(GlobalSite modifySite, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      await client.GlobalSite_Modify(modifySite, callContext);
    }

    /// <summary>
    /// Reads a GlobalSite by item URI and returns it as deserialized by the contract.
    /// </summary>
    public async Task<GlobalSite> GlobalSite_Get(string itemUri, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      return await client.GlobalSite_Get(itemUri, callContext);
    }

    /// <summary>
    /// One of two ways to fetch an ElementFormat; this one addresses it by item URI.
    /// </summary>
    public async Task<ElementFormat> GetElementFormatByItemUri(string itemURI, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      return await client.GetElementFormatByItemUri(itemURI, callContext);
    }

    /// <summary>
    /// The other way to fetch an ElementFormat, addressed by the integer ownerFormatId.
    /// </summary>
    public async Task<ElementFormat> GetElementFormat(int ownerFormatId, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      return await client.GetElementFormat(ownerFormatId, callContext);
    }

    /// <summary>
    /// Element type, site id and hierarchy id are bundled into one request, because a contract
    /// operation takes a single request message.
    /// </summary>
    public async Task<List<ElementFormatInfo>> ListElementFormatsHierarchy(ElementType type, int siteId, int hierarchyId, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      ListElementFormatsHierarchyRequest request = new ListElementFormatsHierarchyRequest() {
        Type = type,
        SiteId = siteId,
        HierarchyId = hierarchyId
      };

      return await client.ListElementFormatsHierarchy(request, callContext);
    }

    /// <summary>
    /// Sends the full HierarchyElement, not just its URI, together with the type filter and the
    /// listAllElementTypes flag.
    /// </summary>
    public async Task<List<ElementFormatInfoWithCount>> ListElementFormatsForElement(HierarchyElement element, ElementType type, bool listAllElementTypes, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      ListElementFormatsForElementRequest request = new ListElementFormatsForElementRequest() {
        Element = element,
        Type = type,
        ListAllElementTypes = listAllElementTypes
      };

      return await client.ListElementFormatsForElement(request, callContext);
    }

    /// <summary>
    /// Wraps the caller's page request with the element format id, then converts the generic list
    /// reply into plain dictionaries.
    /// </summary>
    public async Task<List<Dictionary<string, object>>> ElementListGetPage(DocListPageRequest request, int elementFormatId, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      ElementListGetPageRequest innerRequest = new ElementListGetPageRequest() {
        Request = request,
        ElementFormatId = elementFormatId
      };

      var response = await client.ElementListGetPage(innerRequest, callContext);

      // Each list entry is read as a map, and each map entry becomes key to its Values payload
      // boxed as object. For example, a map holding "Name" whose value carries Values X yields
      // {"Name": X}, and an entry with a null value maps to null. If an entry is not readable as a
      // map, a null dictionary is stored in its place. ToDictionary throws if one map yields the
      // same key twice.
      List<Dictionary<string, object>>? result = response.FromListValue()?
      .Select(o => o.FromMapValue()?.ToDictionary(k => k.Key, v => v.Value?.Values as object))
      .ToList();

      // If the reply cannot be read as a list, result is null, and an empty list is returned
      // instead so callers never get null here.
      return result ?? new List<Dictionary<string, object>>();
    }

    /// <summary>
    /// The filter list is sent as given, and the server's integer count is returned unchanged.
    /// </summary>
    public async Task<int> ElementListGetCount(string uri, List<DocListFilter> filter, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      DocListGetCountRequest request = new DocListGetCountRequest() {
        Uri = uri,
        Filter = filter
      };

      return await client.ElementListGetCount(request, callContext);
    }

    /// <summary>
    /// The request is nested: the inner DocListGetSchemaRequest holds the URI and the wanted
    /// property names, and the outer one adds the element format id.
    /// </summary>
    public async Task<DocListSchema> ElementListGetSchema(string uri, int elementFormatId, List<string> desiredProperties, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      ElementListGetSchemaRequest request = new ElementListGetSchemaRequest() {
        Request = new DocListGetSchemaRequest() {
          Uri = uri,
          DesiredProperties = desiredProperties
        },
        ElementFormatId = elementFormatId
      };

      return await client.ElementListGetSchema(request, callContext);
    }

    /// <summary>
    /// Pairs the paging request with selectUri and returns the integer the server computes for that
    /// URI within those list settings.
    /// </summary>
    public async Task<int> ElementListGetPositionForSelect(DocListPageRequest request, string selectUri, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      DocListGetPositionForSelectRequest innerRequest = new DocListGetPositionForSelectRequest() {
        Request = request,
        SelectUri = selectUri
      };

      return await client.ElementListGetPositionForSelect(innerRequest, callContext);
    }

    /// <summary>
    /// Works like ElementListGetPositionForSelect, but the target is given as a NameValue instead
    /// of a URI.
    /// </summary>
    public async Task<int> ElementListGetPostionForJumpTo(DocListPageRequest request, NameValue nameValue, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      DocListGetPostionForJumpToRequest innerRequest = new DocListGetPostionForJumpToRequest() {
        Request = request,
        NameValue = nameValue
      };

      return await client.ElementListGetPostionForJumpTo(innerRequest, callContext);
    }

    /// <summary>
    /// Source, target, link type and description go into one request, and the server's integer
    /// reply is returned.
    /// </summary>
    public async Task<int> ItemLinkCreate(string sourceItemUri, string targetItemUri, ItemLinkType linkType, string description, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      ItemLinkCreateRequest request = new ItemLinkCreateRequest() {
        SourceItemUri = sourceItemUri,
        TargetItemUri = targetItemUri,
        LinkType = linkType,
        Description = description
      };

      return await client.ItemLinkCreate(request, callContext);
    }

    /// <summary>
    /// ItemLinkGetLinksToTarget sends this same request type. The direction is chosen only by which
    /// remote operation is called, and a null itemType is passed through unchanged.
    /// </summary>
    public async Task<List<ItemLink>> ItemLinkGetLinksFromSource(string itemUri, ItemLinkType? itemType, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      ItemLinkGetLinksRequest request = new ItemLinkGetLinksRequest() {
        ItemUri = itemUri,
        ItemType = itemType
      };

      return await client.ItemLinkGetLinksFromSource(request, callContext);
    }

    /// <summary>
    /// Mirror of ItemLinkGetLinksFromSource: same request shape, opposite direction.
    /// </summary>
    public async Task<List<ItemLink>> ItemLinkGetLinksToTarget(string itemUri, ItemLinkType? itemType, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      ItemLinkGetLinksRequest request = new ItemLinkGetLinksRequest() {
        ItemUri = itemUri,
        ItemType = itemType
      };

      return await client.ItemLinkGetLinksToTarget(request, callContext);
    }

    /// <summary>
    /// All three selectors are nullable and are sent as given, so the server decides which links a
    /// partial set matches. Its integer reply is returned.
    /// </summary>
    public async Task<int> ItemLinkDelete(string? sourceItemUri, string? targetItemUri, ItemLinkType? linkType, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);

      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      ItemLinkDeleteRequest request = new ItemLinkDeleteRequest() {
        SourceItemUri = sourceItemUri,
        TargetItemUri = targetItemUri,
        LinkType = linkType,
      };

      return await client.ItemLinkDelete(request, callContext);
    }

    /// <summary>
    /// The true flag makes any reference to this method a compile error, so callers must move to
    /// ItemNote_Create; the body stays only to complete the wrapper.
    /// </summary>
    [Obsolete("Replaced by ItemNote_Create, Will be removed 2026.1", true)]
    public async Task<UserNote> UserNote_Create(string itemUri, UserNote userNote, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);
      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      // The note object is sent together with its item URI, and the server's UserNote is returned.
      CreateUserNoteRequest request = new CreateUserNoteRequest() {
        ItemUri = itemUri,
        UserNote = userNote
      };

      return await client.UserNote_Create(request, callContext);
    }

    /// <summary>
    /// Also marked obsolete as an error, pointing callers to ItemNotes_List.
    /// </summary>
    [Obsolete("Replaced by ItemNotes_List, Will be removed 2026.1", true)]
    public async Task<List<UserNote>> UserNote_Read(string itemUri, long? commentId, int? pageSize, int? pageNum, IHierarchyProviderState state) {
      var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();

      var callCreds = CreateCallCredentials(state);
      var callContext = CreateCallContext(default, state?.CancellationToken ?? default, callCreds);

      // The comment id and the paging values are nullable and are sent as given, so the server's
      // defaults apply to any value left null.
      ReadUserNoteRequest request = new ReadUserNoteRequest() {
        ItemUri = itemUri,
        CommentId = commentId,
        PageSize = pageSize,
        PageNum = pageNum
      };

      return await client.UserNote_Read(request, callContext);
    }

  }
}
