/*
 * Turns one share record into the text and flags that the share list shows in one row. All values
 * are computed once in the constructor and have private setters, so an item does not change after
 * it is built. If the share info is null, every property stays null or false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Nornenia.Unify.CommonItemURI;

using Infragistics.Windows.DataPresenter;
using cyroRel.Common.WPF;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Events;

using Prism.Events;

using Nornenia.Unify.Common;

using cyroRel.Forms.ViewModel;
using cyroRel.Forms.CommandAction;
using cyroRel.Forms.Controls.Preview;

using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Forms.Controls.Share;


namespace cyroRel.Forms.Controls.ShareList
{
    public class ShareListItemViewModel : ViewModelBase
    {
        readonly HierarchyItemShareInfo _hierarchyItemShareInfo;
        readonly UnifyUser[] _userWithPermissions;
        readonly UnifyGroup[] _groupsWithPermissions;

        public string ItemUri { get; private set; } = null;
        public string ShareName { get; private set; } = null;
        public string SharedUntilString { get; private set; } = null;
        public string Breadcrumb { get; private set; } = null;
        public string UserAndGroupNamesWithPermissionsString { get; private set; } = null;
        public bool CanShowPreview { get; private set; } = false;

        public ShareListItemViewModel(HierarchyItemShareInfo hierarchyItemShareInfo,
            IEnumerable<UnifyUser> userWithPermissions, IEnumerable<UnifyGroup> groupsWithPermissions)
        {
            this._hierarchyItemShareInfo = hierarchyItemShareInfo;
            // Null permission sequences become empty arrays, so the name joining below always has
            // something to enumerate.
            this._userWithPermissions = userWithPermissions == null ? new UnifyUser[0] : userWithPermissions.ToArray();
            this._groupsWithPermissions = groupsWithPermissions == null ? new UnifyGroup[0] : groupsWithPermissions.ToArray();

            if (_hierarchyItemShareInfo != null)
            {
                this.ItemUri = _hierarchyItemShareInfo.ItemUri;
                this.ShareName = _hierarchyItemShareInfo.SharedName;
                // Only the date part is compared, so any time on the forever date counts as
                // forever. Other dates use the culture's short date format.
                this.SharedUntilString = _hierarchyItemShareInfo.SharedUntil.Date == HierarchyItemShareInfo.SharedForever.Date ? Localization.Share_Forever :
                    _hierarchyItemShareInfo.SharedUntil.ToShortDateString();

                var userWhitPermissionsVisuals = _userWithPermissions.Select(a => new UserOrGroupVisual(a));
                var groupWhitPermissionsVisuals = _groupsWithPermissions.Select(a => new UserOrGroupVisual(a));

                // User names come first, then group names, joined by ", ". For example, users A
                // and B with group G give "A, B, G"; with no permissions the result is an empty
                // string.
                this.UserAndGroupNamesWithPermissionsString = string.Join(", ", userWhitPermissionsVisuals.Concat(groupWhitPermissionsVisuals).Select(a => a.Name));
                this.Breadcrumb = _hierarchyItemShareInfo.Breadcrumb;
                // Only document shares allow a preview; element shares leave the Preview button
                // disabled.
                this.CanShowPreview = _hierarchyItemShareInfo is DocumentShareInfo;
            }
        }
    }
}
