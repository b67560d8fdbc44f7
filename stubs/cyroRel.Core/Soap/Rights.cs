// Stand-in for the cyroRel.Core server's document services: whether the caller may do an operation on a folder or
// document. The checks read the user's state, the area's administrators and whether the item is deleted, not the item
// rights PATCH v1/rights/item stores: every active user may work on the items of every area, the area's administrators
// alone may change its permissions and formats, and a deleted item may only be read (and is read-only).
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Core.Soap;

public partial class NorneniaWcfOperations
{
    /// <summary>The caller's right on an area or folder (the user parameter names another user; none: the caller).</summary>
    public bool IsItemOperationAllowed(string user, FolderRights right, string itemUri, List<NameValue> properties)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, itemUri);
            var deleted = item.Folder?.Deleted == true || item.Document?.Deleted == true;
            return Allowed(user, item.Area, deleted, right switch
            {
                FolderRights.NoAccess => Kind.None,
                FolderRights.Read or FolderRights.List or FolderRights.Export => Kind.Read,
                FolderRights.ChangePermissions or FolderRights.ChangeFormat or FolderRights.FullAccess => Kind.Administer,
                _ => Kind.Change,
            });
        }
    }

    /// <summary>The caller's right on a document.</summary>
    public bool IsDocumentOperationAllowed(string user, Nornenia.Security.DocumentRights right, string docUri, List<NameValue> properties)
    {
        lock (Store.Sync)
        {
            var item = Items.Get(Store, docUri);
            var document = item.Document ?? throw new SoapFault(cyroRelStatus.NotFoundDocument, $"The item '{docUri}' is no document.");
            var deleted = document.Deleted || item.Folder?.Deleted == true;
            if (right == Nornenia.Security.DocumentRights.IsReadOnly)
                return deleted;
            return Allowed(user, item.Area, deleted, right switch
            {
                Nornenia.Security.DocumentRights.NoAccess => Kind.None,
                Nornenia.Security.DocumentRights.Read or Nornenia.Security.DocumentRights.Export or Nornenia.Security.DocumentRights.ViewContents or Nornenia.Security.DocumentRights.ViewAnnotation or Nornenia.Security.DocumentRights.ViewPdf
                    or Nornenia.Security.DocumentRights.ViewTiff or Nornenia.Security.DocumentRights.DownloadFile or Nornenia.Security.DocumentRights.ShowHistory or Nornenia.Security.DocumentRights.PrintAllowed
                    or Nornenia.Security.DocumentRights.SaveIsAllowed or Nornenia.Security.DocumentRights.CopyIsAllowed or Nornenia.Security.DocumentRights.SendByEmailIsAllowed => Kind.Read,
                Nornenia.Security.DocumentRights.ChangePermission or Nornenia.Security.DocumentRights.FullAccess => Kind.Administer,
                _ => Kind.Change,
            });
        }
    }

    private enum Kind { None, Read, Change, Administer }

    private bool Allowed(string? user, Store.Area area, bool deleted, Kind kind)
    {
        var who = string.IsNullOrEmpty(user) ? Store.FindUser(UserId) : Store.FindUser(user, null, null);
        if (who == null || !who.IsActive || who.DeletionState != "Active")
            return false;
        return kind switch
        {
            Kind.Read => true,
            Kind.Change => !deleted,
            Kind.Administer => !deleted && area.Administrators.Contains(who.Id),
            _ => false,
        };
    }
}
