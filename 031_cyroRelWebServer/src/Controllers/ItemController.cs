/*
 * Exposes the authorized item endpoints under "__api/Item" and forwards each request to an
 * injected service. The document, folder, form and item-context services are required. The share,
 * reminder, note, template and subscription services are optional, and their endpoints return a
 * fixed default (an empty object or list, false, -1 or null) when the service is absent.
 * Item-level operations (activity, delete, restore, transfer, lock, unlock, folder URI) first call
 * documentService.IsDoc and then route to either the document or the folder service, so one URI
 * parameter serves both kinds of item. The controller keeps no per-request state beyond these
 * services and a static logger.
 */
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Serilog;

namespace cyroRel.Web.Server.Controllers;

[ApiController]
[Route("__api/[controller]")]
[Authorize]
[EnableCors("CorsPolicy")]
[Produces("application/json")]
public class ItemController : Controller {
	/// <summary>
	/// Static, so one logger tagged with this controller type is shared by every request instance.
	/// </summary>
	private static readonly Serilog.ILogger logger = Log.ForContext<ItemController>();

	/// <summary>
	/// Nullable fields mark optional features; every endpoint that uses one of them checks for null
	/// before calling it.
	/// </summary>
	private readonly ITemplateService? templateService;
	private readonly IFolderService folderService;
	private readonly IDocumentService documentService;
	private readonly INoteService? noteService;
	private readonly IReminderService? reminderService;
	private readonly ISubscriptionService? subscriptionService;
	private readonly IFormService formService;
	private readonly IShareService? shareService;
	private readonly IItemContextService itemContextService;

	/// <summary>
	/// The optional parameters default to null, so the dependency container can still build the
	/// controller when those services are not registered.
	/// </summary>
	public ItemController(
		IDocumentService documentService, 
		IFolderService folderService, 
		IFormService formService, 
		IItemContextService itemContextService, 
		IShareService ? shareService = null, 
		IReminderService ? reminderService = null, 
		INoteService ? noteService = null, 
		ITemplateService ? templateService = null,
		ISubscriptionService? subscriptionService = null) {
		this.templateService = templateService;
		this.folderService = folderService;
		this.documentService = documentService;
		this.noteService = noteService;
		this.reminderService = reminderService;
		this.subscriptionService = subscriptionService;
		this.formService = formService;
		this.shareService = shareService;
		this.itemContextService = itemContextService;
	}

	/// <summary>
	/// Получение списка форматов объекта
	/// </summary>
	/// <param name="itemUri">UID объекта учета</param>
	/// <param name="isOfflineSync">Признак синхронизации из offline</param>
	/// <param name="cancellationToken"></param>
	/// <returns></returns>
	[HttpGet("form")]
	public Task<FormResultDTO> GetForm([FromQuery] string itemUri, [FromHeader(Name = "x-wb-sync")] bool isOfflineSync,
		CancellationToken cancellationToken = default) =>
		formService.GetForm(itemUri, isOfflineSync, cancellationToken);

	/// <summary>
	/// Сохранение формата объекта
	/// </summary>
	/// <param name="dto">Результат сохранения формата</param>
	/// <param name="cancellationToken"></param>
	/// <returns>Флаг успешного сохранения</returns>
	[HttpPost("form")]
	public Task<bool> SaveForm([FromBody] SaveFormRequestDTO dto, CancellationToken cancellationToken = default) =>
		formService.SaveForm(dto, cancellationToken);

	/// <summary>
	/// Получение списока значений переменной
	/// </summary>
	/// <param name="lookupValuesRequestDTO">Запрос</param>
	/// <param name="cancellationToken"></param>
	/// <returns>Список значений</returns>
	[HttpPost("form/lookup")]
	public Task<LookupValuesResultDTO> GetLookupValues(
		[FromBody] GetLookupValuesRequestDTO lookupValuesRequestDTO,
		CancellationToken cancellationToken = default) =>
		formService.GetLookupValues(lookupValuesRequestDTO, cancellationToken);

	/// <summary>
	/// Последние значения лукапов, от которых есть зависимость у текущего
	/// </summary>
	/// <param name="lookupDependenciesRequestDTO">Запрос</param>
	/// <param name="cancellationToken"></param>
	/// <returns>Список значений</returns>
	[HttpPost("form/lookup/dependencies")]
	public Task<IEnumerable<CurrentLookupValuesDTO>> GetLookupDependencies(
		[FromBody] GetLookupDependenciesRequestDTO lookupDependenciesRequestDTO,
		CancellationToken cancellationToken = default) =>
		formService.GetLookupDependencies(lookupDependenciesRequestDTO, cancellationToken);

	/// <summary>
	/// Проверка данных формы
	/// </summary>
	/// <param name="dto">Входные параметры</param>
	/// <param name="cancellationToken"></param>
	/// <returns>Список ошибок</returns>
	[HttpPost("form/validate")]
	[ResponseCache(Location = ResponseCacheLocation.None,
		Duration = 0,
		NoStore = true)]
	public Task<Dictionary<string, string>> ValidateForm(
		[FromBody] ValidateFormRequestDTO dto,
		CancellationToken cancellationToken = default) =>
		formService.ValidateForm(dto, cancellationToken);


	/// <summary>
	/// Without a template service this returns an empty flows DTO rather than an error; the
	/// direction defaults to the "in" flows.
	/// </summary>
	[HttpGet("flows")]
	public Task<ItemFlowsConfigDTO> GetItemFlows(string itemUri,
		ItemFlowConfig.ItemFlowDirection dir = ItemFlowConfig.ItemFlowDirection.@in,
		CancellationToken cancellationToken = default) {
		if (templateService == null)
			return Task.FromResult(new ItemFlowsConfigDTO());
		return templateService.GetItemFlows(itemUri, dir, cancellationToken);
	}

	/// <summary>
	/// Returns an empty form result when no template service is configured, mirroring GetItemFlows.
	/// </summary>
	[HttpGet("flows/form")]
	public Task<FormResultDTO> GetTemplateForm(ItemFlowConfig.ItemFlowTemplateType templateType, string templateId,
		string itemUri, string fileId, CancellationToken cancellationToken = default) {
		if (templateService == null)
			return Task.FromResult(new FormResultDTO());
		return templateService.GetTemplateForm(templateType, templateId, itemUri, fileId, cancellationToken);
	}

	/// <summary>
	/// Returns false when subscriptions are not configured, which is the same value a failed
	/// subscription would produce.
	/// </summary>
	[HttpPut("subscribe")]
	public Task<bool> SubscribeItem([FromBody] SubscribeRequestDTO subscribeRequest, CancellationToken cancellationToken = default) {
	    if (subscriptionService == null)
		    return Task.FromResult(false);
	    return subscriptionService.SubscribeItem(subscribeRequest, cancellationToken);
    }

	[HttpGet("subscribed")]
	public Task<SubscribeResponseDTO>? IsSubscribedBy(string itemUri, CancellationToken cancellationToken = default) {
		// Without a subscription service this returns a completed task holding null, so the
		// framework still has a task to await.
		if (subscriptionService == null)
			return Task.FromResult<SubscribeResponseDTO>(null!);
		return subscriptionService.IsSubscribedBy(itemUri, cancellationToken);
    }

	/// <summary>
	/// Removes one subscription link by its id within the item; returns false without a
	/// subscription service.
	/// </summary>
	[HttpDelete("subscribeById")]
	public Task<bool> UnsubscribeById(int linkID, string itemUri, CancellationToken cancellationToken = default) {
		if (subscriptionService == null)
			return Task.FromResult(false);
		return subscriptionService.UnsubscribeById(linkID, itemUri, cancellationToken);
    }


	/// <summary>
	/// Removes the item's subscription as a whole, unlike UnsubscribeById, which targets a single
	/// link.
	/// </summary>
	[HttpDelete("subscribe")]
	public Task<bool> UnsubscribeItem(string itemUri, CancellationToken cancellationToken = default) {
		if (subscriptionService == null)
			return Task.FromResult(false);
		return subscriptionService.UnsubscribeItem(itemUri, cancellationToken);
    }
    

	/// <summary>
	/// Builds one timeline: the activities of the document or folder, followed by the item's notes,
	/// then ordered by Date ascending.
	/// </summary>
	[HttpGet("activity")]
	public async Task<ActivitiesDTO> GetItemActivities(string itemUri, CancellationToken cancellationToken = default) {
		logger.Information("GetActivities {itemUri}", itemUri);
		// A single IsDoc lookup picks the source; any item that is not a document is treated as a
		// folder.
		var isDoc = await documentService.IsDoc(itemUri, cancellationToken);
		var response = isDoc
			? await documentService.GetDocActivities(itemUri, cancellationToken)
			: await folderService.GetFolderActivities(itemUri, cancellationToken);

		// Notes are merged in only when a note service exists; otherwise the timeline holds only
		// document or folder activities.
		if (noteService != null)
			response.Items = response.Items.Concat(await noteService.GetItemNotes(itemUri, cancellationToken));

		// OrderBy is stable, so an activity and a note that share the same Date keep their order:
		// the activity comes first because notes were concatenated after it.
		response.Items = response.Items.OrderBy(a => a.Date);
		
		return response;
	}

	/// <summary>
	/// Удаление объекта учета
	/// </summary>
	/// <param name="itemUri">UID объекта учета</param>
	/// <param name="cancellationToken"></param>
	/// <returns>Success?</returns>
	[HttpDelete]
	public async Task<bool> DeleteItem(string itemUri, CancellationToken cancellationToken = default) {
		// Resolves the item kind first so the same endpoint deletes either a document or a folder.
		var isDoc = await documentService.IsDoc(itemUri, cancellationToken);
		return isDoc
			? await documentService.DeleteDoc(itemUri, cancellationToken)
			: await folderService.DeleteFolder(itemUri, cancellationToken);
	}

	/// <summary>
	/// Удаление объекта учета с возможностью восстановления
	/// </summary>
	/// <param name="itemUri">UID объекта учета</param>
	/// <param name="cancellationToken"></param>
	/// <returns>Success?</returns>
	[HttpDelete("deleteDefinite")]
	public async Task<bool> DeleteDefiniteItem(string itemUri, CancellationToken cancellationToken = default) {
		// Same kind-based routing as DeleteItem, but it calls the "Definite" deletion methods of
		// each service.
		var isDoc = await documentService.IsDoc(itemUri, cancellationToken);
		return isDoc
			? await documentService.DeleteDocDefinite(itemUri, cancellationToken)
			: await folderService.DeleteFolderDefinite(itemUri, cancellationToken);
	}

	/// <summary>
	/// Восстановление из удаленных
	/// </summary>
	/// <param name="request">Request</param>
	/// <param name="cancellationToken"></param>
	/// <returns>Success?</returns>
	[HttpPut("restore")]
	public async Task<bool> RestoreItem([FromBody] RestoreItemRequestDTO request,
		CancellationToken cancellationToken = default) {
		// The request body must be present because its ItemUri decides which service restores the
		// item.
		ArgumentNullException.ThrowIfNull(request, nameof(request));

		// The whole request object, not just the URI, is passed on to the chosen service.
		var isDoc = await documentService.IsDoc(request.ItemUri, cancellationToken);
		return isDoc
			? await documentService.RestoreDoc(request, cancellationToken)
			: await folderService.RestoreFolder(request, cancellationToken);
	}

	/// <summary>
	/// Returns an empty list when reminders are not configured, so clients can still iterate the
	/// result.
	/// </summary>
	[HttpGet("reminders")]
	public Task<List<ReminderDTO>> GetReminders(string itemUri, CancellationToken cancellationToken = default) {
		if (reminderService == null)
			return Task.FromResult(new List<ReminderDTO>());
		return reminderService.GetReminders(itemUri, cancellationToken);
	}

	/// <summary>
	/// Returns -1 without a reminder service; otherwise the service's integer result for the
	/// created or updated reminder is returned.
	/// </summary>
	[HttpPost("reminder")]
	public Task<int> UpsertReminder([FromBody] ReminderDTO reminderRequest, CancellationToken cancellationToken = default) {
		if (reminderService == null)
			return Task.FromResult(-1);
		return reminderService.UpsertReminder(reminderRequest, cancellationToken);
	}
	
	/// <summary>
	/// Both the reminder id and the item URI are passed on to the service.
	/// </summary>
	[HttpDelete("reminder")]
	public Task<bool> DeleteReminder(int reminderId, string itemUri, CancellationToken cancellationToken = default) {
		if (reminderService == null)
			return Task.FromResult(false);
		return reminderService.DeleteReminder(reminderId, itemUri, cancellationToken);
	}

	/// <summary>
	/// With no share service, the ?. operator yields a null task, and ?? swaps in a completed task
	/// holding null.
	/// </summary>
	[HttpGet("share")]
	public Task<ShareDTO?> GetShare(string itemUri, CancellationToken cancellationToken = default) =>
		shareService?.GetShare(itemUri, cancellationToken) ?? Task.FromResult<ShareDTO?>(null);

	[HttpPost("share")]
	public Task<bool> AddShare([FromBody] ShareDTO shareRequest, CancellationToken cancellationToken = default) =>
		shareService?.AddShare(shareRequest, cancellationToken) ?? Task.FromResult(false);
	
	[HttpPut("share")]
	public Task<bool> UpdateShare([FromBody] ShareDTO shareRequest, CancellationToken cancellationToken = default) =>
		shareService?.UpdateShare(shareRequest, cancellationToken) ?? Task.FromResult(false);

	/// <summary>
	/// Streams a generated share message as a downloadable file named "cyroRel.Share.eml"; responds
	/// 404 if the share service is absent or returns no stream.
	/// </summary>
	[HttpPost("share/download")]
	public async Task<ActionResult> DownloadShare([FromBody] ShareDTO shareRequest, CancellationToken cancellationToken = default) {
		ArgumentNullException.ThrowIfNull(shareRequest, nameof(shareRequest));
		// A missing principals collection is replaced with an empty one before the request reaches
		// the service.
		shareRequest.Principals ??= [];

		// The ?? fallback lets one await cover both cases: a missing service and a service that
		// returns null.
		var content = await (shareService?.DownloadShare(shareRequest, cancellationToken) ?? Task.FromResult<Stream?>(null));
		if (content == null)
			return new NotFoundResult();

		const string contentName = "cyroRel.Share.eml";
		const string contentType = "application/vnd.ms-outlook";
		// The fixed name contains only unreserved characters, so escaping leaves it unchanged; the
		// escaping only matters if the name is changed.
		var encodedName = Uri.EscapeDataString(contentName);
			
		// Inline = false makes the header disposition "attachment", so browsers save the file
		// instead of displaying it.
		var cd = new System.Net.Mime.ContentDisposition()
		{
			FileName = encodedName,
			Inline = false,
			Size = content.Length
		};
		// Adds an RFC 5987 style "filename*" parameter after the plain filename for clients that
		// read UTF-8 encoded names.
		Response.Headers.Add("Content-Disposition", cd + "; filename*=UTF-8''" + encodedName);
		Response.ContentLength = content.Length;

		// FileStreamResult writes the stream to the response and disposes it afterwards.
		return new FileStreamResult(content, contentType);
	}

	/// <summary>
	/// A null request or null lists reach the service as null arrays; only a missing share service
	/// short-circuits to null.
	/// </summary>
	[HttpPost("share/unique")]
	public Task<string[]?> GetShareUniqueName([FromBody] ShareUniqueRequestDTO request, CancellationToken cancellationToken = default) =>
		shareService?.GetShareUniqueName(request?.ItemUris?.ToArray(), request?.WebDavNames?.ToArray(), cancellationToken)
		?? Task.FromResult<string[]?>(null);

	/// <summary>
	/// Same null propagation as GetShareUniqueName, using the item URIs and the format ids.
	/// </summary>
	[HttpPost("share/context")]
	public Task<ShareContextDTO?> GetShareContext([FromBody] ShareContextRequestDTO request, CancellationToken cancellationToken = default) =>
		shareService?.GetShareContext(request?.ItemUris?.ToArray(), request?.FormatIds?.ToArray(), cancellationToken)
		?? Task.FromResult<ShareContextDTO?>(null);

	/// <summary>
	/// Returns false when sharing is not configured.
	/// </summary>
	[HttpDelete("share")]
	public Task<bool> DeleteShare(string itemUri, CancellationToken cancellationToken = default) =>
		shareService?.DeleteShare(itemUri, cancellationToken) ?? Task.FromResult(false);

	/// <summary>
	/// Like IsSubscribedBy, this returns a completed task holding null when there is no note
	/// service.
	/// </summary>
	[HttpGet("note")]
	public Task<ActivityDTO>? GetNote(string itemUri, int noteId, CancellationToken cancellationToken = default) {
		if (noteService == null)
			return Task.FromResult<ActivityDTO>(null!);
		return noteService.GetNote(itemUri, noteId, cancellationToken);
	}

	/// <summary>
	/// Adds the note through the service and returns what the service produces; null without a note
	/// service.
	/// </summary>
	[HttpPost("note")]
	public Task<ActivityDTO>? AddNote([FromBody] ActivityDTO dto, CancellationToken cancellationToken = default) {
		if (noteService == null)
			return Task.FromResult<ActivityDTO>(null!);
		return noteService.AddNote(dto, cancellationToken);
	}

	/// <summary>
	/// Same null fallback as AddNote when notes are not configured.
	/// </summary>
	[HttpPut("note")]
	public Task<ActivityDTO>? UpdateNote([FromBody] ActivityDTO dto, CancellationToken cancellationToken = default) {
		if (noteService == null)
			return Task.FromResult<ActivityDTO>(null!);
		return noteService.UpdateNote(dto, cancellationToken);
	}

	/// <summary>
	/// Returns false when notes are not configured.
	/// </summary>
	[HttpDelete("note")]
	public Task<bool> DeleteNote(string itemUri, int noteId, CancellationToken cancellationToken = default) {
		if(noteService == null)
			return Task.FromResult(false);
		return noteService.DeleteNote(itemUri, noteId, cancellationToken);
	}

	/// <summary>
	/// The transfer request carries the ItemUri that selects the document or folder service.
	/// </summary>
	[HttpPost("transfer")]
	public async Task<bool> TransferItem([FromBody] TransferItemDTO transferRequest, CancellationToken cancellationToken = default) {
		ArgumentNullException.ThrowIfNull(transferRequest, nameof(transferRequest));

		var isDoc = await documentService.IsDoc(transferRequest.ItemUri, cancellationToken);
		return isDoc
			? await documentService.TransferDoc(transferRequest, cancellationToken)
			: await folderService.TransferFolder(transferRequest, cancellationToken);
	}

	/// <summary>
	/// Delegates directly, with no routing by kind, because the item-context service receives the
	/// whole request.
	/// </summary>
	[HttpPost("context")]
	public async Task<ItemContextResponseDTO> GetItemContext([FromBody] ItemContextRequestDTO request, CancellationToken cancellationToken = default) {
		var result = await itemContextService.GetContextInfo(request, cancellationToken);
		return result;
	}

	/// <summary>
	/// A null body is rejected before the lookup, because its ItemUri is needed to pick the
	/// service.
	/// </summary>
	[HttpPut("lock")]
	public async Task<bool> Lock([FromBody] LockRequestDTO lockRequest, CancellationToken cancellationToken = default) {
		ArgumentNullException.ThrowIfNull(lockRequest, nameof(lockRequest));

		var isDoc = await documentService.IsDoc(lockRequest.ItemUri, cancellationToken);
		return isDoc
			? await documentService.Lock(lockRequest, cancellationToken)
			: await folderService.Lock(lockRequest, cancellationToken);
	}

	/// <summary>
	/// Unlocking takes only the URI; it is routed by kind in the same way as Lock.
	/// </summary>
	[HttpDelete("lock")]
	public async Task<bool> Unlock(string itemUri, CancellationToken cancellationToken = default) {
		var isDoc = await documentService.IsDoc(itemUri, cancellationToken);
		return isDoc
			? await documentService.Unlock(itemUri, cancellationToken)
			: await folderService.Unlock(itemUri, cancellationToken);
	}

	/// <summary>
	/// Получение исходного uri для версии
	/// </summary>
	/// <param name="itemUri"></param>
	/// <returns></returns>
	[HttpGet("folderItemUri")]
	public async Task<string> GetFolderItemUri(string itemUri, CancellationToken cancellationToken = default) {
		// Only documents are mapped to another URI; a folder URI is returned unchanged.
		var isDoc = await documentService.IsDoc(itemUri, cancellationToken);
		if(isDoc)
			return await documentService.GetFolderItemUri(itemUri, cancellationToken);

		return itemUri;
	}
}
