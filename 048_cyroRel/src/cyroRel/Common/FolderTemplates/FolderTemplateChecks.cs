/*
 * Adapts IAllowedChecks to the folder template scope. Each check passes the template with one
 * value from the current scope: the element type for creating below, or the current user id for
 * using, editing or deleting.
 */
using Nornenia.Unify.Common.FolderTemplates;

namespace cyroRel.Common.FolderTemplates;


/// <summary>
/// Responsible for checking conditions that are not checkable by e.g. XAML binding
/// </summary>
public class FolderTemplateChecks : IFolderTemplateChecks
{
    #region Dependencies

    private IAllowedChecks AllowedChecks { get; }

    #endregion

    public FolderTemplateChecks(IAllowedChecks allowedChecks)
    {
        // A null dependency fails here, at construction, instead of at the first check.
        AllowedChecks = allowedChecks ?? throw new ArgumentNullException(nameof(allowedChecks));
    }

    public bool CanCreateBelow(FolderTemplate t, IFolderTemplateCurrentElementScope info) => AllowedChecks.CanCreateBelow(t, info.ElementType);
    public bool IsAllowedToUse(FolderTemplate t, IFolderTemplateCurrentElementScope info) => AllowedChecks.IsAllowedToUse(t, info.CurrentUserId);
    public bool IsAllowedToEditOrDelete(FolderTemplate t, IFolderTemplateCurrentElementScope info) => AllowedChecks.IsAllowedToEditOrDelete(t, info.CurrentUserId);
}
