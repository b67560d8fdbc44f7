/*
 * A WPF dialog for creating or editing a folder template's name, description, target folder name,
 * target users and owners. The constructor copies the template's text fields into bindable
 * properties. On load, a background task fetches users and groups from the hierarchy provider,
 * caches them for two minutes, and posts the available list and the template's preselected
 * recipients to the UI thread. IDataErrorInfo validation keeps the create/save command disabled
 * while the name is blank or duplicated. After the dialog closes, UpdateTemplate either writes the
 * edited values back into the template or, with tryRun, only reports whether anything differs.
 */
using Microsoft.Extensions.Logging;
using Nornenia.Unify.Common;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Plugins.CommandAction.DocRevisioning;
using cyroRel.Utils;
using cyroRel.Resources;
using PluginLocalization = cyroRel.Plugins.Localization;

namespace cyroRel.Plugins.CommandAction.FolderTemplates {
    public partial class TemplateEditor : INotifyPropertyChanged, IDataErrorInfo {
        private readonly ObjectCache _memcache;
        private readonly IHierarchyProvider _provider;

        private readonly FolderTemplate _template;
        private readonly FolderTemplate[] _allOtherTemplates;

        public TemplateEditor(IHierarchyProvider provider, bool forCreate, FolderTemplate template, FolderTemplate[] allOtherTemplates) {
            // The window is its own binding source, so XAML bindings resolve against the
            // properties declared below.
            DataContext = this;

            InitializeComponent();

            _provider = provider;
            _memcache = MemoryCache.Default;

            Title = forCreate ? PluginLocalization.FolderTemplates_New_Title : PluginLocalization.FolderTemplates_Edit_Title;
            okButtonText.Text = forCreate ? cyroRel.Plugins.Localization.Button_Create : cyroRel.Plugins.Localization.Button_Save;

            _template = template;

            // In create mode the template is null, so each field starts as an empty string rather
            // than null; validation then reports the name as empty.
            TargetName = template?.Name ?? "";
            TargetDescription = template?.Description ?? "";
            TargetFolderName = template?.TargetFolderName ?? "";

            _allOtherTemplates = allOtherTemplates;
        }

        private void uc_Loaded(object sender, RoutedEventArgs e) {
            // The load runs on a thread-pool thread and is not awaited, so the window stays
            // responsive. Every UI-bound assignment in loadUsers is therefore marshalled through
            // DispatcherHelper.InvokeUi.
            Task.Run(async () => { await loadUsers(); }).ConfigureAwait(false);
        }

        private async Task loadUsers() {
            // The fixed key lives in MemoryCache.Default, so every editor opened while the entry
            // is alive reuses the same result. The sliding expiration renews the two minutes on
            // each read.
            var cacheKey = $"Users.Any";
            var cachedUsers = _memcache.Get(cacheKey) as PrincipalSearchResult;

            if (cachedUsers == null) {
                var options = new PrincipalSearchOptions {
                    IncludeGroups = true,
                    IncludeUsers = true
                };

                var remote = await _provider.UserGroup_ListAsync(options);

                // Only a successful call with a non-null payload is cached. On failure,
                // cachedUsers stays null, the method returns below, and AvailableTargets keeps its
                // initial empty collection.
                if (remote?.OperationResult == HierarchyProviderOperationResult.OK && remote.Result != null) {
                    _memcache.Add(cacheKey, 
                        remote.Result, 
                        new CacheItemPolicy { 
                            SlidingExpiration = TimeSpan.FromMinutes(2) 
                        });
                    cachedUsers = remote.Result;
                }
            }

            if (cachedUsers == null) {
                return;
            }

            // Users are listed first, then groups. A null list of either kind contributes nothing.
            var targets = cachedUsers.Users?.Select(a => new UserOrGroupVisual(a)).ToList() ?? new List<UserOrGroupVisual>();
            if (cachedUsers.Groups != null)
                targets.AddRange(cachedUsers.Groups.Select(a => new UserOrGroupVisual(a)));

            DispatcherHelper.InvokeUi(() => AvailableTargets = targets.ToObservableOrDefault());

            if (_template != null) {
                if (_template.TargetUsers != null) {
                    // Preselection keeps only fetched entries whose RecipientById is in the
                    // template's list. Stored recipients that the provider no longer returns are
                    // not shown.
                    var filtered = GetSelected(targets, _template.TargetUsers).ToObservableOrDefault();
                    DispatcherHelper.InvokeUi(() => TargetUsers = filtered);
                }

                if (_template.Owners != null) {
                    var filtered = GetSelected(targets, _template.Owners).ToObservableOrDefault();
                    DispatcherHelper.InvokeUi(() => TargetOwners = filtered);
                }
            }
        }

        /// <summary>
        /// A null source gives an empty result, and a null selection matches nothing. Membership
        /// uses the equality of MessageRecipientById.
        /// </summary>
        private IEnumerable<UserOrGroupVisual> GetSelected(IEnumerable<UserOrGroupVisual> all, List<MessageRecipientById> selected) {
            return all?.Where(t => selected?.Contains(t.RecipientById) == true) ?? new UserOrGroupVisual[0];
        }

        /// <summary>
        /// The getter builds a new command on each access. CanExecute is true only while the
        /// indexer reports no error for TargetName, and ObservesProperty re-queries it whenever
        /// TargetName raises PropertyChanged.
        /// </summary>
        public Prism.Commands.DelegateCommand Button_Create => new Prism.Commands.DelegateCommand(() => {
                DialogResult = true;
                Close();
            }, () => string.IsNullOrEmpty(this["TargetName"])).ObservesProperty(() => TargetName);

        public cyroRel.Common.WPF.DelegateCommand Button_Cancel => new cyroRel.Common.WPF.DelegateCommand(() => {
            DialogResult = false;
            Close();
        });

        #region Data/notifications

        public string TargetName {
            get => _targetName;
            set => SetProperty(ref _targetName, value);
        }

        public string TargetFolderName {
            get => _targetFolderName;
            set => SetProperty(ref _targetFolderName, value);
        }

        public string TargetDescription {
            get => _targetDescription;
            set => SetProperty(ref _targetDescription, value);
        }

        public ObservableCollection<UserOrGroupVisual> AvailableTargets {
            get => _availableTargets;
            set => SetProperty(ref _availableTargets, value);
        }

        public ObservableCollection<UserOrGroupVisual> TargetUsers {
            get => _targetUsers;
            set => SetProperty(ref _targetUsers, value);
        }

        public ObservableCollection<UserOrGroupVisual> TargetOwners {
            get => _targetOwners;
            set => SetProperty(ref _targetOwners, value);
        }

        public bool IsExtendedVisible {
            get => _isExtendedVisible;
            set => SetProperty(ref _isExtendedVisible, value);
        }

        string _targetName = string.Empty;
        string _targetFolderName = string.Empty;
        string _targetDescription = string.Empty;

        bool _isExtendedVisible;

        ObservableCollection<UserOrGroupVisual> _availableTargets = new ObservableCollection<UserOrGroupVisual>();
        ObservableCollection<UserOrGroupVisual> _targetUsers = new ObservableCollection<UserOrGroupVisual>();
        ObservableCollection<UserOrGroupVisual> _targetOwners = new ObservableCollection<UserOrGroupVisual>();

        #endregion

        #region IDataErrorInfo

        public string Error => null;

        /// <summary>
        /// Only TargetName is validated; every other column returns an empty string, meaning valid.
        /// For example, "   " gives the empty-field error, and " Alpha " gives the duplicate error
        /// when another template is named "alpha".
        /// </summary>
        public string this[string columnName] {
            get {
                var error = string.Empty;

                if (columnName == "TargetName") {
                    if (string.IsNullOrWhiteSpace(TargetName)) {
                        error = cyroRel.Resources.Localization.ValidationError_FieldEmpty;
                    }
                    else if (duplicateName()) {
                        error = cyroRel.Resources.Localization.ValidationError_DuplicateTemplateName;
                    }
                }

                return error;
            }
        }

        /// <summary>
        /// If the array contains the template being edited, that template's unchanged name counts
        /// as a duplicate. A null array never reports a duplicate.
        /// </summary>
        bool duplicateName() {
            if (_allOtherTemplates == null) {
                return false;
            }
            // Both names are trimmed and compared case-insensitively with the invariant culture. A
            // null name on either side trims to null and matches only another null.
            return _allOtherTemplates.Any(a => string.Equals(a.Name?.Trim(), TargetName?.Trim(), StringComparison.InvariantCultureIgnoreCase));
        }
        #endregion

        #region Notifications

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When the new value equals the old one under the default comparer, nothing is stored or
        /// raised. For the collection properties that comparer checks references, so only a
        /// different instance notifies.
        /// </summary>
        protected bool SetProperty<TValue>(ref TValue backingField, TValue newValue, [CallerMemberName] string propertyName = null) {
            if (EqualityComparer<TValue>.Default.Equals(backingField, newValue)) {
                return false;
            }

            backingField = newValue;

            RaisePropertyChanged(propertyName);

            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// The toggle notifies through IsExtendedVisible, which the view uses to show or hide the
        /// extended options.
        /// </summary>
        private void ExtendedOptions_Click(object sender, RoutedEventArgs e) {
            IsExtendedVisible = !IsExtendedVisible;
        }

        /// <summary>
        /// Returns false in create mode, where there is no template to update. With tryRun, it
        /// returns true at the first differing field and leaves the template untouched. Otherwise
        /// it applies every difference and returns whether any was found.
        /// </summary>
        public bool UpdateTemplate(bool tryRun = false) {
            if (_template == null) {
                return false;
            }

            var isDirty = false;

            if (_template?.Name != TargetName) {
                isDirty = true;
                if (tryRun) {
                    return isDirty;
                }

                // The name is compared untrimmed but stored trimmed. For example, "Docs " against
                // a stored "Docs" counts as changed and stores "Docs".
                _template.Name = TargetName?.Trim() ?? "";
            }

            if (_template.Description != TargetDescription) {
                isDirty = true;
                if (tryRun) {
                    return isDirty;
                }
                _template.Description = TargetDescription;
            }

            if (_template.TargetFolderName != TargetFolderName) {
                isDirty = true;
                if (tryRun) {
                    return isDirty;
                }
                _template.TargetFolderName = TargetFolderName;
            }

            // Both sides are sorted with the default comparer before comparing, so order does not
            // matter. For example, selection [B, A] against stored [A, B] is equal and not dirty.
            // A null selection and a null stored list both become empty and are also equal.
            var newUsers = TargetUsers?.Select(a => a.RecipientById).OrderBy(a => a).ToArray() ?? new MessageRecipientById[0];

            if (!newUsers.SequenceEqual((_template.TargetUsers ?? new List<MessageRecipientById>()).OrderBy(a => a))) {
                isDirty = true;
                if (tryRun) {
                    return isDirty;
                }
                // The stored list is replaced with the sorted selection, not merged with it.
                _template.TargetUsers = newUsers.ToList();
            }

            var newOwners = TargetOwners?.Select(a => a.RecipientById).OrderBy(a => a).ToArray() ?? new MessageRecipientById[0];

            // Owners follow the same rule as target users: compared as sorted sequences, with null
            // on either side treated as empty.
            if (!newOwners.SequenceEqual((_template.Owners ?? new List<MessageRecipientById>()).OrderBy(a => a))) {
                isDirty = true;
                if (tryRun) {
                    return isDirty;
                }
                _template.Owners = newOwners.ToList();
            }

            return isDirty;
        }
    }
}
