/*
 * Backs a wizard step where the user picks form fields to show in search results and picks a
 * result layout. Available fields come from the shared FormFieldsFilterViewModel, narrowed by
 * FilterText and the filter's FilterByItemURI flag and sorted by common name. The Add command
 * fetches a result-field definition on a background task, then adds it to the filter on the UI
 * thread. Selected entries can be moved, edited in a dialog on a clone, or removed, and the filter
 * decides which moves and removals are allowed. Adds and removals publish
 * SearchFormFieldsChangedEvent, and filter-change events refresh FilteredFormFields until Dispose
 * unsubscribes.
 */
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.Search.SearchFormWizard;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using CommonServices = cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    public class FormResultSelectionViewModel : ViewModelBase, IDisposable, System.ComponentModel.IDataErrorInfo
    {
        private bool isDisposed;

        #region construction/destruction

        /// <summary>
        /// Marked obsolete as an error, so compiling a call to it fails; it seeds three sample
        /// fields and a filter text so the designer shows a filtered list with an entry already
        /// picked.
        /// </summary>
        [Obsolete("Design time constructor", true)]
        public FormResultSelectionViewModel() :
            this(null, null, new FormFieldsFilterViewModel(), null, null, null)
        {
            SelectedLayout = SearchResultLayout.List;
            Filter.FormFields = new List<FormFieldViewModel>()
            {
                new FormFieldViewModel(new FormField("fieldName1", "fieldCn1")),
                new FormFieldViewModel(new FormField("xieldName2", "fieldCn2")),
                new FormFieldViewModel(new FormField("fieldName3", "fieldCn3")),
            };
            FilterText = "field";
            // Takes the first entry of the filtered, sorted list, or null when the filter text
            // matches nothing.
            SelectedFormField = FilteredFormFields.FirstOrDefault();
        }


        /// <summary>
        /// All five commands are created before any property setter can call RaiseCanExecuteChanged
        /// on them; filter is the only argument checked for null, because every list, move and
        /// remove operation goes through it.
        /// </summary>
        public FormResultSelectionViewModel(SearchFormConfig config, ILocalizationCache localizationCache, FormFieldsFilterViewModel filter, IShowMessageUI showMessage, Serilog.ILogger log, Window owner)
        {
            // The backing field starts at -1, so this assignment counts as a change and runs the
            // setter, which leaves ResultFieldsEnabled false for List.
            SelectedLayout = SearchResultLayout.List;
            Add = new DelegateCommand<object>(Add_Execute, Add_CanExecute);

            Button_Up = new DelegateCommand<object>(Button_Up_Execute, Button_Up_CanExecute);
            Button_Down = new DelegateCommand<object>(Button_Down_Execute, Button_Down_CanExecute);

            Details = new DelegateCommand<object>(Details_Execute, Details_CanExecute);
            Remove = new DelegateCommand<object>(Remove_Execute, Remove_CanExecute);
            Config = config;
            LocalizationCache = localizationCache;
            Filter = filter ?? throw new ArgumentNullException(nameof(filter));
            ShowMessageUI = showMessage;
            _log = log;
            Owner = owner;

            // Any change to the filter's selected fields, including changes made outside this view
            // model, routes to OnUpdateLayout.
            Filter.SelectedFormFieldsCollectionChanged += SearchFormFields_CollectionChanged;
            // ThreadOption.UIThread makes Prism deliver the event on the UI thread, so the
            // FilteredFormFields notification is raised there whichever thread publishes.
            EventAggregatorService.Instance.EventAggregator.GetEvent<FormFieldsFilterChangedEvent>().Subscribe(FormFieldsFilterChangedUI, ThreadOption.UIThread);
        }

        /// <summary>
        /// isDisposed makes repeated calls do nothing, and the event unsubscription runs only when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    EventAggregatorService.Instance.EventAggregator.GetEvent<FormFieldsFilterChangedEvent>().Unsubscribe(FormFieldsFilterChangedUI);
                }
                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion construction/destruction

        ILogger _log { get; }

        public SearchFormConfig Config { get; }
        ILocalizationCache LocalizationCache { get; }
        public FormFieldsFilterViewModel Filter
        {
            get { return _filter; }
            set { SetProperty(ref _filter, value); }
        }
        FormFieldsFilterViewModel _filter;
        private IShowMessageUI ShowMessageUI { get; }
        public Window Owner { get; }
        /// <summary>
        /// Four layout choices, each pairing a SearchResultLayout value with its localized name and
        /// tooltip; the strings are read from Localization when each instance is created.
        /// </summary>
        private List<LayoutInfo> _layouts = new[]
        {
            new LayoutInfo()
            {
                Layout = SearchResultLayout.List,
                Name = Localization.SearchFormWizard_FieldSelection_Layout_List,
                ToolTip = Localization.SearchFormWizard_FieldSelection_Layout_List_ToolTip,
            },
            new LayoutInfo()
            {
                Layout = SearchResultLayout.Grid,
                Name = Localization.SearchFormWizard_FieldSelection_Layout_Grid,
                ToolTip = Localization.SearchFormWizard_FieldSelection_Layout_Grid_ToolTip,
            },
            new LayoutInfo()
            {
                Layout = SearchResultLayout.Map,
                Name = Localization.SearchFormWizard_FieldSelection_Layout_Map,
                ToolTip = Localization.SearchFormWizard_FieldSelection_Layout_Map_ToolTip,
            },
            new LayoutInfo()
            {
                Layout = SearchResultLayout.Calendar,
                Name = Localization.SearchFormWizard_FieldSelection_Layout_Calendar,
                ToolTip = Localization.SearchFormWizard_FieldSelection_Layout_Calendar_ToolTip,
            },
        }.ToList();

        /// <summary>
        /// Show layout list options
        /// </summary>
        public List<LayoutInfo> Layouts
        {
            get { return _layouts; }
            set { this.SetProperty(ref _layouts, value); }
        }


        /// <summary>
        /// Plain item for the layout picker; it raises no property change notifications.
        /// </summary>
        public class LayoutInfo
        {
            public SearchResultLayout Layout { get; set; }
            public string Name { get; set; }
            public string ToolTip { get; set; }
        }

        SearchResultLayout _selectedLayout = (SearchResultLayout)(-1);
        public SearchResultLayout SelectedLayout
        {
            get { return _selectedLayout; }
            set
            {
                if (SetProperty(ref _selectedLayout, value))
                {
                    // Result field selection applies only to Grid: choosing Map sets
                    // ResultFieldsEnabled to false, and choosing Grid sets it to true. The flag is
                    // updated only when the layout actually changes.
                    ResultFieldsEnabled = SearchResultLayout.Grid == _selectedLayout;
                }
            }
        }

        bool _resultFieldsEnabled;
        /// <summary>
        /// The search result fields setting should be enabled only in this case.
        /// </summary>
        public bool ResultFieldsEnabled
        {
            get { return _resultFieldsEnabled; }
            set { SetProperty(ref _resultFieldsEnabled, value); }
        }

        string _filterText;
        public string FilterText
        {
            get { return _filterText; }
            set
            {
                SetProperty(ref _filterText, value);
                // FilteredFormFields is re-announced on every assignment, even when SetProperty
                // finds the value unchanged.
                FormFieldsFilterChangedUI();
            }
        }

        private void FormFieldsFilterChangedUI()
        {
            RaisePropertyChanged(nameof(FilteredFormFields));
        }

        #region FilteredFormFields
        /// <summary>
        /// Rebuilt on each read, so every notification hands bindings a new list. Example:
        /// FilterText " Na " is trimmed and lowercased to "na", which keeps common names such as
        /// "Name" and "Channel" but drops "Date". When FilterByItemURI is set, entries with
        /// ElementFormatFiltered true are then removed, and the result is sorted by
        /// FieldCommonName. Empty or whitespace-only filter text skips the name test.
        /// </summary>
        public List<FormFieldViewModel> FilteredFormFields
        {
            get
            {
                IEnumerable<FormFieldViewModel> pom = Filter.FormFields;
                if (!string.IsNullOrWhiteSpace(FilterText))
                {
                    // A case-insensitive substring test using current-culture lowercasing; ToList
                    // fixes the result before the next step.
                    pom = Filter.FormFields.Where(x => x.FieldCommonName.ToLower().Contains(FilterText.Trim().ToLower())).ToList();
                }
                if (Filter.FilterByItemURI)
                {
                    pom = pom.Where(x => x.ElementFormatFiltered == false).ToList();
                }
                return pom.OrderBy(x => x.FieldCommonName).ToList();
            }
        }

        FormFieldViewModel _selectedFormField;
        public FormFieldViewModel SelectedFormField
        {
            get { return _selectedFormField; }
            set
            {
                SetProperty(ref _selectedFormField, value);
                // Add depends only on whether a field is highlighted, so it is re-queried on every
                // assignment.
                Add.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand<object> Add { get; }
        private bool Add_CanExecute(object o)
        {
            if (SelectedFormField != null)
                return true;

            return false;
        }
        private void Add_Execute(object obj)
        {
            // The command parameter, not SelectedFormField, decides what is added; a parameter of
            // any other type does nothing.
            var formField = obj as FormFieldViewModel;
            if (formField == null)
                return;

            // The lookup runs on a thread-pool task whose result is discarded, so the command
            // returns at once and errors are handled only inside the task.
            _ = Task.Run(async () =>
            {
                try
                {
                    var showMessage = new ShowMessageUiWrapper(ShowMessageUI, Localization.SearchFormWizard_FieldSelection_MessageAddingFormat, formField.FieldName);
                    var toAdd = await SearchFormAttributeWizardViewModel.AddSearchResultField(Config, LocalizationCache, formField, showMessage).ConfigureAwait(false);
                    // Because of ConfigureAwait(false), execution continues off the UI thread, so
                    // the add, the layout update and the change event are marshalled back to it.
                    DispatcherHelper.InvokeUi(() =>
                    {
                        Filter.Add(toAdd);
                        OnUpdateLayout();
                        OnSearchFormFieldsChanged();
                    });
                }
                catch (Exception e)
                {
                    _log.Error(e, "Error in Add_Execute({Argument})", obj);
                    // Failures are logged with the command argument and shown to the user with the
                    // field name, with Owner as the parent window.
                    CommonServices.CommonService.MessageBoxHelper.ShowFailureUI(string.Format(System.Globalization.CultureInfo.CurrentCulture, Localization.SearchFormWizard_FieldSelection_ErrorAddingFormat, formField.FieldName), null, Owner);
                }
                finally
                {
                    // Runs after both success and failure and calls ShowMessageUI with null; the
                    // null-conditional skips the call when no message service was supplied.
                    ShowMessageUI?.ShowMessageUI(null);
                }
            });
        }
        private void SearchFormFields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnUpdateLayout();
        }
        #endregion FilteredFormFields

        #region Selected SearchFormField
        SearchFormAttributeWizardViewModel _selectedSearchFormField;
        public SearchFormAttributeWizardViewModel SelectedSearchFormField
        {
            get { return _selectedSearchFormField; }
            set
            {
                // Remove, Details and both move commands depend on the highlighted entry, so each
                // is re-queried on every change.
                SetProperty(ref _selectedSearchFormField, value);
                Remove.RaiseCanExecuteChanged();
                Details.RaiseCanExecuteChanged();
                Button_Up.RaiseCanExecuteChanged();
                Button_Down.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region Move SearchFormField UpDown
        public DelegateCommand<object> Button_Up { get; }
        private bool Button_Up_CanExecute(object arg)
        {
            return Filter.CanMoveUp(SelectedSearchFormField);
        }
        private void Button_Up_Execute(object obj)
        {
            var selectedFormField = obj as SearchFormAttributeWizardViewModel;
            if (selectedFormField != null)
            {
                Filter.MoveUp(selectedFormField);
                // After a move the entry's neighbours change, so both move commands ask Filter
                // again while the selection stays the same.
                Button_Up.RaiseCanExecuteChanged();
                Button_Down.RaiseCanExecuteChanged();
                OnUpdateLayout();
            }
        }

        public DelegateCommand<object> Button_Down { get; }
        private bool Button_Down_CanExecute(object arg)
        {
            return Filter.CanMoveDown(SelectedSearchFormField);
        }
        private void Button_Down_Execute(object obj)
        {
            var selectedFormField = obj as SearchFormAttributeWizardViewModel;
            if (selectedFormField != null)
            {
                Filter.MoveDown(selectedFormField);
                Button_Up.RaiseCanExecuteChanged();
                Button_Down.RaiseCanExecuteChanged();
                OnUpdateLayout();
            }
        }
        #endregion

        public DelegateCommand<object> Details { get; }
        private bool Details_CanExecute(object arg)
        {
            if (SelectedSearchFormField != null)
                return true;

            return false;
        }
        private void Details_Execute(object obj)
        {
            var selectedFormField = obj as SearchFormAttributeWizardViewModel;
            if (selectedFormField != null)
            {
                // Edits are made on a clone whose Collection is the full selected list. The
                // original receives them through CopyTo only when ShowDialog returns true; a false
                // or null result discards them.
                SearchFormAttributeWizardViewModel formFieldClone = selectedFormField.Clone();
                formFieldClone.Collection = Filter.SelectedFormFields;
                var searchFormDetailWindow = new SearchFormAttributeDetailWindow(formFieldClone);
                Helper.SetWindowOwner(searchFormDetailWindow);
                if (searchFormDetailWindow.ShowDialog().GetValueOrDefault())
                {
                    // The values copied back are read from the window's DataContext, not from the
                    // local clone variable.
                    var searchFormFieldVM = searchFormDetailWindow.DataContext as SearchFormAttributeWizardViewModel;
                    searchFormFieldVM.CopyTo(selectedFormField);

                    OnUpdateLayout();
                }
            }
        }

        public DelegateCommand<object> Remove { get; }
        private bool Remove_CanExecute(object arg)
        {
            return Filter.CanRemove(SelectedSearchFormField);
        }
        private void Remove_Execute(object obj)
        {
            var selectedFormField = obj as SearchFormAttributeWizardViewModel;
            if (selectedFormField != null)
            {
                // Like Add, and unlike a move, removal changes which fields are selected, so it
                // also publishes SearchFormFieldsChangedEvent.
                Filter.Remove(selectedFormField);
                OnUpdateLayout();
                OnSearchFormFieldsChanged();
            }
        }

        #region Validation
        [Obsolete("Not used in WPF!", true)]
        public string Error
        {
            get
            {
                return null;
            }
        }

        public string this[string columnName]
        {
            get
            {
                var error = string.Empty;

                // all good
                if (string.IsNullOrEmpty(error))
                {
                    IsValid = true;
                    return error;
                }

                IsValid = false;
                return error;
            }
        }

        private bool _isValid = true;
        public bool IsValid
        {
            get { return _isValid; }

            set { this.SetProperty(ref _isValid, value); }
        }
        #endregion

        #region Methods
        public void OnUpdateLayout()
        {
        }

        private void OnSearchFormFieldsChanged()
        {
            // The event carries no payload.
            EventAggregatorService.Instance.EventAggregator.GetEvent<SearchFormFieldsChangedEvent>().Publish();
        }
        #endregion
    }
}
