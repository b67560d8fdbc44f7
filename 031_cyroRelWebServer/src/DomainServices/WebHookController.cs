/*
 * Receives workflow change webhooks by POST, after a signature filter has checked them, and turns
 * each one into a task refresh notification for clients. The first item URI in the payload is
 * secured through the secure params handler. The document service then looks up that item's
 * folder, and its URI is secured the same way. One server event message carrying both is sent
 * through the notification service. The services come in through the constructor and are kept
 * read-only.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Hooks.Client;
using cyroRel.Web.Hooks.Common.Models;
using cyroRel.Web.Server.Helpers.FeatureFilters;
using cyroRel.Web.Secure.DI;
using cyroRel.WF.Abstractions.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace cyroRel.Web.Server.DomainServices;

/// <inheritdoc />
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
[ApiController]
[Route("__api/[controller]")]
[Produces("application/json")]
public class WebHookController : Controller
{
    private readonly INotificationService notificationService;
    private readonly ISecureParamsHandler secureParamsHandler;
    private readonly IDocumentService documentService;

    public WebHookController(
        INotificationService notificationService,
        ISecureParamsHandler secureParamsHandler,
        IDocumentService documentService)
    {
        this.notificationService = notificationService;
        this.secureParamsHandler = secureParamsHandler;
        this.documentService = documentService;
    }

    /// <summary>
    /// The signature filter rejects requests whose signature doesn't match the configured secret before
    /// this action runs.
    /// </summary>
    [HttpPost("ipwf", Name = nameof(WorkflowWebHookReceiver))]
    [ServiceFilter(typeof(WebHookVerifySignatureFilter))]
    [SuppressMessage("Minor Code Smell", "S6967:ModelState.IsValid should be called in controller actions", Justification = "<Pending>")]
    // Unable to properly specify POST body (WebHookPayload<WorkflowChangeWebHookData>, so just wildcard in your workflow event subscription.
    public async Task<IActionResult> WorkflowWebHookReceiver([ModelBinder(BinderType = typeof(WebHookPayloadDataBinder))] WebHookPayload<WorkflowChangeWebHookData> payload)
    {
        // Only the first item URI is used. If the payload, its data or its URI list is null or
        // empty, this yields null, and then Item and RootFolder both stay null.
        var item = payload?.Data?.ItemUris?.FirstOrDefault();

        var sem = new ServerEventMessageDTO
        {
            Item = ServerEventItemType.task,
            Action = ServerEventActionType.refresh,
            Data = new ServerEventTaskData(
                ParentId: payload?.Data?.WorkflowId,
                Item: item == null ? null : HttpContext.SecureItemUri(secureParamsHandler, item),
                RootFolder: item == null ? null : HttpContext.SecureItemUri(secureParamsHandler, await documentService.GetFolderItemUri(item)),
                Assignee: "cyroRelWf")
        };

        // The single message goes out as a one-element collection. Ok follows only after sending
        // completes, and an exception from sending propagates instead.
        await notificationService.SendAsync([
            sem
        ]);

        return Ok();
    }
}
