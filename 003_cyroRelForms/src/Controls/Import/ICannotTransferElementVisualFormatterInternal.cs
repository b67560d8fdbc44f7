using cyroRel.Common;

namespace cyroRel.Forms.Controls.Import;

/// <summary>
/// Formatting per failure kind that stands behind the public formatter.
/// </summary>
public interface ICannotTransferElementVisualFormatterInternal
{
    Task<CannotTransferElementVisual> FormatSecurity(AuthorizeForTransferResult item);
    Task<CannotTransferElementVisual> FormatNotUnique(AuthorizeForTransferResult item);
    Task<CannotTransferElementVisual> FormatDefault(AuthorizeForTransferResult item);
    /// <summary>
    /// Common builder that all failure kinds pass through; deleted carries the breadcrumb parts
    /// that no longer exist.
    /// </summary>
    Task<CannotTransferElementVisual> GetVisual(string elementItemUri, string lastPart, string message, BreadcrumbDataDeletedValues deleted);
}
