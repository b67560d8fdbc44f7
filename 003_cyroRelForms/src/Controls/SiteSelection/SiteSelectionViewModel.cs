/*
 * View model for choosing one of five site areas: global, my, shared, recycle bin and mailbox.
 * InitializeSites resets the selection to NotSet and reads each area's visibility flag from
 * MainViewModel.MainSettingsProvider. The five commands and SelectFirst all go through
 * SelectHierarchySite, which assigns SelectedHierarchySite only when the type changes. That setter
 * mirrors the choice into UIStateService and refreshes the caption. A published SelectFirstSite
 * event triggers SelectFirst, which relies on the flags InitializeSites has already set.
 */
using cyroRel.API.Events;
using cyroRel.Common.WPF;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using System;

namespace cyroRel.Forms.Controls.SiteSelection
{
    public class SiteSelectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts as NotSet. Only the SelectedHierarchySite setter mirrors this field into
        /// UIStateService and the caption.
        /// </summary>
        HierarchySiteType _selectedHierarchySite = HierarchySiteType.NotSet;

        public SiteSelectionViewModel()
        {
            // The subscription is made once per instance and the event payload is ignored.
            _eventAggregator.GetEvent<SelectFirstSite>().Subscribe(
                o => SelectFirst());
        }

        /// <summary>
        /// Fixed priority order. For example, if only the shared area and the mailbox are
        /// installed, SharedSites is chosen. If no flag is set, the selection falls back to NotSet.
        /// </summary>
        void SelectFirst()
        {
            if (IsGlobalSiteInstalled)
                SelectHierarchySite(HierarchySiteType.GlobalSites);
            else if (IsMySiteInstalled)
                SelectHierarchySite(HierarchySiteType.MySites);
            else if (IsSharedSiteInstalled)
                SelectHierarchySite(HierarchySiteType.SharedSites);
            else if (IsRecycleBinInstalled)
                SelectHierarchySite(HierarchySiteType.RecycleBin);
            else if (IsMailBoxInstalled)
                SelectHierarchySite(HierarchySiteType.MailBox);
            else
                SelectHierarchySite(HierarchySiteType.NotSet);
        }

        public void InitializeSites()
        {
            // The selection is reset before the flags are cleared, so UIStateService also receives
            // NotSet whenever a different type was selected.
            SelectHierarchySite(HierarchySiteType.NotSet);
            IsMailBoxInstalled = false;
            IsMySiteInstalled = false;
            IsGlobalSiteInstalled = false;
            IsSharedSiteInstalled = false;
            IsRecycleBinInstalled = false;

            // Without a settings provider, all five flags stay false, so a later SelectFirst picks
            // NotSet.
            if (MainViewModel.MainSettingsProvider != null)
            {
                IsMailBoxInstalled =
                    MainViewModel.MainSettingsProvider.
                        IsVisible(SettingsName.MailBoxAreaVisibility);
                IsMySiteInstalled =
                    MainViewModel.MainSettingsProvider.
                        IsVisible(SettingsName.MySiteAreaVisibility);
                IsGlobalSiteInstalled =
                    MainViewModel.MainSettingsProvider.
                        IsVisible(SettingsName.GlobalSiteAreaVisibility);
                IsSharedSiteInstalled =
                    MainViewModel.MainSettingsProvider.
                        IsVisible(SettingsName.SharedSiteAreaVisibility);
                IsRecycleBinInstalled =
                    MainViewModel.MainSettingsProvider.
                        IsVisible(SettingsName.RecycleBinAreaVisibility);
            }
        }

        /// <summary>
        /// Computed on each read. Bindings learn of changes only through the Notify call in the
        /// SelectedHierarchySite setter.
        /// </summary>
        public string SelectedHierarchySiteCaption =>
            Common.WPF.Localizations.ValueFromHierarchySiteType(_selectedHierarchySite);

        public HierarchySiteType SelectedHierarchySite
        {
            get
            {
                return _selectedHierarchySite;
            }
            set
            {
                SetProperty(ref _selectedHierarchySite, value);

                // This write and the caption notification run on every assignment, even when
                // SetProperty finds the value unchanged. SelectHierarchySite is the guarded way
                // in.
                UIStateService.Instance.SelectedHierarchySiteType = _selectedHierarchySite;

                Notify("SelectedHierarchySiteCaption");
            }
        }

        /// <summary>
        /// Each read of this property, and of the four commands below, builds a new DelegateCommand
        /// instance.
        /// </summary>
        public DelegateCommand GlobalSiteCommand
		{
			get
			{
                return new DelegateCommand(() => { SelectHierarchySite(HierarchySiteType.GlobalSites); });
            }
		}

        public DelegateCommand MySiteCommand
		{
			get
			{
                return new DelegateCommand(() => { SelectHierarchySite(HierarchySiteType.MySites); });
			}
		}

        public DelegateCommand SharedSiteCommand
		{
			get
			{
                return new DelegateCommand(()=> { SelectHierarchySite(HierarchySiteType.SharedSites); });
			}
		}

        public DelegateCommand RecycleBinCommand
		{
			get
			{
                return new DelegateCommand(()=> { SelectHierarchySite(HierarchySiteType.RecycleBin); });
            }
		}

        public DelegateCommand MailBoxCommand
		{
			get
			{
                return new DelegateCommand(()=> { SelectHierarchySite(HierarchySiteType.MailBox); });
			}
		}

		public void SelectHierarchySite(HierarchySiteType newType)
		{
			// Reselecting the current type does nothing, so repeated clicks cause no service write
			// or notifications.
			if (_selectedHierarchySite != newType)
			{
                SelectedHierarchySite = newType;
            }
		}

        /// <summary>
        /// Visibility flags for the site areas. InitializeSites fills them and SelectFirst reads
        /// them to choose a default.
        /// </summary>
        bool _isMailBoxInstalled;
        bool _isMySiteInstalled;
        bool _isGlobalSiteInstalled;
        bool _isSharedSiteInstalled;
        bool _isRecycleBinInstalled;

        public bool IsMailBoxInstalled
        {
            get
            {
                return _isMailBoxInstalled;
            }
            set
            {
                SetProperty(ref _isMailBoxInstalled, value);
            }
        }
        public bool IsMySiteInstalled
        {
            get
            {
                return _isMySiteInstalled;
            }
            set
            {
                SetProperty(ref _isMySiteInstalled, value);
            }
        }
        public bool IsGlobalSiteInstalled
        {
            get
            {
                return _isGlobalSiteInstalled;
            }
            set
            {
                SetProperty(ref _isGlobalSiteInstalled, value);
            }
        }
        public bool IsSharedSiteInstalled
        {
            get
            {
                return _isSharedSiteInstalled;
            }
            set
            {
                SetProperty(ref _isSharedSiteInstalled, value);
            }
        }
        public bool IsRecycleBinInstalled
        {
            get
            {
                return _isRecycleBinInstalled;
            }
            set
            {
                SetProperty(ref _isRecycleBinInstalled, value);
            }
        }
    }

    /// <summary>
    /// Event type with an object payload. The subscriber in this file ignores the payload.
    /// </summary>
    public class SelectFirstSite : MonitorPubSubEvent<object>
    {
    }
}
