#pragma warning disable CS8618
using Nornenia.API;
using Nornenia.Unify.Common;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Configuration;

namespace cyroRel.Common.GRPC;

/// <summary>
/// The gRPC route of each call is built as "/{service name}/{method name}", so changing this string
/// or renaming any method below breaks clients already built against the old names. For the same
/// reason, every method name must stay unique in the interface, whatever region it is declared in.
/// </summary>
[Service("cyroRel.Core.Grpc.Api.Authenticated")]
public interface IGrpcApiAuthenticated
{
	#region methods

	/// <summary>
	/// A gRPC request or response has to be a message type, so a bare string or int cannot be
	/// passed. That is why string, int, bool, enum and Guid values are wrapped in StringValue or
	/// SimpleValue&lt;T&gt; throughout this contract. The defaulted CallContext lets callers omit
	/// it; it carries headers and cancellation.
	/// </summary>
	Task<StringValue> GetBreadcrumb(StringValue itemUri, CallContext context = default);

	Task<List<BreadcrumbItem>> GetBreadcrumbPath(StringValue itemUri, CallContext context = default);

	Task<CustomActionList> GetActionsByDepartment(GetActionsByDepartmentRequest request, CallContext context = default);

	Task<CustomActionList> GetActionsMultiple(GetActionsMultipleRequest request, CallContext context = default);

	Task<SimpleValue<int>> ActionCreate(CustomAction customAction, CallContext context = default);

	/// <summary>
	/// A non-generic Task means the response carries no data: the call either completes or fails,
	/// and on the client side a failure shows up as a gRPC exception rather than a return value.
	/// </summary>
	Task ActionDelete(CustomAction customAction, CallContext context = default);

	Task ActionDeleteAll(ActionDeleteAllRequest request, CallContext context = default);

	Task ActionReset(ActionResetRequest request, CallContext context = default);

	Task ActionUpdate(CustomAction customAction, CallContext context = default);

	Task<ListValue<MapValue<string, AnyType>>> DocListGetPageWithLinks(DocListPageRequest request, CallContext context = default);

	Task<SimpleValue<int>> DocListGetCount(DocListGetCountRequest request, CallContext context = default);

	/// <summary>
	/// A gRPC response message itself cannot be null, so a schema that may be missing is returned
	/// inside NullableResponse rather than as a bare DocListSchema.
	/// </summary>
	Task<NullableResponse<DocListSchema>> DocListGetSchema(DocListGetSchemaRequest request, CallContext context = default);

	Task<SimpleValue<int>> DocListGetPositionForSelect(DocListGetPositionForSelectRequest request, CallContext context = default);

	/// <summary>
	/// The method name is part of the wire route, so it must keep its exact spelling, as must the
	/// ElementList counterpart further down and both request type names, for existing clients to
	/// resolve the call.
	/// </summary>
	Task<SimpleValue<int>> DocListGetPostionForJumpTo(DocListGetPostionForJumpToRequest request, CallContext context = default);

	Task<cyroRel.Archive_copy.API.NorneniaDocument> DocumentRetrieveBySearch(DocumentRetrieveBySearchRequest request, CallContext context = default);

	Task<List<HierarchyDocument>> Document_GetWithLinks(StringValue elementItemUri, CallContext context = default);

	Task<List<HierarchyDocument>> GetDocumentsBySearchQuery(Nornenia.Unify.Common.Search.SearchQuery searchQuery, CallContext context = default);

	Task<StringValue> WebDavResolveFullPathToUri(StringValue path, CallContext context = default);

	Task<StringValue> WebDavResolveUriToFullPath(StringValue uri, CallContext context = default);

	/// <summary>
	/// Returns the list of tree items and one document together in a single response, because a
	/// gRPC call can carry only one result message.
	/// </summary>
	Task<Tuple<List<TreeItem>, HierarchyDocument>> GetTreeItemsDownToItemWithDocument(StringValue path, CallContext context = default);

	Task<List<Nornenia.API.Result.WebDavDocument>> WebDavGetDocumentsEx(WebDavGetDocumentsExRequest request, CallContext context = default);

	Task<List<HierarchyDocument>> GetMultipleDocuments(GetMultipleDocumentsRequest request, CallContext context = default);

	Task<List<HierarchyDocument>> GetRelatedDocuments(StringValue hash, CallContext context = default);

	Task<StringValue> GetWebDavUNCPath(StringValue itemUri, CallContext context = default);

	Task<SimpleValue<bool>> DocumentCopyMultiple(DocumentCopyMultipleRequest request, CallContext context = default);

	Task<SimpleValue<bool>> DocumentMoveMultiple(DocumentMoveMultipleRequest request, CallContext context = default);

	Task<List<cyroRel.Archive_copy.API.StorageSchemeInfo>> DocumentListStorageSchemes(StringValue itemTextUri, CallContext context = default);

	Task<NullableResponse<HierarchyDocument>> GetDocument(GetDocumentRequest request, CallContext context = default);

	Task<NullableResponse<MailBoxDocument>> GetMailBoxDocument(StringValue itemUri, CallContext context = default);

	Task<List<MailBoxDocument>> GetMailBoxDocuments(StringValue itemUri, CallContext context = default);

	/// <summary>
	/// The thumbnail bytes come back as a List&lt;byte&gt; inside the response message, so the
	/// whole image arrives in one unary response rather than as a stream.
	/// </summary>
	Task<List<byte>> GetDocumentThumbnail(StringValue textUri, CallContext context = default);

	Task<List<HierarchyDocument>> GetDocumentVersions(StringValue documentItemUri, CallContext context = default);

	Task<ListDocumentVersionsResult> DocumentListVersions(ListDocumentVersionsRequest listDocumentVersions, CallContext context = default);

	Task<cyroRel.Archive_copy.API.NorneniaDocument> DocumentRetrieve(DocumentRetrieveRequest request, CallContext context = default);

	Task DocumentDeleteLogical(List<string> docTextUris, CallContext context = default);

	Task<Nornenia.WCF.DocumentDeleteResult> DocumentDelete(DocumentDeleteRequest request, CallContext context = default);

	Task<NullableResponse<Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem>> DocumentCleanupVersion(DocumentCleanupVersionRequest request, CallContext context = default);

	Task<SimpleValue<bool>> DocumentRestoreVersion(DocumentRestoreVersionRequest request, CallContext context = default);

	Task<StringValue> GetWebDavHttpPath(GetWebDavHttpPathRequest request, CallContext context = default);

	Task DocumentLock(DocumentLockRequest request, CallContext context = default);

	Task DocumentUnlock(StringValue itemTextUri, CallContext context = default);

	Task DocumentRestoreLogical(List<string> docTextUris, CallContext context = default);
	
	/// <summary>
	/// Because the Obsolete attribute's error flag is set, any C# code that calls this member fails
	/// to compile, yet the member is still part of the interface and of the service contract.
	/// </summary>
	[Obsolete("find a new implementation!", true)]
	Task<StringValue> DocumentCreate(DocumentCreateRequest request, CallContext context = default);

	/// <summary>
	/// Together with FileUploadStart and FileUploadPart, this moves file content in several unary
	/// calls, one part per request, unlike the streaming DriveUploadFile. Which part is meant is
	/// carried inside the request messages, not by the signatures.
	/// </summary>
	Task<FileDownloadPartResponse> FileDownloadPart(FileDownloadPartRequest request, CallContext context = default);

	/// <summary>
	/// The first bytes go in as the call's only argument, and the returned NorneniaFileHandle is
	/// the one value this method hands back for the rest of the upload.
	/// </summary>
	Task<NorneniaFileHandle> FileUploadStart(List<byte> data, CallContext context = default);

	Task FileUploadPart(FileUploadPartRequest request, CallContext context = default);

	Task<NullableResponse<Nornenia.WCF.RetrieveAsPdfResult>> DocumentRetrieveAsPdf(RetrieveAsPdfRequest request, CallContext context = default);

	Task DocumentModify(DocumentModifyRequest request, CallContext context = default);

	/// <summary>
	/// DocumentCopy and DocumentMove share the request type DocumentCopyOrMoveRequest and both
	/// return a string, so one request object can be built and sent to either call.
	/// </summary>
	Task<StringValue> DocumentCopy(DocumentCopyOrMoveRequest request, CallContext context = default);

	Task<StringValue> DocumentMove(DocumentCopyOrMoveRequest request, CallContext context = default);

	#region Drive

	/// <summary>
	/// Takes one DriveItemId and returns a list of them, so a single id can resolve to several
	/// entries; an empty list is a valid response.
	/// </summary>
	Task<List<cyroRel.Common.Drive.DriveItemId>> DriveResolveIds(cyroRel.Common.Drive.DriveItemId id, CallContext context = default);

	/// <summary>
	/// Server-streaming call: children arrive one message at a time, and the caller consumes them
	/// with await foreach. Cancelling through the CallContext ends the enumeration early.
	/// </summary>
	IAsyncEnumerable<FileOrFolderMetadata> DriveFindChildren(cyroRel.Common.Drive.DriveItemId id, CallContext context = default);

	/// <summary>
	/// Also server-streaming: notifications are produced for as long as the caller keeps
	/// enumerating, filtered by the ItemUriFilter sent at the start. The filter cannot be changed
	/// without opening a new call.
	/// </summary>
	IAsyncEnumerable<cyroRel.Common.Drive.ChangedNotification> DriveWatchChanges(cyroRel.Common.Drive.ItemUriFilter request, CallContext context = default);

	Task<FileOrFolderMetadata> DriveGetMetadata(cyroRel.Common.Drive.DriveItemId id, CallContext context = default);

	Task<DriveDownloadResponse> DriveDownloadFile(DriveDownloadRequest request, CallContext context = default);

	/// <summary>
	/// Client-streaming call: the caller supplies the chunks as an async sequence, and the single
	/// FileMetadata result is available only after the server has handled the stream.
	/// </summary>
	Task<cyroRel.Common.Drive.FileMetadata> DriveUploadFile(IAsyncEnumerable<DriveUploadFileChunk> data, CallContext context = default);
	#endregion

	#region Repository


	/// <summary>
	/// Create and modify share RepositoryCreateOrModifyItemRequest; which operation runs is decided
	/// by the method called, not by a field in the request.
	/// </summary>
	Task<StringValue> RepositoryCreateItem(RepositoryCreateOrModifyItemRequest request, CallContext context = default);

	Task<StringValue> RepositoryModifyItem(RepositoryCreateOrModifyItemRequest request, CallContext context = default);

	Task<List<HierarchyElement>> GetHierarchyElementChildsWithLinks(StringValue itemUriOrLink, CallContext context = default);

	Task<NullableResponse<List<Nornenia.API.Result.DavHierarchyItem>>> WebDavListHierarchyItemsByUri(StringValue uri, CallContext context = default);

	/// <summary>
	/// The site type enum is wrapped in SimpleValue because an enum alone is not a message; the
	/// same wrapper appears in GetFolderItemsBySiteTypeWithLinks below.
	/// </summary>
	Task<List<HierarchyElement>> GetHierarchyElementsBySiteTypeWithLinks(SimpleValue<HierarchySiteType> siteType, CallContext context = default);

	/// <summary>
	/// AuthorizeForTransfer and AuthorizeAndTransfer take the same AuthorizeForTransferRequest but
	/// return different result types: a list of per-item results versus one combined result.
	/// </summary>
	Task<List<AuthorizeForTransferResult>> AuthorizeForTransfer(AuthorizeForTransferRequest request, CallContext context = default);

	Task<AuthorizeAndTransferResult> AuthorizeAndTransfer(AuthorizeForTransferRequest request, CallContext context = default);

	Task RepositoryLogicalDeleteItem(StringValue itemUri, CallContext context = default);

	Task RepositoryLogicalRestoreItem(StringValue itemUri, CallContext context = default);

	Task<NullableResponse<HierarchyElement>> GetHierarchyElement(StringValue itemUri, CallContext context = default);

	Task<SimpleValue<int>> RepositoryLevelCountItem(StringValue itemUri, CallContext context = default);

	Task<StringValue> RepositoryMoveItem(RepositoryMoveItemRequest request, CallContext context = default);

	Task ItemClearContents(StringValue textUri, CallContext context = default);

	Task<StringValue> MarkItemForDeleteDefinite(StringValue itemUri, CallContext context = default);

	#endregion

	#region GlobalSite

	/// <summary>
	/// Unlike most calls, GlobalSite_Create and GlobalSite_Modify take the GlobalSite entity itself
	/// as the request message instead of a dedicated request type.
	/// </summary>
	Task<StringValue> GlobalSite_Create(GlobalSite newSite, CallContext context = default);
		
	Task GlobalSite_Modify(GlobalSite modifySite, CallContext context = default);

	Task<GlobalSite> GlobalSite_Get(StringValue itemUri, CallContext context = default);

	#endregion

	Task<NullableResponse<ElementFormat>> GetElementFormatByItemUri(StringValue itemURI, CallContext context = default);

	Task<NullableResponse<ElementFormat>> GetElementFormat(SimpleValue<int> formatId, CallContext context = default);

	Task<List<ElementFormatInfo>> ListElementFormatsHierarchy(ListElementFormatsHierarchyRequest request, CallContext context = default);

	Task<List<ElementFormatInfoWithCount>> ListElementFormatsForElement(ListElementFormatsForElementRequest request, CallContext context = default);

	#region Element List

	Task<ListValue<MapValue<string, AnyType>>> ElementListGetPage(ElementListGetPageRequest request, CallContext context = default);

	/// <summary>
	/// Reuses DocListGetCountRequest, as the position calls below reuse the DocList request types,
	/// so the same request classes serve both document lists and element lists.
	/// </summary>
	Task<SimpleValue<int>> ElementListGetCount(DocListGetCountRequest request, CallContext context = default);

	/// <summary>
	/// Unlike DocListGetSchema, the schema is returned unwrapped, so this response has no way to
	/// express "no schema" other than through an error.
	/// </summary>
	Task<DocListSchema> ElementListGetSchema(ElementListGetSchemaRequest request, CallContext context = default);

	Task<SimpleValue<int>> ElementListGetPositionForSelect(DocListGetPositionForSelectRequest request, CallContext context = default);

	Task<SimpleValue<int>> ElementListGetPostionForJumpTo(DocListGetPostionForJumpToRequest request, CallContext context = default);

	#endregion Element List

	#region ItemLink

	Task<SimpleValue<int>> ItemLinkCreate(ItemLinkCreateRequest request, CallContext context = default);

	Task<List<ItemLink>> ItemLinkGetLinksFromSource(ItemLinkGetLinksRequest request, CallContext context = default);

	Task<List<ItemLink>> ItemLinkGetLinksToTarget(ItemLinkGetLinksRequest request, CallContext context = default);

	Task<SimpleValue<int>> ItemLinkDelete(ItemLinkDeleteRequest request, CallContext context = default);

	#endregion ItemLink

	#region UserNote
	/// <summary>
	/// All three UserNote members are compile-time errors for callers through Obsolete; the
	/// ItemNote members below are the ones named in their messages.
	/// </summary>
	[Obsolete("Replaced by ItemNote_Create, Will be removed 2026.1", true)]
	Task<UserNote> UserNote_Create(CreateUserNoteRequest request, CallContext context = default);

	[Obsolete("Replaced by ItemNotes_List, Will be removed 2026.1", true)]
	Task<List<UserNote>> UserNote_Read(ReadUserNoteRequest request, CallContext context = default);

	[Obsolete("Replaced by ItemNote_Modify, Will be removed 2026.1", true)]
	Task<UserNote> UserNote_Modify(ModifyUserNoteRequest request, CallContext context = default);

	Task<cyroRel.Common.Notes.ItemNote> ItemNote_Create(CreateItemNoteRequest request, CallContext context = default);

	Task<cyroRel.Common.Notes.ListItemNotesResult> ItemNotes_List(cyroRel.Common.Notes.ListItemNotesRequest noteRequest, CallContext context = default);

	Task<cyroRel.Common.Notes.ItemNote> ItemNote_Modify(ModifyItemNoteRequest request, CallContext context = default);

	Task<SimpleValue<bool>> ItemNote_Delete(DeleteItemNoteRequest request, CallContext context = default);

	#endregion UserNote

	#region Layout

	Task Layout_Save(LayoutRequest request, CallContext context = default);

	Task<NullableResponse<Layout>> Layout_GetForItemUri(StringValue itemUri, CallContext context = default);

	Task Layout_DeleteAllFormatId(SimpleValue<int> formatId, CallContext context = default);

	/// <summary>
	/// Its only input is the call context, so the request message is empty and anything the call
	/// acts on comes from the call itself.
	/// </summary>
	Task Layout_DeleteAllUser(CallContext context = default);

	#endregion Layout

	#region Lookup
	Task<ListValue<MapValue<string, AnyType>>> LookupGetFilteredMasterLinkRows(LookupGetFilteredMasterLinkRowsRequest request, CallContext context = default);

	Task<List<Nornenia.WCF.LookupUpdateMultipleRows>> LookupUpdateMultipleRows(LookupUpdateMultipleRowsRequest request, CallContext context = default);

	Task<SimpleValue<bool>> LookupDeleteRows(LookupDeleteRowsRequest request, CallContext context = default);

	Task<List<HierarchyCommon.RepositoryField>> LookupGetFields(SimpleValue<int> repositoryId, CallContext context = default);

	Task<ListValue<MapValue<string, AnyType>>> LookupGetRowsFiltered(LookupGetRowsFilteredRequest request, CallContext context = default);
	#endregion Lookup

	#region Misc

	/// <summary>
	/// Declared as nested records inside the interface so they travel with the contract; they are
	/// the request and response messages for WhoAmI.
	/// </summary>
	public record WhoAmIRequest(string Something);
	public record WhoAmIResponse(string UserName);
	
	/// <summary>
	/// The request carries a single string that the contract does not interpret; the response
	/// returns a user name.
	/// </summary>
	Task<WhoAmIResponse> WhoAmI(WhoAmIRequest helloData, CallContext context = default);

	Task<InitProviderResult> Bundle_InitProvider(BundleInitProviderRequest request, CallContext context = default);

	Task<NameUnique> ValidateName(ValidateNameRequest request, CallContext context = default);

	#endregion Misc

	#region MyUserResources

	Task<List<MyUserResource>> GetMyUserResources(GetMyUserResourcesRequest request, CallContext context = default);

	Task<cyroRel.Common.Pagination.UserResourcesQueryResult> GetUserResources(cyroRel.Common.Pagination.UserResourcesQueryRequest request, CallContext context = default);

	#endregion MyUserResources

	#region Notifications

	/// <summary>
	/// Notification messages are addressed by Guid, wrapped in SimpleValue both when deleting and
	/// when returned from the create calls below.
	/// </summary>
	Task DeleteNotificationMessage(SimpleValue<Guid> notificationMessageGuid, CallContext context = default);

	Task<SimpleValue<Guid>> CreateReminderNotificationMessage(Reminder followupEntry, CallContext context = default);

	Task<SimpleValue<Guid>> CreateNotificationMessageRecipientsById(NotificationMessage message, CallContext context = default);

	Task<SimpleValue<Guid>> NotificationSendEmailWithAttachmentDocument(NotificationSendEmailWithAttachmentDocumentRequest request, CallContext context = default);

	#endregion Notifications

	#region PublicData

	Task UserClearPublicData(StringValue key, CallContext context = default);

	Task UserSetPublicData(UserSetPublicDataRequest request, CallContext context = default);

	Task<List<byte>> UserGetPublicData(StringValue key, CallContext context = default);

	#endregion PublicData

	#region Repository

	/// <summary>
	/// Declared in a second region with the same name as the one above; regions have no effect on
	/// the service, and only the method name matters for routing.
	/// </summary>
	Task<List<Nornenia.Unify.WCF.PluginInfo>> GetPluginInfosForVersion(StringValue fileVersion, CallContext context = default);

	#endregion Repository

	#region Security
	/// <summary>
	/// Unlike most calls, the members in this Security region and the User region below have no
	/// default for CallContext, so every caller must pass one explicitly, for example default.
	/// </summary>
	Task<PrincipalSearchResult> UserListPrincipals(PrincipalSearchOptions searchOptions, CallContext context);

	/// <summary>
	/// Takes the same PrincipalSearchOptions as UserListPrincipals but streams results as a
	/// sequence of PrincipalSearchResult messages instead of returning one.
	/// </summary>
	IAsyncEnumerable<PrincipalSearchResult> UserListPrincipalsStream(PrincipalSearchOptions searchOptions, CallContext context);

	#endregion Security

	#region User

	/// <summary>
	/// UserGetById returns UserDetails unwrapped, while GroupGetById and UserGetByName wrap theirs
	/// in NullableResponse.
	/// </summary>
	Task<UserDetails> UserGetById(SimpleValue<int> userId, CallContext context);

	Task<NullableResponse<GroupDetails>> GroupGetById(SimpleValue<int> groupId, CallContext context);

	Task<NullableResponse<UserDetails>> UserGetByName(StringValue userName, CallContext context);

	Task<SimpleValue<bool>> UserGroup_IsUserInGroup(UserGroup_IsUserInGroupRequest request, CallContext context);

	Task<NullableResponse<UserDetails>> User_AddExternal(User_AddExternalRequest request, CallContext context);

	Task<SimpleValue<bool>> UserIsEmailUniqueForCreate(UserIsEmailUniqueForCreateRequest request, CallContext context);
	#endregion User

	#region Reminders

	Task<List<Reminder>> GetReminders(GetRemindersRequest request, CallContext context = default);

	Task<List<Reminder>> GetRemindersMultiItemUri(GetRemindersMultipleItemUriRequest request, CallContext context = default);

	Task<List<Reminder>> GetRemindersActiveForItemUri(GetRemindersActiveForItemUriRequest request, CallContext context = default);

	Task<SimpleValue<int>> GetRemindersCount(GetRemindersCountRequest request, CallContext context = default);

	Task<SimpleValue<int>> CreateUpdateReminder(Reminder toCreateUpdate, CallContext context = default);

	Task DeleteReminder(DeleteReminderRequest request, CallContext context = default);

	#endregion Reminders

	#region Search

	/// <summary>
	/// The request type name BuildTokenRequest1 is part of the compiled contract and is used as it
	/// stands.
	/// </summary>
	Task<BuildTokenResult> BuildToken(BuildTokenRequest1 request, CallContext context = default);

	Task<SimpleValue<int>> CreateForm(SearchBoxCommon.BasicForm form, CallContext context = default);

	Task DeleteForm(SimpleValue<int> formID, CallContext context = default);

	Task<NullableResponse<Nornenia.Unify.Common.SearchForm>> GetSearchForm(SimpleValue<int> searchFormId, CallContext context = default);

	/// <summary>
	/// GetFormFields and ListSearchFormInfos take no request data, so the request message for each
	/// is empty.
	/// </summary>
	Task<List<FormField>> GetFormFields(CallContext context = default);

	Task<List<SearchFormInfo>> ListSearchFormInfos(CallContext context = default);

	Task UpdateForm(SearchBoxCommon.BasicForm form, CallContext context = default);

	Task<SearchResult> SearchFreeText(Nornenia.Unify.Common.Search.SearchQuery query, CallContext context = default);

	Task<List<Nornenia.Unify.Common.Search.ResultBuckets>> SearchTermsAggregation(SearchTermsAggregationRequest request, CallContext context = default);

	Task<List<TreeItem>> SearchFreeTextLevel(SearchFreeTextLevelRequest request, CallContext context = default);

	Task<List<Nornenia.Unify.Common.Search.SearchResultFormat>> SearchFreeTextFormats(Nornenia.Unify.Common.Search.SearchQuery query, CallContext context = default);

	Task<SearchResultCustom> SearchFreeTextCustom(SearchFreeTextCustomRequest request, CallContext context = default);

	#endregion Search

	#region Security

	/// <summary>
	/// Permission checks answer with a wrapped bool, so a caller gets false, not an error, for a
	/// refused operation as long as the call itself succeeds.
	/// </summary>
	Task<SimpleValue<bool>> IsDocumentOperationAllowed(IsDocumentOperationAllowedRequest request, CallContext context = default);

	Task<SimpleValue<bool>> IsItemOperationAllowed(IsItemOperationAllowedRequest request, CallContext context = default);

	Task<Nornenia.Security.DocumentRightList> DocumentRights(StringValue itemUri, CallContext context = default);

	Task<Nornenia.Security.FolderDocumentRights> HierarchyFolderRights(StringValue itemUri, CallContext context = default);

	Task<NullableResponse<List<string>>> ListAdministrableSites(CallContext context = default);

	Task<Nornenia.Security.AclInfo> RepositoryGetSecurity(StringValue itemUri, CallContext context = default);

	Task<NullableResponse<Nornenia.Security.ExtendedAcl>> RepositoryGetExtendedSecurity(RepositoryGetExtendedSecurityRequest request, CallContext context = default);

	Task RepositoryResetSecurity(StringValue itemUri, CallContext context = default);

	Task<NullableResponse<List<Nornenia.Security.SecurityRule>>> RepositoryGetItemSecurityRules(StringValue itemUri, CallContext context = default);

	Task<NullableResponse<List<Nornenia.Security.SecurityRule>>> RepositoryGetElementFormatSecurityRules(SimpleValue<int> formatId, CallContext context = default);

	Task<NullableResponse<List<Nornenia.Security.AssignedRights>>> RepositoryGetAssignedRights(SimpleValue<int> aclId, CallContext context = default);

	Task RepositorySetSecurity(RepositorySetSecurityRequest request, CallContext context = default);

	Task RepositorySetExtendedSecurity(Nornenia.Security.ExtendedAcl extendedAcl, CallContext context = default);

	Task RepositoryReevaluateSecurity(StringValue itemUri, CallContext context = default);

	Task RepositoryReevaluateFormatRuleSecurity(RepositoryReevaluateFromatRuleSecurityRequest request, CallContext context = default);

	Task<SimpleValue<bool>> RepositoryAssignRules(RepositoryAssignRulesRequest request, CallContext context = default);

	#endregion Security

	#region Share

	Task<List<ElementShareInfo>> GetShareInfosElements(GetShareInfoRequest request, CallContext context = default);

	Task<List<DocumentShareInfo>> GetShareInfosDocuments(GetShareInfoRequest request, CallContext context = default);

	/// <summary>
	/// Takes PagingOptions directly as the request message, so paging is the only input besides the
	/// call context.
	/// </summary>
	Task<Nornenia.Unify.WCF.DocumentLockInfos> DocumentListLocksWithLinks(Nornenia.API.PagingOptions paging, CallContext context = default);

	Task<SimpleValue<bool>> ShareRemove(StringValue shareUri, CallContext context = default);

	Task<StringValue> ShareElement(ShareElementRequest request, CallContext context = default);

	Task<StringValue> ShareDocument(ShareDocumentRequest request, CallContext context = default);

	#endregion Share

	#region SHTemplate

	Task<SimpleValue<bool>> TemplateAdd(TemplateAddOrUpdateRequest request, CallContext context = default);

	Task<NullableResponse<Common.Templates.Template>> TemplateGet(TemplateGetRequest request, CallContext context = default);

	Task<List<string>> TemplateList(CallContext context = default);

	Task<List<string>> TemplateListCultures(StringValue id, CallContext context = default);

	Task<SimpleValue<bool>> TemplateExists(TemplateExistsOrDeleteRequest request, CallContext context = default);

	Task<SimpleValue<bool>> TemplateUpdate(TemplateAddOrUpdateRequest request, CallContext context = default);

	Task<SimpleValue<bool>> TemplateDelete(TemplateExistsOrDeleteRequest request, CallContext context = default);

	Task<Common.Templates.TemplateRenderResult> TemplateRender(Common.Templates.TemplateContext templateContext, CallContext context = default);

	#region Templating

	/// <summary>
	/// This Templating region is nested inside SHTemplate; nesting is purely organisational and
	/// does not change the route.
	/// </summary>
	Task<Common.DocTemplates.CreateDocumentResponse> DocTemplate_CreateDocument(Common.DocTemplates.CreateDocumentRequest request, CallContext context = default);

	#endregion Templating

	#endregion SHTemplate

	#region Other

	/// <summary>
	/// Both the wrapper and the dictionary inside it are nullable, and the dictionary's values may
	/// be null too, so callers must check each level.
	/// </summary>
	Task<NullableResponse<Dictionary<string, string?>?>> CloudItemFind(StringValue itemUri, CallContext context = default);

	Task DeleteItemDependentObjects(StringValue itemUri, CallContext context = default);

	Task<SimpleValue<bool>> UserAddSubscription(UserAddSubscriptionRequest request, CallContext context = default);

	Task<SimpleValue<bool>> UserAddElementLink(UserAddElementLinkRequest request, CallContext context = default);

	Task<SimpleValue<bool>> UserRemoveElementLinkByUri(UserRemoveElementLinkByUriRequest request, CallContext context = default);

	Task RemoveSearchTermFromFavorites(SimpleValue<int> linkId, CallContext context = default);

	Task<List<ElementLink>> UserGetSubscriptions(CallContext context = default);

	Task<SimpleValue<bool>> UserRemoveSubscription(SimpleValue<int> linkId, CallContext context = default);

	Task<SimpleValue<int>> SaveSearchTermAsFavorite(SaveSearchTermAsFavoriteRequest request, CallContext context = default);

	Task<SimpleValue<int>> SaveSearchTermAsRecent(StringValue term, CallContext context = default);

	#endregion Other

	Task<NullableResponse<TreeItem>> GetTreeItem(GetTreeItemRequest request, CallContext context = default);

	Task<List<TreeItem>> GetTreeItems(GetTreeItemsRequest request, CallContext context = default);

	/// <summary>
	/// Reuses DocListPageRequest, the same request type as DocListGetPageWithLinks, but returns
	/// tree items instead of rows of field maps.
	/// </summary>
	Task<List<TreeItem>> GetTreeItemChilds(DocListPageRequest request, CallContext context = default);

	Task<List<TreeItem>> GetTreeItemsDownToItem(GetTreeItemsDownToItemRequest request, CallContext context = default);

	Task<List<TreeItem>> GetSpecialTreeItems(SimpleValue<SpecialTreeItem> type, CallContext context = default);

	Task<List<TreeItem>> GetFolderItemsBySiteTypeWithLinks(SimpleValue<HierarchySiteType> siteType, CallContext context = default);

	#region Workflow

	/// <summary>
	/// The three Workflow calls take only the call context, so their results depend on the call
	/// itself rather than on any request data.
	/// </summary>
	Task<List<WorkflowTask>> Workflow_GetUserTasks(CallContext context = default);

	Task<List<Nornenia.Unify.Common.Workflow>> Workflow_GetUserWorkflows(CallContext context = default);

	Task<SimpleValue<bool>> Workflow_VisibleForUser(CallContext context = default);

	#endregion Workflow

	#endregion methods
}
