/*
 * Internal steps for share notifications, mostly overloaded for document and element share info.
 * They pick the users to notify, find changed or added users and groups by comparing original and
 * current permissions, and query the user through dialogs owned by a window.
 */
using System.Windows;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Share;

public interface IShareNotificationsBuilderInternal
{
    UserGroupTuple GetNotificationUsers(Window owner, bool createNew, DocumentShareInfo originalShareInfo, DocumentShareInfo currentShareInfo);
    UserGroupTuple GetNotificationUsers(Window owner, bool createNew, ElementShareInfo originalShareInfo, ElementShareInfo currentShareInfo);
    UserGroupTuple ChangedOrAddedUsersAndGroups(DocumentShareInfo originalShareInfo, DocumentShareInfo currentShareInfo);
    UserGroupTuple ChangedOrAddedUsersAndGroups(ElementShareInfo originalShareInfo, ElementShareInfo currentShareInfo);
    
    /// <summary>
    /// Generic over the principal key and compares two permission dictionaries keyed by it; the
    /// document and element versions differ only in the allowed-actions type.
    /// </summary>
    IEnumerable<T> FindChangedOrAddedPrincipalsForDocuments<T>(Dictionary<T, DocumentAllowedActions> originalPermissions, Dictionary<T, DocumentAllowedActions> currentPermissions);
    IEnumerable<T> FindChangedOrAddedPrincipalsForElements<T>(Dictionary<T, ElementAllowedActions> originalPermissions, Dictionary<T, ElementAllowedActions> currentPermissions);

    /// <summary>
    /// Takes the window and a ShareNotificationArguments bundle rather than a pair of share infos.
    /// </summary>
    UserGroupTuple QueryPrincipalsChanged(Window owner, ShareNotificationArguments arguments);
    
    // Ask if user should be notified
    ShareNotificationResult QueryUser(Window owner, ShareNotificationArguments arguments);
}
