/*
 * Wraps either a directory principal or a Unify user as a bindable list item with a name, a fixed
 * user icon and a localized state text. Name raises change notifications when edited. The
 * principal constructor leaves User null and the deleted flag false.
 */
using System.DirectoryServices.AccountManagement;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Prism.Mvvm;

namespace cyroRel.Forms.Controls.Admin
{
    public class ADUserVisual : BindableBase
    {
        private readonly Principal? _principal;
        private string? _name;
        private readonly bool _deleted;
        /// <summary>
        /// Pack URI prefix into the resources assembly; the icon file name is appended to it.
        /// </summary>
        private const string IconPathRoot = "pack://application:,,,/cyroRel.Resources;Component/Icons/";
        public string IconPath { get; } = "";

        public ADUserVisual(Principal principal)
        {
            _principal = principal;
            _name = principal.Name;
            User = null;
            IconPath = $"{IconPathRoot}User_16.png";
        }

        public ADUserVisual(UnifyUser user)
        {
            _name = user.DisplayName;
            User = user;
            _deleted = user.Deleted;
            IconPath = $"{IconPathRoot}User_16.png";
        }

        public string? Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		public UnifyUser? User { get; }
        
        /// <summary>
        /// Yields the localized deleted or active text in parentheses. An item built from a
        /// principal always shows the active text because _deleted stays false.
        /// </summary>
        public string StateString => $"({(_deleted ? Localization.AdminUserTabUserStateStringDeleted : Localization.AdminUserTabUserStateStringActive)})";
	}
}
