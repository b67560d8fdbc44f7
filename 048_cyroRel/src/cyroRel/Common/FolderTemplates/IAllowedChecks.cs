/*
 * Permission checks on a folder template visual, taking the element type or the current user's ID
 * as context.
 */
namespace cyroRel.Common.FolderTemplates
{
    public interface IAllowedChecks
    {
        bool CanCreateBelow(IFolderTemplateVisual t, Nornenia.Unify.Common.ElementType elementType);
        bool IsAllowedToUse(IFolderTemplateVisual t, int currentUserId);
        bool IsAllowedToEditOrDelete(IFolderTemplateVisual t, int currentUserId);
    }
}
