/*
 * Edits user-level notification settings for an item inside a dialog. The settings provider is
 * built on a background thread once the view becomes visible, and until then Loading stays true,
 * which keeps OK disabled. OK is enabled only when the provider exists, loading is done and the
 * provider reports unsaved changes; IsDirtyChanged makes the command re-check this. Saving runs in
 * the background and closes the window with OK on success, and Dispose detaches the handler and
 * disposes the provider through the property setter.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Nornenia.Unify.Common;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Nornenia.Unify.CommonItemURI;
namespace cyroRel.Forms.Controls.AdminFolderWindow
{
    /// <summary>
    /// View model for the AdminFolderWindow.
    /// </summary>
    public class AdminFolderViewModel : ViewModelBase, IDisposable
    {
        #region Private and protected properties

        /// <summary>
        /// Property to store the item the settings belong to
        /// </summary>
        private Nornenia.Unify.CommonItemURI.ItemURI _itemURI;

        /// <summary>
        /// Owner for the failure message boxes.
        /// </summary>
        private AdminFolderWindow _window;
        #endregion Private and protected properties

        /// <summary>
        /// Field closing the window
        /// </summary>
        public Action CloseWindow { get; set; }

        /// <summary>
        /// Field closing the window with OK
        /// </summary>
        public Action CloseWindowOK { get; set; }

        /// <summary>
        /// Command button Ok
        /// </summary>
        public DelegateCommand Button_OK { get; set; }

        /// <summary>
        /// Command button Cancel
        /// </summary>
        public DelegateCommand Button_Cancel { get; set; }

        /// <summary>
        /// Bound to the view's visibility change; the parameter is expected to be a boxed
        /// Visibility.
        /// </summary>
        public ICommand IsVisibleChangedCommand { get; set; }

        private cyroRel.API.SettingsProvider _settingsProvider;

        public AdminFolderViewModel(
            AdminFolderWindow window,
            Nornenia.Unify.CommonItemURI.ItemURI itemURI
            )
        {
            _itemURI = itemURI;

            _window = window;

            // Set up command buttons
            Button_OK = new DelegateCommand(
                Button_OK_Execute,
                Button_OK_CanExecute
                );

            Button_Cancel = new DelegateCommand(
                Button_Cancel_Execute,
                Button_Cancel_CanExecute
                );

            IsVisibleChangedCommand = new DelegateCommand<object>(IsVisibleChangedCommand_Execute);

            // If a User site item exists for the hierarchy, the folder hints are hidden; otherwise
            // they keep their default of visible.
            if (_hierarchyProvider.HasSiteItemSync(Nornenia.Unify.Common.HierarchySiteType.User, _itemURI.HierarchyID))
            {
                FolderHintsVisible = false;
            }

        }

        /// <summary>
        /// Starts true, so OK stays disabled until the provider has loaded.
        /// </summary>
        private bool _loading = true;

        public void IsVisibleChangedCommand_Execute(object p)
        {
            // The cast throws if the parameter is not a Visibility. Only a change to Visible
            // triggers loading, and each such change builds a new provider; the setter disposes
            // the one it replaces.
            if ((Visibility)p == Visibility.Visible)
            {
                
                //Skapa SettingsProvider i en bakgrundstråd
                _ = Task.Run(() =>
                {
                    SettingsProvider = new cyroRel.API.SettingsProvider(
                        _hierarchyProvider,
                        SettingsLevel.User,
                        new SettingsName[] { SettingsName.ApprovalFeedbackNotifications, SettingsName.NotificationsOnAssignment },
                        _itemURI.HierarchyID,
                        _itemURI.GetSiteIdOriginal(),
                        0,
                        _itemURI.ShortItemUrl,
                        null,
                        null,
                        true,
                        true
                        );

                    // Subscribed before Loading is cleared, so every dirty change after loading
                    // reaches the OK command.
                    SettingsProvider.IsDirtyChanged += SettingsProvider_IsDirtyChanged;

                    SetLoading(false);
                    return;
                });
            }
        }

        /// <summary>
        /// Replacing the provider disposes the previous instance unless the same reference is
        /// assigned again, so assigning null disposes the current one.
        /// </summary>
        public SettingsProvider SettingsProvider
        {
            get
            {
                return _settingsProvider;
            }
            set
            {
                SettingsProvider x = _settingsProvider;
                SetProperty(ref _settingsProvider, value);

                if (!ReferenceEquals(x, value))
                {
                    x?.Dispose();
                }
            }
        }

        /// <summary>
        /// Property to indicate if view is loading.
        /// </summary>        
        public bool Loading
        {
            get { return _loading; }
            set
            {
                if (SetProperty(ref _loading, value))
                {
                    Button_OK.RaiseCanExecuteChanged();
                }
            }
        }

        private bool _folderHintsVisible = true;
        public bool FolderHintsVisible
        {
            get
            {
                return _folderHintsVisible;
            }
            set
            {
                SetProperty(ref _folderHintsVisible, value);
            }
        }


        /// <summary>
        /// Makes OK re-check its state whenever the provider's dirty flag flips.
        /// </summary>
        private void SettingsProvider_IsDirtyChanged(object sender, bool e)
        {
            Button_OK.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Marshals onto the UI dispatcher because it is called from background tasks; the Loading
        /// setter then makes OK re-check its state.
        /// </summary>
        private void SetLoading(bool isLoading)
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                return this.Loading = isLoading;
            });
        }

        #region "Public methods"



        /// <summary> Execute method for the Button </summary>
        public void Button_OK_Execute()
        {
            // Disables OK for the duration of the save.
            SetLoading(true);

            _ = Task.Run(async () =>
            {
                //Spara inställningarna i en bakgrundstråd
                if (_settingsProvider != null && _settingsProvider.IsDirty)
                {
                    bool result = await _settingsProvider.Save();

                    if (result)
                    {
                        //Avlsuta på UI-tråden
                        Helper.CurrentDispatcher.Invoke(() =>
                        {
                            CloseWindowOK();
                        });

                        // Returns before SetLoading(false) because the window is closing, so
                        // Loading stays true.
                        return;
                    }
                    else
                    {
                        // A failed save keeps the window open, and OK is re-enabled below so the
                        // user can retry.
                        CommonService.MessageBoxHelper.ShowFailure(_window, Localization.Settings_SaveFailed);
                    }
                }

                SetLoading(false);

            });
        }


        /// <summary> CanExecute method for the Button </summary>
        public bool Button_OK_CanExecute()
        {
            return !Loading && _settingsProvider != null && _settingsProvider.IsDirty;
        }

        /// <summary> Execute method for the Button </summary>
        public void Button_Cancel_Execute()
        {
            CloseWindow();
        }

        /// <summary> CanExecute method for the Button </summary>
        public bool Button_Cancel_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Removes the handler first; setting the property to null then disposes the provider
        /// through the setter.
        /// </summary>
        public void Dispose()
        {
            if (SettingsProvider != null)
            {
                SettingsProvider.IsDirtyChanged -= SettingsProvider_IsDirtyChanged;
            }

            SettingsProvider = null;
        }

        #endregion

    }
}
