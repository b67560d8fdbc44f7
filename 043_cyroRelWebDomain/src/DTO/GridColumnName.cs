namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Columns whose width is calculated from their content in a special way. The names are those the server adds to or
/// keeps out of lists (FieldViewSettingsExtensions, SearchService, FolderService); GridColumnExtensions compares column
/// names with them by nameof.
/// </summary>
public enum GridColumnName
{
    ExtensionIcon,
    IconItemStatus
}
