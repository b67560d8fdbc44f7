/*
 * Creates a share for a document or an element from the owner window, a flag for whether the share
 * is new, and the original and edited share info; it returns a string result.
 */
using cyroRel.API;
using System.Windows;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Share;

public interface IShareNotificationsBuilder
{
    HierarchyProviderResult<string> CreateShare(Window owner, bool createNew, DocumentShareInfo originalDocumentShareInfo,DocumentShareInfo docShareInfo);
    
    HierarchyProviderResult<string> CreateShare(Window owner, bool createNew, ElementShareInfo originalDocumentShareInfo, ElementShareInfo docShareInfo);
}
