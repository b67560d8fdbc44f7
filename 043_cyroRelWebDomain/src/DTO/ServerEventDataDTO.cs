using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Default server event data DTO.
/// </summary>
public class ServerEventDefaultDataDTO : IServerEventData
{
    /// <inheritdoc />
    public int UserId { get; set; }

    /// <summary>
    /// Item URI.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string ItemUri { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServerEventDefaultDataDTO"/> class.
    /// </summary>
    /// <param name="userId">User id.</param>
    /// <param name="itemUri">Item URI.</param>
    public ServerEventDefaultDataDTO(int userId, string itemUri = null)
    {
        // The user id is written out even when zero, while a null item URI is dropped from the
        // JSON.
        UserId = userId;
        // A null item URI is dropped from the serialized output because of the property's
        // NullValueHandling setting.
        ItemUri = itemUri;
    }
}

/// <summary>
/// Server event data DTO for user and form.
/// </summary>
[ExcludeFromCodeCoverage]
public class ServerEventSearchDataDTO : IServerEventData
{
    /// <inheritdoc />
    public int UserId { get; set; }

    /// <summary>
    /// Search form id.
    /// </summary>
    public int FormId { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServerEventSearchDataDTO"/> class.
    /// </summary>
    /// <param name="userId">User id.</param>
    /// <param name="formId">Search form id.</param>
    public ServerEventSearchDataDTO(int userId, int formId)
    {
        // Both ids are plain ints, so they are always serialized, with zero written out as zero.
        UserId = userId;
        FormId = formId;
    }
}

/// <summary>
/// Server event data DTO for item URI and user.
/// </summary>
[ExcludeFromCodeCoverage]
public class ServerEventItemUriDataDTO : IServerEventData
{
    /// <inheritdoc />
    public int UserId { get; set; }

    /// <inheritdoc />
    public string ItemUri { get; set; }

    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string ParentItemUri { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServerEventItemUriDataDTO"/> class.
    /// </summary>
    /// <param name="userId">User id.</param>
    /// <param name="itemUri">Item URI.</param>
    /// <param name="parentItemUri">Parent item URI.</param>
    public ServerEventItemUriDataDTO(int userId, string itemUri, string parentItemUri = null)
    {
        // ItemUri is written out even when null; only the parent URI is dropped when null.
        UserId = userId;
        ItemUri = itemUri;
        ParentItemUri = parentItemUri;
    }
}

/// <summary>
/// Server event data DTO for tasks.
/// </summary>
[ExcludeFromCodeCoverage]
public class ServerEventTaskData : ServerEventItemUriDataDTO
{
    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string WorkflowProvider { get; set; }

    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string WorkflowId { get; set; }

    /// <inheritdoc />
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string ActionName { get; set; }

    /// <inheritdoc />
    public ServerEventTaskData(
        int? userId = null, string itemUri = null, string parentItemUri = null, string workflowId = null,
        string workflowProvider = null, string actionName = null)
        : base(userId ?? -1, itemUri, parentItemUri)
    {
        // Null workflow id and action name are dropped from the JSON by their NullValueHandling
        // setting.
        WorkflowId = workflowId;
        // An empty provider string is treated like null, so the property stays null and is left
        // out of the JSON instead of being sent as an empty string.
        if (!string.IsNullOrEmpty(workflowProvider))
        {
            WorkflowProvider = workflowProvider;
        }

        // A missing user id reaches the base constructor as -1, so the event always carries a
        // numeric UserId.
        ActionName = actionName;
    }

    /// <summary>
    /// The task event of a workflow webhook (031 WebHookController, task shape): the workflow is
    /// the parent, Item the item URI, RootFolder the item's folder, Assignee who the task is for.
    /// </summary>
    public ServerEventTaskData(string ParentId, string Item, string RootFolder, string Assignee)
        : this(itemUri: Item, parentItemUri: RootFolder, workflowId: ParentId)
    {
        this.Assignee = Assignee;
    }

    /// <summary>Whom the task is assigned to; left out of the JSON when null.</summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Assignee { get; set; }
}

/// <summary>
/// Server event data DTO for toasts.
/// </summary>
public class ServerEventToastData : IServerEventData
{
    /// <summary>
    /// Toast ID. It is not set by default, but some external components may use it to hide the toast.
    /// </summary>
    public string ToastId { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the toast should be hidden after the defined amount of time.
    /// </summary>
    /// <remarks>
    /// It does not override the <see cref="ToastId"/> property. Use it if you want to manage it in the external component.
    /// </remarks>
    public bool AutoClose { get; set; } = true;

    /// <summary>
    /// Toast style (can be defined as CSS class name).
    /// </summary>
    public string Style { get; set; }

    /// <summary>
    /// Toast message.
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// Toast icon.
    /// </summary>
    public string Icon { get; set; }

    /// <inheritdoc />
    public int UserId { get; set; }

    /// <summary>
    /// Toast ticks.
    /// </summary>
    public long Timestamp { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServerEventToastData"/> class.
    /// </summary>
    public ServerEventToastData(string message, string icon = null, string style = null, Guid? id = null, int userId = -1)
    {
        // ToastId stays null unless a Guid is given, and AutoClose keeps its default of true.
        Message = message;
        Icon = icon;
        Style = style;
        // A Guid is written in its default hyphenated form, for example
        // "00000000-0000-0000-0000-000000000000" style with 36 characters.
        ToastId = id?.ToString();
        // The default of -1 is the same value the task event uses when no user id is given.
        UserId = userId;
        // This gives Unix epoch milliseconds in UTC: ticks are 100 ns, so subtracting the epoch
        // offset and dividing by 10000 turns ticks into ms, e.g. 1 s past the epoch is 10000000
        // ticks, which becomes 1000.
        Timestamp = (DateTime.UtcNow.Ticks - 621355968000000000) / 10000; // 621355968000000000 is the number of ticks in the epoch
    }
}
