/*
 * Carries the data for a share notification prompt: the share info of either a document or an
 * element, the principals whose access changed or was added, and whether the share is new. Name,
 * breadcrumb and counts come from the document info when it is present, and otherwise from the
 * element info.
 */
using System;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Share
{
    public class ShareNotificationArguments
    {
        public DocumentShareInfo DocumentShareInfo { get; }
        public ElementShareInfo ElementShareInfo { get; }
        public UserGroupTuple ChangedOrAdded { get; }
        public bool CreateNew { get; }
        public string ShareName => DocumentShareInfo?.SharedName ?? ElementShareInfo?.SharedName;
        public string Breadcrumb => DocumentShareInfo?.Breadcrumb ?? ElementShareInfo?.Breadcrumb;
        /// <summary>
        /// Only a null list falls through: with 2 users and 3 groups this gives 2, and an empty
        /// non-null user list gives 0 even if groups exist.
        /// </summary>
        public int NumChanged => ChangedOrAdded?.Users?.Count ?? ChangedOrAdded?.Groups?.Count ?? 0;
        public int NumTotal
        {
            get
            {
                DocumentShareInfo?.FixMaps();
                ElementShareInfo?.FixMaps();
                // The first non-null map wins, so user and group counts are never summed; with no
                // share info or no maps this gives 0.
                return DocumentShareInfo?.UserDetailsPermissions?.Count
                       ?? DocumentShareInfo?.GroupDetailsPermissions?.Count
                       ?? ElementShareInfo?.UserDetailsPermissions?.Count
                       ?? ElementShareInfo?.GroupDetailsPermissions?.Count
                       ?? 0;
            }
        }
        
        public ShareNotificationArguments(DocumentShareInfo documentShareInfo, UserGroupTuple changedOrAdded, bool createNew)
        {
            DocumentShareInfo = documentShareInfo ?? throw new ArgumentNullException(nameof(documentShareInfo));
            ChangedOrAdded = changedOrAdded;
            CreateNew = createNew;
        }

        public ShareNotificationArguments(ElementShareInfo elementShareInfo, UserGroupTuple changedOrAdded, bool createNew)
        {
            ElementShareInfo = elementShareInfo ?? throw new ArgumentNullException(nameof(elementShareInfo));
            ChangedOrAdded = changedOrAdded;
            CreateNew = createNew;
        }
    }
}
