/*
 * Builds new, unsaved folder templates: the ID stays Guid.Empty, the icon path is looked up from
 * the root folder's element type, and missing recipient lists become empty ones.
 */
using cyroRel.Plugins.CommandAction.FolderTemplates;
using Nornenia.Unify.Common;

namespace cyroRel.Common.FolderTemplates;

/// <summary>
/// Helper class for creating new <see cref="FolderTemplate"/>s
/// </summary>
public class FolderTemplateCreator : IFolderTemplateCreator
{
    public IIconPathFetcher IconPathFetcher { get; }

    public FolderTemplateCreator(IIconPathFetcher iconPathFetcher)
    {
        IconPathFetcher = iconPathFetcher ?? throw new ArgumentNullException(nameof(iconPathFetcher));
    }

    /// <summary>
    /// Null targetUsers or owners become empty lists, since FolderTemplate treats null as invalid
    /// but an empty list as valid.
    /// </summary>
    public FolderTemplate Build(string? name=null, string? description=null, HierarchyElementRecursive? folder=null, string? targetFolderName=null, List<MessageRecipientById>? targetUsers=null, List<MessageRecipientById>? owners=null) =>
        new()
        {
            ID = Guid.Empty,

            Name = name,
            Description = description,

            Folder = folder,
            Icon = IconPathFromElementType(folder?.ElementType),

            TargetFolderName = targetFolderName,
            TargetUsers = targetUsers ?? new(),
            Owners = owners ?? new()
        };

    /// <summary>
    /// Without a folder element type the icon is null, and the fetcher is never called.
    /// </summary>
    private string? IconPathFromElementType(ElementType? elementType) =>
        elementType == null ? null : IconPathFetcher.IconPathFromElementType(elementType.Value);
}
