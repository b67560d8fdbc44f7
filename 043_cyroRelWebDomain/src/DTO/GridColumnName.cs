// The special grid column names GridColumnExtensions compares column names with (by nameof).
// The names are those the server adds to or keeps out of lists (065 FieldViewSettingsExtensions,
// SearchService, FolderService).
namespace cyroRel.Web.Domain.DTO;

/// <summary>Columns whose width is calculated from their content in a special way.</summary>
public enum GridColumnName
{
    ExtensionIcon,
    IconItemStatus
}
