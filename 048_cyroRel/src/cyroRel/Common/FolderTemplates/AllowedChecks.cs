/*
 * Decides whether a user may create an element type below a folder template, use the template, or
 * edit or delete it. Owner and target-user lists mix user and group entries. Users match directly.
 * Groups are checked one by one through the injected access object, whose asynchronous call is run
 * synchronously.
 */
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
namespace cyroRel.Common.FolderTemplates;

public class AllowedChecks : IAllowedChecks
{
    private IFolderTemplateAccess Access { get; }

    public AllowedChecks(IFolderTemplateAccess access)
    {
        Access = access ?? throw new ArgumentNullException(nameof(access));
    }

    public bool CanCreateBelow(IFolderTemplateVisual t, ElementType elementType)
    {
        return HierarchyElement.ChildTypeIsAllowed(elementType, t.ElementType);
    }

    public bool IsAllowedToUse(IFolderTemplateVisual t, int currentUserId)
    {
        // Owners may always use the template, even when the target users leave them out.
        if (t?.Owners is { Count: > 0 } && IsAllowed(t.Owners, currentUserId))
            return true;

        // A null or empty target list lets everyone use the template, as does a null template.
        if (t?.TargetUsers is { Count: > 0 } && !IsAllowed(t.TargetUsers, currentUserId))
            return false;

        return true;
    }

    public bool IsAllowedToEditOrDelete(IFolderTemplateVisual t, int currentUserId)
    {
        if (t?.Owners is { Count: > 0 } && !IsAllowed(t.Owners, currentUserId))
            return false;

        return true;
    }

    bool IsAllowed(List<MessageRecipientById> allowedIds, int currentUserId)
    {
        var allowedUserIds = allowedIds.Where(u => u.Type == RecipientType.User).Select(u => u.Id).ToList();
        if (allowedUserIds.Contains(currentUserId))
            return true;

        var allowedGroupIds = allowedIds.Where(u => u.Type == RecipientType.Group).Select(u => u.Id).ToList();
        foreach (var groupId in allowedGroupIds)
        {
            var isUserInGroup = AsyncHelpers.RunSync(() => Access.IsUserInGroup(currentUserId, groupId));
            // A null answer stops the search and denies, without trying any later groups.
            if (isUserInGroup == null)
                return false;

            if (isUserInGroup == true)
                return true;
        }

        return false;
    }
}
