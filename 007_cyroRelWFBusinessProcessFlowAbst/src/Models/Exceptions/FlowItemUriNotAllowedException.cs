namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

/// <summary>
/// Exception to thrown when an item uri is not allowed for the flow.
/// </summary>
/// <param name="itemUri">The item uri that is not allowed.</param>
/// <param name="isAdditional">Indicates if the item uri is an additional item uri.</param>
public class FlowItemUriNotAllowedException(string itemUri, bool isAdditional, string? message = null) : Exception(message)
{
    /// <summary>
    /// The item uri that is not allowed.
    /// </summary>
    public string ItemUri { get; set; } = itemUri;

    /// <summary>
    /// Indicates if the item uri is an additional item uri.
    /// </summary>
    public bool IsAdditional { get; set; } = isAdditional;
}
