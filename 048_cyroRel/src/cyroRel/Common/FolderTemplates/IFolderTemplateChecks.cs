/*
 * Permission checks on a FolderTemplate evaluated against the current element scope. It mirrors
 * IAllowedChecks but takes the scope object instead of an element type or user ID.
 */
using cyroRel.Common.FolderTemplates;
using Nornenia.Unify.Common.FolderTemplates;

namespace cyroRel.Common.FolderTemplates
{
    public interface IFolderTemplateChecks
    {
        bool CanCreateBelow(FolderTemplate t, IFolderTemplateCurrentElementScope info);
        bool IsAllowedToUse(FolderTemplate t, IFolderTemplateCurrentElementScope info);
        bool IsAllowedToEditOrDelete(FolderTemplate t, IFolderTemplateCurrentElementScope info);
    }
}
