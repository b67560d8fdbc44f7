/*
 * Drives a WPF dialog that creates a new saved SearchForm or edits an existing one. The
 * constructor seeds state either from the UI's selected hierarchy element or from the form being
 * edited. It builds two filter view models, one for search fields and one for result fields,
 * mirrors selected Filter properties into the result filter, then fetches form fields in the
 * background. ProcessNewFormFieldViewModels rebuilds the edited form's attributes, result fields
 * and layout from those fields. Save assembles a SearchForm from all selections and either updates
 * or creates it; the OK and calendar-link commands both go through Save. The layout is an XML
 * TextDocument that is regenerated from the selected fields while UseDefaultLayout is true.
 */
using Infragistics.Controls.Editors;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;
using IGSyntaxParsingEngine.Samples.Languages;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using WinClipboardHelper = Infragistics.Windows.Helpers.ClipboardHelper;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Configuration;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using cyroRel.Utils.WPF;
using RelativeDate = Nornenia.Unify.Common.Search.RelativeDate;
using FileSize = Nornenia.Unify.Common.Search.FileSize;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
using Resources = cyroRel.Resources;
    using SearchForm = Nornenia.Unify.Common.SearchForm;
    public class SearchFormWizardViewModel : ViewModelBase, IDataErrorInfo, IDisposable, IShowMessageUI
    {
        /// <summary>
        /// Guards Dispose so child disposal and event unsubscription run at most once.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Caller-supplied callback that closes the dialog; invoked after a successful OK or
        /// delete, on cancel, and by the constructor when no valid folder is selected.
        /// </summary>
        public Action CloseWindow { get; }
        /// <summary>
        /// May be null (default parameter); it is handed as is to the child view models and the
        /// attribute loaders.
        /// </summary>
        public SearchFormConfig Config { get; }
        private ILocalizationCache LocalizationCache { get; }
        private IRepositoryInfoCache RepositoryInfoCache { get; }

        private ILogger _log { get; }
        private IFormFieldsFetcher _formFieldsFetcher { get; }
        private Window _owner { get; }
        /// <summary>
        /// The form being edited, or null in create mode; it decides update versus create in Save,
        /// enables Delete, and supplies the sort field to preselect.
        /// </summary>
        private SearchForm _editSearchForm { get; }

        /// <summary>
        /// Sorting choices for the global search scope; empty until LoadSortingFields fills them
        /// with a leading empty entry that stands for no sorting.
        /// </summary>
        private string[] GlobalSortingFields { get; set; } = [];
        /// <summary>
        /// Sorting choices for every non-global scope, filled by LoadSortingFields from mail
        /// defaults or from the folder's setting.
        /// </summary>
        private string[] SitesFolderSortingFields { get; set; } = [];

        #region Public Properties

        /// <summary>
        /// Filter for the search-field side; its property changes are copied into ResultFilter by
        /// SyncFilter, never the other way.
        /// </summary>
        private FormFieldsFilterViewModel _filter;
        public FormFieldsFilterViewModel Filter
        {
            get { return _filter; }
            set { SetProperty(ref _filter, value); }
        }

        private FormFieldSelectionViewModel _formFieldSelectionViewModel;
        public FormFieldSelectionViewModel FormFieldSelectionViewModel
        {
            get { return _formFieldSelectionViewModel; }
            set { SetProperty(ref _formFieldSelectionViewModel, value); }
        }

        /// <summary>
        /// Filter for the result side; it receives clones of the fetched form fields, so result
        /// selections work on separate instances.
        /// </summary>
        private FormFieldsFilterViewModel _resultFilter;
        public FormFieldsFilterViewModel ResultFilter
        {
            get { return _resultFilter; }
            set { SetProperty(ref _resultFilter, value); }
        }

        private FormResultSelectionViewModel _formResultSelectionViewModel;
        public FormResultSelectionViewModel FormResultSelectionViewModel
        {
            get { return _formResultSelectionViewModel; }
            set { SetProperty(ref _formResultSelectionViewModel, value); }
        }
        #endregion

        /// <summary>
        /// log, formFieldsFetcher, closeWindow and localizationCache are required and throw
        /// ArgumentNullException when null; owner, config and form may be null, and a null form
        /// means create mode.
        /// </summary>
        public SearchFormWizardViewModel(ILogger log, IFormFieldsFetcher formFieldsFetcher, Action closeWindow, Window owner, ILocalizationCache localizationCache, SearchFormConfig config = null, SearchForm form = null)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
            _formFieldsFetcher = formFieldsFetcher ?? throw new ArgumentNullException(nameof(formFieldsFetcher));
            _owner = owner;
            _editSearchForm = form;
            CloseWindow = closeWindow ?? throw new ArgumentNullException(nameof(closeWindow));
            Config = config;
            LocalizationCache = localizationCache ?? throw new ArgumentNullException(nameof(localizationCache));
            // One cache instance is shared by the field selection view model and every attribute
            // loaded in ProcessNewFormFieldViewModels.
            RepositoryInfoCache = new RepositoryInfoCache(HierarchyProvider);

            // Starts with "<layout/>" so LayoutText always returns a valid XML document, even
            // before a default layout is generated.
            LayoutDocument = new TextDocument()
            {
                Language = CustomXMLLanguage.Instance
            };
            LayoutDocument.InitializeText("<layout/>");

            // In the layout editor, identifier tokens are drawn in bold blue.
            ClassificationAppearanceMap = new ClassificationAppearanceMap();
            ClassificationAppearanceMap.AddMapEntry(ClassificationType.Identifier, new TextDocumentAppearance
            {
                Foreground = new SolidColorBrush(Colors.Blue),
                FontBold = true
            }, true);

            // Default scope string; in edit mode it is replaced by the form's SearchContextForm
            // when that is non-empty, then applied through Filter.SetSelectedSearchScopeByString.
            string searchContext = "UseCurrentFolder";

            // Set when no usable folder is selected. The filters and aggregator subscriptions are
            // still built, but the commands are not created and no loading starts.
            bool closeWizard = false;

            ItemURI itemURI;
            HierarchySiteType siteType;

            // Create mode reads the target element and site type from the current UI selection and
            // starts with ascending sorting.
            if (form == null)
            {
                itemURI = UIStateService.Instance.SelectedHierarchyElementItemURI;
                siteType = UIStateService.Instance.SelectedHierarchySiteType;
                _sortDescending = false;

                // A missing element, or a site type that has any of RepositorySearch, NotSet or
                // Root, is rejected with a failure message and the window is closed.
                if (itemURI == null ||
                    siteType.HasAny(HierarchySiteType.RepositorySearch, HierarchySiteType.NotSet, HierarchySiteType.Root))
                {
                    CommonService.MessageBoxHelper.ShowFailure(_owner, Resources.Localization.Failure_SelectValidFolder);
                    CloseWindow();
                    closeWizard = true;
                }
            }
            else
            {
                // Edit mode restores the target, scope, sort and display options from the stored
                // form. SelectedSortingField goes through its setter so that SortDescendingEnabled
                // follows it; the others are written to backing fields.
                itemURI = new ItemURI(form.ItemURI);
                siteType = form.SiteType;
                if (!string.IsNullOrEmpty(form.SearchContextForm))
                {
                    searchContext = form.SearchContextForm;
                }
                SelectedSortingField = string.IsNullOrEmpty(form.SortByField) ? "" : form.SortByField;
                _sortDescending = form.SortDescending;
                _autoBrowseToItem = form.AutoBrowseToItem;
                _labelWidth = form.LabelWidth;
                // Applies only when the stored list has entries; otherwise the four selections
                // keep their field defaults. Each lookup matches CommonName case-insensitively,
                // and a missing entry becomes Default, which Save leaves out again.
                if (form.AdditionalParams?.Count > 0)
                {
                    SearchParam param = form.AdditionalParams.FirstOrDefault(s => string.Equals(s.CommonName, "Erstellt_am", StringComparison.OrdinalIgnoreCase));
                    // The parameter's Values object is cast straight to the enum type.
                    _selectedCreatedDate = param != null ? (RelativeDate)param.Values : RelativeDate.Default;
                    param = form.AdditionalParams.FirstOrDefault(s => string.Equals(s.CommonName, "Geaendert_am", StringComparison.OrdinalIgnoreCase));
                    _selectedModifiedDate = param != null ? (RelativeDate)param.Values : RelativeDate.Default;
                    param = form.AdditionalParams.FirstOrDefault(s => string.Equals(s.CommonName, "Groesse", StringComparison.OrdinalIgnoreCase));
                    _selectedFileSize = param != null ? (FileSize)param.Values : FileSize.Default;
                    param = form.AdditionalParams.FirstOrDefault(s => string.Equals(s.CommonName, "ItemType", StringComparison.OrdinalIgnoreCase));
                    _selectedItemType = param != null ? (ItemType)param.Values : ItemType.Default;
                }
            }

            // Both filters start from the same element and site type so that their field lists
            // describe the same location.
            Filter = new FormFieldsFilterViewModel(itemURI, siteType, formFieldsFetcher, log);
            ResultFilter = new FormFieldsFilterViewModel(itemURI, siteType, formFieldsFetcher, log);

            // One-way mirroring: changes on ResultFilter are not copied back into Filter.
            Filter.PropertyChanged += (s, e) => SyncFilter(Filter, ResultFilter, e);

            // The last argument tells the field selection whether an existing form is being
            // edited.
            FormFieldSelectionViewModel = new FormFieldSelectionViewModel(Config, LocalizationCache, RepositoryInfoCache, Filter, this, log, owner, _editSearchForm != null);
            FormResultSelectionViewModel = new FormResultSelectionViewModel(Config, LocalizationCache, ResultFilter, this, log, owner);

            FormFieldSelectionViewModel.PropertyChanged += FormFieldSelectionViewModelPropertyChanged;
            FormResultSelectionViewModel.PropertyChanged += FormResultSelectionViewModelPropertyChanged;

            // UpdateLayout only triggers this ThrottleUiAction, which is built with a 250 ms
            // interval and runs UpdateLayoutAction.
            _updateLayoutActionTrigger = new ThrottleUiAction(TimeSpan.FromMilliseconds(250), UpdateLayoutAction);

            // All three handlers run on the UI thread and are removed in Dispose. A scope change
            // rebinds the sorting list without a field to preselect.
            EventAggregatorService.Instance.EventAggregator.GetEvent<SelectedSearchScopeChangedEvent>().Subscribe(BindSortingFieldsUI, ThreadOption.UIThread);
            EventAggregatorService.Instance.EventAggregator.GetEvent<SearchFormFieldsChangedEvent>().Subscribe(SearchFormFieldsChanged, ThreadOption.UIThread);
            EventAggregatorService.Instance.EventAggregator.GetEvent<UpdateLayoutEvent>().Subscribe(UpdateLayout, ThreadOption.UIThread);

            // The commands stay null when the wizard is closing, so nothing below this point runs
            // for a rejected folder.
            if (!closeWizard)
            {
                Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
                Button_CalendarLink = new DelegateCommand(Button_CalendarLink_Execute, Button_CalendarLink_CanExecute);
                Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
                Button_Delete = new DelegateCommand(Button_Delete_Execute, Button_Delete_CanExecute);

                // The scope is applied before loading so that Filter.CurrentSiteType and
                // scope-dependent state are set when fields arrive.
                Filter.SetSelectedSearchScopeByString(searchContext);
                // The backing field is written instead of the property because the setter would
                // call UpdateLayout on a false-to-true change before any fields exist.
                _useDefaultLayout = true;

                if (form == null)
                {
                    // A new form starts with one search box already added.
                    FormFieldSelectionViewModel.AddSearchBox_Execute();
                }

                if (form != null)
                {
                    FormFieldSelectionViewModel.FormName = form.Header;
                    DeleteButtonVisible = true;
                }

                // Mail folder repositories hide the filter area.
                if (Filter.CurrentSiteType == HierarchySiteType.FolderRepository)
                {
                    Filter.FilterVisible = false;
                }

                // Shows the loading message and sets IsLoading; the finally block of
                // ProcessNewFormFieldViewModels clears it.
                ShowMessageUI("{0}", Resources.Localization.SearchFormWizard_FieldSelection_MessageLoadForm);

                // The task is not awaited. The continuation runs whether the fetch succeeded or
                // failed, and ProcessNewFormFieldViewModels checks the outcome itself, so all UI
                // changes there go through DispatcherHelper.InvokeUi.
                _ = _formFieldsFetcher.FetchAllFormFieldModels(Filter.CurrentSiteType)
                    .ContinueWith(resTask => ProcessNewFormFieldViewModels(resTask, form));
            }
        }

        /// <summary>
        /// Copies only FilterByItemURI, FilterVisible, SearchContentList, SelectedSearchScope and
        /// FormFieldsLoaded from parent to child. The cases listed with a bare break, such as
        /// FormFields and SelectedFormFields, stay independent so each side keeps its own fields
        /// and selection.
        /// </summary>
        private static void SyncFilter(FormFieldsFilterViewModel parentFilter, FormFieldsFilterViewModel childFilter, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Filter.FormFields): break;
                case nameof(Filter.FilterByItemURI): childFilter.FilterByItemURI = parentFilter.FilterByItemURI; break;
                case nameof(Filter.FilterVisible): childFilter.FilterVisible = parentFilter.FilterVisible; break;
                case nameof(Filter.Breadcrumb): break;
                case nameof(Filter.BreadcrumbVisibility): break;
                case nameof(Filter.EffectiveItemURI): break;
                // A new dictionary is built so the two filters never share one SearchContentList
                // instance.
                case nameof(Filter.SearchContentList): childFilter.SearchContentList = new Dictionary<SearchScope, SearchScopeHelper.SearchScopeItem>(parentFilter.SearchContentList); break;
                case nameof(Filter.SelectedSearchScope): childFilter.SelectedSearchScope = parentFilter.SelectedSearchScope; break;
                case nameof(Filter.SelectedFormFields): break;
                case nameof(Filter.FormFieldsLoaded): childFilter.FormFieldsLoaded = parentFilter.FormFieldsLoaded; break;
            }
        }

        /// <summary>
        /// Forwards a child's IsValid change so the combined IsValid is re-raised and both save
        /// commands requery.
        /// </summary>
        private void FormResultSelectionViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsValid))
            {
                IsValidChanged();
            }
        }

        private void FormFieldSelectionViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsValid))
            {
                IsValidChanged();
            }
        }

        /// <summary>
        /// Disposes the two child view models and Filter, then removes the three aggregator
        /// subscriptions made in the constructor; with disposing false it only marks the instance
        /// as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    FormFieldSelectionViewModel?.Dispose();
                    FormResultSelectionViewModel?.Dispose();
                    Filter?.Dispose();
                    EventAggregatorService.Instance.EventAggregator.GetEvent<UpdateLayoutEvent>().Unsubscribe(UpdateLayout);
                    EventAggregatorService.Instance.EventAggregator.GetEvent<SearchFormFieldsChangedEvent>().Unsubscribe(SearchFormFieldsChanged);
                    EventAggregatorService.Instance.EventAggregator.GetEvent<SelectedSearchScopeChangedEvent>().Unsubscribe(BindSortingFieldsUI);
                }

                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Fills both sorting lists, then binds them on the UI thread, preselecting the edited
        /// form's SortByField when it is present. A failed or empty setting leaves the previous
        /// list in place, which is initially empty and hides sorting.
        /// </summary>
        private async Task LoadSortingFields()
        {
            var result = await _hierarchyProvider.Setting_GetValueAsync(SettingsName.SortingFields);
            if (result.IsSuccess && !string.IsNullOrEmpty(result.Result))
            {
                // The leading empty entry lets the user choose no sorting. For example, a setting
                // of "A,B" gives ["", "A", "B"], assuming ExtractFromCommaSeparated splits on
                // commas.
                GlobalSortingFields = [string.Empty, .. result.Result.ExtractFromCommaSeparated()];
            }

            if (Filter.CurrentSiteType == HierarchySiteType.FolderRepository)
            {
                // Mail folders take their choices from the default mail view settings instead of a
                // stored setting.
                var fieldViewSettings = MailFieldViewSettings.GetDefaultMailViewSettings();
                List<string> fields = [string.Empty];
                // Each entry has the form "CommonName=Type", built from the setting's CommonName
                // and the type reported for its field.
                fields.AddRange(fieldViewSettings.Select(fieldViewSetting => $"{fieldViewSetting.CommonName}={MailFieldViewSettings.Type(fieldViewSetting.Field)}"));
                SitesFolderSortingFields = [.. fields];
            }
            else
            {
                // Non-mail locations read the same setting scoped to the filter's ShortItemURI.
                var resultSitesFolder = await _hierarchyProvider.Setting_GetValueAsync(SettingsName.SortingFields, 0, 0, 0, itemUri: Filter.ShortItemURI);
                if (resultSitesFolder.IsSuccess && !string.IsNullOrEmpty(resultSitesFolder.Result))
                {
                    SitesFolderSortingFields = [string.Empty, .. resultSitesFolder.Result.ExtractFromCommaSeparated()];
                }
            }
            DispatcherHelper.InvokeUi(() => BindSortingFieldsUI(_editSearchForm?.SortByField));
        }

        /// <summary>
        /// Parameterless overload used by the scope-changed event subscription.
        /// </summary>
        private void BindSortingFieldsUI() => BindSortingFieldsUI(null);

        /// <summary>
        /// Chooses the list by scope and hides sorting when that list is empty. A requested field
        /// that is in the list wins. Otherwise the current choice is kept only if the list still
        /// contains it; for example, switching to a scope whose list lacks "Name" resets the choice
        /// to "".
        /// </summary>
        public void BindSortingFieldsUI(string trySelectField)
        {
            if (Filter.SelectedSearchScope == SearchScope.GlobalSearch)
                SortingFields = GlobalSortingFields;
            else
                SortingFields = SitesFolderSortingFields;

            SortingVisible = SortingFields.Length == 0 ? false : true;

            if (trySelectField != null && SortingFields.Contains(trySelectField))
            {
                SelectedSortingField = trySelectField;
                return;
            }

            if (!SortingFields.Contains(SelectedSortingField))
                SelectedSortingField = string.Empty;
        }

        /// <summary>
        /// Runs after the field fetch. It fills the form list, loads sorting, assigns fields to
        /// both filters, and in edit mode rebuilds search attributes, result fields, layout and
        /// scope. A failed fetch is logged and a null result ends early; in every case the finally
        /// block clears the status message.
        /// </summary>
        private async Task ProcessNewFormFieldViewModels(Task<List<FormFieldViewModel>> ffields, SearchForm form)
        {
            try
            {
                // Checked before Result, because reading Result on a faulted task would throw.
                if (ffields.Exception != null)
                {
                    _log.Error(ffields.Exception, "Error processing new FormFieldViewModels");
                    return;
                }

                if (ffields.Result == null)
                {
                    return;
                }

                // Both awaits finish before the filters receive their fields, so sorting lists are
                // bound before the field lists appear.
                await FormFieldSelectionViewModel.FillSearchFormList();

                await LoadSortingFields();

                DispatcherHelper.InvokeUi(() =>
                {
                    Filter.FormFields = ffields.Result;
                    // Clones give ResultFilter its own instances, so the same field can be
                    // configured differently as a search field and as a result field.
                    ResultFilter.FormFields = ffields.Result?.Select(a => a?.Clone()).ToList();
                });

                if (form != null)
                {
                    // Each matched field is removed from this copy after use. If a form lists the
                    // same FieldCommonName twice, the second attribute finds no match and is
                    // logged and skipped.
                    var formFieldsCopy = Filter.FormFields.ToList();

                    // A null Attributes list makes the comparison false, so the loop does not run.
                    for (int i = 0; i < form.Attributes?.Count; i++)
                    {
                        var attr = form.Attributes[i];
                        if (attr == null)
                        {
                            _log.Warning("Ignoring form field[{Index}] of form #{FormID} {FormHeader}: Attribute is null!", i, form.ID, form.Header);
                            continue;
                        }

                        // Search boxes are not tied to a fetched form field; they are loaded on
                        // their own and appended directly to SelectedFormFields.
                        if (attr.SearchFormAttributeType == Nornenia.Unify.Common.SearchFormAttributeType.SearchBox)
                        {
                            // Progress reads as item i+1 of the total; for example, the third of
                            // five attributes passes 3 and 5.
                            ShowMessageUI(Resources.Localization.SearchFormWizard_FieldSelection_MessageInitFieldFormat, i + 1, form.Attributes.Count);

                            // ConfigureAwait(false) lets the rest of the loop continue off the UI
                            // thread, which is why the collection change is marshalled with
                            // InvokeUi.
                            SearchFormAttributeWizardViewModel searchModel = await SearchFormAttributeWizardViewModel.LoadSearchBoxFormField(null, LocalizationCache, RepositoryInfoCache, attr).ConfigureAwait(false);

                            DispatcherHelper.InvokeUi(() =>
                            {
                                FormFieldSelectionViewModel.Filter.SelectedFormFields.Add(searchModel);
                            });
                            continue;
                        }

                        // Find form field view model
                        var ffvm = formFieldsCopy.FirstOrDefault(x => x.FieldCommonName == attr.FieldCommonName);
                        if (ffvm == null)
                        {
                            _log.Warning("Ignoring form field[{Index}] {FieldCommonName} of form #{FormID} {FormHeader}: Field not found in form fields!", i, attr.FieldCommonName, form.ID, form.Header);
                            continue;
                        }

                        // The wrapper carries the progress format and counts so the loader can
                        // report status through this view model.
                        var mumsgui = new ShowMessageUiWrapper(this, Resources.Localization.SearchFormWizard_FieldSelection_MessageInitFieldFormat, i + 1, form.Attributes.Count);
                        SearchFormAttributeWizardViewModel searchModel2 = await SearchFormAttributeWizardViewModel.LoadSearchForm(Config, LocalizationCache, RepositoryInfoCache, attr, ffvm, mumsgui).ConfigureAwait(false);

                        DispatcherHelper.InvokeUi(() =>
                        {
                            FormFieldSelectionViewModel.Filter.Add(searchModel2);
                        });

                        _ = formFieldsCopy.Remove(ffvm);
                    }

                    // A separate copy is kept for result fields, with the same one-match-per-field
                    // rule as for search attributes.
                    var formResultFieldsCopy = ResultFilter.FormFields.ToList();

                    if (form.Result != null)
                    {
                        // The stored result layout is applied before the result fields are added.
                        DispatcherHelper.InvokeUi(() => FormResultSelectionViewModel.SelectedLayout = form.Result.Layout);

                        for (int i = 0; i < form.Result?.Fields?.Count; i++)
                        {
                            var attr = form.Result.Fields[i];
                            if (attr == null)
                            {
                                _log.Warning("Ignoring result field[{Index}] of form #{FormID} {FormHeader}: Attribute is null!", i, form.ID, form.Header);
                                continue;
                            }

                            // Find form field view model
                            var ffvm = formResultFieldsCopy.FirstOrDefault(x => x.FieldCommonName == attr.FieldCommonName);
                            if (ffvm == null)
                            {
                                _log.Warning("Ignoring result field[{Index}] {FieldCommonName} of form #{FormID} {FormHeader}: Field not found in form fields!", i, attr.FieldCommonName, form.ID, form.Header);
                                continue;
                            }

                            var mumsgui = new ShowMessageUiWrapper(this, Resources.Localization.SearchFormWizard_FieldSelection_MessageInitResultFieldFormat, i + 1, form.Result.Fields.Count);
                            SearchFormAttributeWizardViewModel searchModel2 = await SearchFormAttributeWizardViewModel.LoadSearchResult(Config, LocalizationCache, RepositoryInfoCache, attr, ffvm, mumsgui).ConfigureAwait(false);

                            DispatcherHelper.InvokeUi(() =>
                            {
                                FormResultSelectionViewModel.Filter.Add(searchModel2);
                            });

                            _ = formResultFieldsCopy.Remove(ffvm);
                        }
                    }

                    // The custom layout text is restored only for non-default layouts. Setting
                    // UseDefaultLayout to false first does not regenerate the layout, because the
                    // setter regenerates only on a false-to-true change, so the stored text is not
                    // overwritten. The scope is then reapplied and the commands requery now that
                    // fields exist.
                    DispatcherHelper.InvokeUi(() =>
                    {
                        if (!form.IsDefaultLayout)
                        {
                            UseDefaultLayout = false;
                            LayoutText = form.Layout;
                        }
                        Filter.SetSelectedSearchScopeByString(form.SearchContextForm);
                        Button_OK.RaiseCanExecuteChanged();
                        Button_CalendarLink.RaiseCanExecuteChanged();
                        FormFieldSelectionViewModel.AddSearchBox.RaiseCanExecuteChanged();
                    });
                }

                // Set in both modes; SyncFilter mirrors it into ResultFilter. The element format
                // filter UI is applied only once ElementFormatFilterLoaded is also true.
                Filter.FormFieldsLoaded = true;
                if (Filter.FormFieldsLoaded && Filter.ElementFormatFilterLoaded)
                {
                    Filter.SetElementFormatFilterPropertyUI();
                }
            }
            finally
            {
                // An empty message sets IsLoading to false through ShowMessageUI, including after
                // an error or an early return.
                DispatcherHelper.InvokeUi(() => ShowMessageUI(null));
            }
        }

        /// <summary>
        /// Requeries OK and calendar link when the set of search fields changes, since both depend
        /// on SelectedFormFields.Count.
        /// </summary>
        public void SearchFormFieldsChanged()
        {
            Button_OK.RaiseCanExecuteChanged();
            Button_CalendarLink.RaiseCanExecuteChanged();
        }

        #region Layout

        private bool _useDefaultLayout;
        /// <summary>
        /// Regenerates the layout only when switching from false to true; switching to false leaves
        /// the current text for manual editing.
        /// </summary>
        public bool UseDefaultLayout
        {
            get { return _useDefaultLayout; }
            set
            {
                bool oldValue = _useDefaultLayout;
                SetProperty(ref _useDefaultLayout, value);

                if (oldValue == false)
                {
                    // If newvalue is true, raise
                    if (value)
                        UpdateLayout();
                }
            }
        }

        private int _labelWidth;
        public int LabelWidth
        {
            get { return _labelWidth; }
            set
            {
                SetProperty(ref _labelWidth, value);
            }
        }

        public TextDocument LayoutDocument { get; }

        public ClassificationAppearanceMap ClassificationAppearanceMap { get; }

        /// <summary>
        /// Round-trips the document through a MemoryStream. The getter saves the document and
        /// rewinds before reading; the setter flushes the writer before rewinding so that Load sees
        /// every written byte.
        /// </summary>
        private string LayoutText
        {
            get
            {
                using (var ms = new MemoryStream())
                {
                    LayoutDocument.Save(ms);
                    _ = ms.Seek(0, SeekOrigin.Begin);
                    using (var sr = new StreamReader(ms))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            set
            {
                using (var ms = new MemoryStream())
                using (var sw = new StreamWriter(ms))
                {
                    sw.Write(value);
                    sw.Flush();
                    _ = ms.Seek(0, SeekOrigin.Begin);
                    LayoutDocument.Load(ms);
                }
            }
        }

        /// <summary>
        /// Also runs on each UpdateLayoutEvent; the actual regeneration happens in
        /// UpdateLayoutAction through the trigger.
        /// </summary>
        public void UpdateLayout()
        {
            _updateLayoutActionTrigger.Trigger();
        }

        private ThrottleUiAction _updateLayoutActionTrigger;
        /// <summary>
        /// Does nothing while a custom layout is in use. Otherwise it builds a temporary SearchForm
        /// from the selected search fields only and replaces the document text with that form's
        /// default layout.
        /// </summary>
        private void UpdateLayoutAction()
        {
            if (UseDefaultLayout)
            {
                var srch = new SearchForm();
                foreach (var v in FormFieldSelectionViewModel.Filter.SelectedFormFields)
                {
                    (srch.Attributes ??= []).Add(v.GetSearchFormAttribute());
                }
                LayoutText = srch.GetDefaultLayout();
            }
        }

        private string[] _sortingFields;
        public string[] SortingFields
        {
            get { return _sortingFields; }
            set { SetProperty(ref _sortingFields, value); }
        }

        private string _selectedSortingField;
        /// <summary>
        /// SortDescendingEnabled follows the choice, but only when the value actually changes: an
        /// empty or null field disables it and any other field enables it.
        /// </summary>
        public string SelectedSortingField
        {
            get { return _selectedSortingField; }
            set
            {
                if (SetProperty(ref _selectedSortingField, value))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        SortDescendingEnabled = false;
                        return;
                    }
                    SortDescendingEnabled = true;
                }
            }
        }
        private bool _autoBrowseToItem;
        public bool AutoBrowseToItem
        {
            get { return _autoBrowseToItem; }
            set
            {
                SetProperty(ref _autoBrowseToItem, value);
            }
        }
        

        /// <summary>
        /// Rebuilt on each read and keyed by localized text. ToDictionary throws if two enum values
        /// share the same localized text.
        /// </summary>
        public Dictionary<string, RelativeDate> ModifiedDates
        {
            get
            {
                return Enum.GetValues(typeof(RelativeDate)).Cast<RelativeDate>().ToDictionary(t => Localizations.ValueFromRelativeDate(t), t => t);
            }
        }

        /// <summary>
        /// Default means no filter; Save adds a parameter only for other values.
        /// </summary>
        private RelativeDate _selectedModifiedDate;
        public RelativeDate SelectedModifiedDate
        {
            get { return _selectedModifiedDate; }
            set { SetProperty(ref _selectedModifiedDate, value); }
        }

        public Dictionary<string, RelativeDate> CreatedDates
        {
            get
            {
                return Enum.GetValues(typeof(RelativeDate)).Cast<RelativeDate>().ToDictionary(t => Localizations.ValueFromRelativeDate(t), t => t);
            }
        }

        private RelativeDate _selectedCreatedDate;
        public RelativeDate SelectedCreatedDate
        {
            get { return _selectedCreatedDate; }
            set { SetProperty(ref _selectedCreatedDate, value); }
        }

        public Dictionary<string, FileSize> FileSizes
        {
            get
            {
                return Enum.GetValues(typeof(FileSize)).Cast<FileSize>().ToDictionary(t => Localizations.ValueFromFileSize(t), t => t);
            }
        }

        private FileSize _selectedFileSize;
        public FileSize SelectedFileSize
        {
            get { return _selectedFileSize; }
            set { SetProperty(ref _selectedFileSize, value); }
        }

        public Dictionary<string, ItemType> ItemTypes
        {
            get
            {
                return Enum.GetValues(typeof(ItemType)).Cast<ItemType>().ToDictionary(t => Localizations.ValueFromResultType(t), t => t);
            }
        }

        private ItemType _selectedItemType;
        public ItemType SelectedItemType
        {
            get { return _selectedItemType; }
            set { SetProperty(ref _selectedItemType, value); }
        }

        private bool _sortDescending;
        public bool SortDescending
        {
            get { return _sortDescending; }
            set { SetProperty(ref _sortDescending, value); }
        }

        private bool _sortDescendingEnabled;
        public bool SortDescendingEnabled
        {
            get { return _sortDescendingEnabled; }
            set { SetProperty(ref _sortDescendingEnabled, value); }
        }

        private bool _sortingVisible = true;
        public bool SortingVisible
        {
            get { return _sortingVisible; }
            set { SetProperty(ref _sortingVisible, value); }
        }

        /// <summary>
        /// Starts true because the constructor immediately begins loading; ShowMessageUI switches
        /// it.
        /// </summary>
        private bool _isLoading = true;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        private string _statusMessage;
        public string StatusMessage
        {
            get { return _statusMessage; }
            set { SetProperty(ref _statusMessage, value); }
        }

        /// <summary>
        /// Implements IShowMessageUI. A null or empty formatted text turns loading off but leaves
        /// the last StatusMessage in place; any other text turns loading on and shows it. Both
        /// updates are marshalled to the UI thread.
        /// </summary>
        public void ShowMessageUI(string format, params object[] args)
        {
            string statusMessage = ShowMessageUiWrapper.Format(format, args);
            if (string.IsNullOrEmpty(statusMessage))
            {
                DispatcherHelper.InvokeUi(() => IsLoading = false);
            }
            else
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    IsLoading = true;
                    StatusMessage = statusMessage;
                });
            }
        }

        #endregion Layout

        #region OK button

        public DelegateCommand Button_OK { get; }

        /// <summary>
        /// Enabled only when the combined validity holds and at least one search field is selected.
        /// </summary>
        private bool Button_OK_CanExecute()
        {
            return IsValid && (this.FormFieldSelectionViewModel.Filter.SelectedFormFields.Count > 0);
        }

        /// <summary>
        /// On success, publishes the list and form-requested events with the saved ID and
        /// ForceReload, then closes. When Save returns null it has already shown a failure, and the
        /// window stays open.
        /// </summary>
        private async void Button_OK_Execute()
        {
            var form = await Save();

            if (form != null)
            {
                var formargs = new SearchFormRequestedEventPayLoad()
                {
                    FormID = form.ID,
                    ForceReload = true
                };

                _eventAggregator.GetEvent<SearchformsList>().Publish(formargs);
                _eventAggregator.GetEvent<SearchFormRequestedEvent>().Publish(formargs);

                CloseWindow();
            }
        }
        #endregion OK button

        #region Calender link Button

        public DelegateCommand Button_CalendarLink { get; }

        /// <summary>
        /// Uses the same enabling rule as OK, because it also saves first.
        /// </summary>
        private bool Button_CalendarLink_CanExecute() => Button_OK_CanExecute();
        /// <summary>
        /// Saves first so the form has an ID, then asks for a common name in a modal dialog owned
        /// by the wizard. Cancelling the dialog keeps the saved form but produces no link. On
        /// success the calendar URL is logged, copied to the clipboard and confirmed.
        /// </summary>
        private async void Button_CalendarLink_Execute()
        {
            var form = await Save();

            if (form != null)
            {
                var args = new SearchResultCommonNameSelectorArguments(_formFieldsFetcher, Filter.CurrentSiteType, Filter.ShortItemURI, Filter.SelectedSearchScope, preselectedSearchCommonName: null);
                var commonNameSelectorWindow = new SearchResultCommonNameSelectorWindow(args)
                {
                    Owner = _owner
                };

                bool? dialogResult = commonNameSelectorWindow.ShowDialog();
                if (!dialogResult.GetValueOrDefault())
                {
                    return;
                }

                string searchCommonName = commonNameSelectorWindow.SearchCommonName;
                var calendarApiResult = await _hierarchyProvider.Reminder_GetAsCalendarAsync(includeReminders: false, searchformId: form.ID, searchCommonName: searchCommonName);
                if (calendarApiResult.IsSuccess)
                {
                    string remindersCalendarUri = calendarApiResult.Result;
                    _log.Information("Using Search-Calendar URL: {RemindersCalendarUri} for user {CurrentUser}", remindersCalendarUri, _hierarchyProvider.GetCurrentUserNameOrIdForLogging());
                    WinClipboardHelper.SetText(remindersCalendarUri);
                    CommonService.MessageBoxHelper.ShowInfo(_owner, Resources.Localization.SearchResultCommonNameSelector_CalendarCopied);
                }
                else
                {
                    // The failure message appends the exception message after a blank line.
                    CommonService.MessageBoxHelper.ShowFailure(_owner, Resources.Localization.SearchResultCommonNameSelector_CalendarFailed + Environment.NewLine + Environment.NewLine + calendarApiResult.Exception.Message);
                }
            }
        }
        #endregion Calender link Button

        /// <summary>
        /// Builds a SearchForm from the current UI state. In edit mode it updates the form under
        /// the edited form's ID; otherwise it creates a new form and takes the ID from the result.
        /// Returns null after showing a failure message when the call fails.
        /// </summary>
        private async Task<SearchForm> Save()
        {
            var form = new SearchForm()
            {
                Header = FormFieldSelectionViewModel.FormName,
                Attributes = new List<SearchFormAttribute>()
            };

            foreach (var formfield in FormFieldSelectionViewModel.Filter.SelectedFormFields)
            {
                form.Attributes.Add(formfield.GetSearchFormAttribute());
            }

            var resultLayout = FormResultSelectionViewModel.SelectedLayout;
            // A Result section is written only for a non-List layout or when result fields are
            // selected; a List layout with no result fields leaves Result unset.
            if (resultLayout != SearchResultLayout.List || FormResultSelectionViewModel.Filter.SelectedFormFields?.Any() == true)
            {
                form.Result = new SearchFormResult()
                {
                    Layout = resultLayout,
                    Fields = []
                };
                foreach (var resultfield in FormResultSelectionViewModel.Filter.SelectedFormFields)
                {
                    form.Result.Fields.Add(resultfield.GetSearchResultFormAttribute());
                }
            }

            // The default layout is computed from the assembled form at save time, not read from
            // LayoutDocument.
            if (UseDefaultLayout)
            {
                form.Layout = form.GetDefaultLayout();
                form.IsDefaultLayout = true;
            }
            else
            {
                form.Layout = LayoutText;
                form.IsDefaultLayout = false;
            }

            form.ItemURI = Filter.ShortItemURI;
            form.SiteType = Filter.CurrentSiteType;
            form.SearchContextForm = Filter.SelectedSearchScope.ToString();
            // An empty choice is stored as null, matching the constructor, which reads a null or
            // empty SortByField back as "".
            form.SortByField = string.IsNullOrEmpty(SelectedSortingField) ? null : SelectedSortingField;
            form.SortDescending = SortDescending;
            form.AutoBrowseToItem = AutoBrowseToItem;
            form.LabelWidth = LabelWidth;
            // Only non-Default selections become parameters, which is the case the constructor's
            // lookups map back to Default.
            form.AdditionalParams = [];
            if (_selectedModifiedDate != RelativeDate.Default)
            {
                form.AdditionalParams.Add(SearchParam.CreateModifiedAtParam(_selectedModifiedDate));
            }
            if (_selectedCreatedDate != RelativeDate.Default)
            {
                form.AdditionalParams.Add(SearchParam.CreateCreatedAtParam(_selectedCreatedDate));
            }
            if (_selectedFileSize != FileSize.Default)
            {
                form.AdditionalParams.Add(SearchParam.CreateFileSizeParam(_selectedFileSize));
            }
            if (_selectedItemType != ItemType.Default)
            {
                form.AdditionalParams.Add(SearchParam.CreateItemTypeParam(_selectedItemType));
            }
            if (_editSearchForm != null)
            {
                form.ID = _editSearchForm.ID;

                var updateFormResult = await _hierarchyProvider.Search_UpdateFormAsync(form);
                if (updateFormResult.IsSuccess)
                {
                    form.ID = _editSearchForm.ID;
                    return form;
                }
                else
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(Resources.Localization.SearchFormWizard_ErrorUpdateForm, null, _owner);
                    return null;
                }
            }
            else
            {
                var createResult = await _hierarchyProvider.Search_CreateFormAsync(form);
                if (createResult.IsSuccess)
                {
                    form.ID = createResult.Result;
                    return form;
                }
                else
                {
                    CommonService.MessageBoxHelper.ShowFailureUI(Resources.Localization.SearchFormWizard_ErrorCreateForm, null, _owner);
                    return null;
                }
            }
        }

        public ICommand Button_Delete { get; }
        /// <summary>
        /// Delete is available only in edit mode.
        /// </summary>
        private bool Button_Delete_CanExecute() => _editSearchForm == null ? false : true;
        /// <summary>
        /// On success, publishes the list event with the deleted ID, publishes the form-close event
        /// and closes the dialog; on failure it shows a message and stays open.
        /// </summary>
        private async void Button_Delete_Execute()
        {
            var result = await _hierarchyProvider.Search_DeleteFormAsync(_editSearchForm.ID);

            SearchFormRequestedEventPayLoad p = new SearchFormRequestedEventPayLoad();

            if (result.IsSuccess)
            {
                p.FormID = _editSearchForm.ID;

                _eventAggregator.GetEvent<SearchformsList>().Publish(p);
                _eventAggregator.GetEvent<SearchFormClose>().Publish(null);

                CloseWindow();
            }
            else
            {
                CommonService.MessageBoxHelper.ShowFailureUI(Resources.Localization.SearchFormWizard_ErrorDeleteForm, null, _owner);
            }
        }

        /// <summary>
        /// Set to true by the constructor only in edit mode.
        /// </summary>
        private bool _deleteButtonVisible;
        public bool DeleteButtonVisible
        {
            get
            {
                return _deleteButtonVisible;
            }
            set { SetProperty(ref _deleteButtonVisible, value); }
        }

        #region Cancel button
        public ICommand Button_Cancel { get; }
        /// <summary>
        /// Cancel is always enabled and only closes the window without saving.
        /// </summary>
        public bool Button_Cancel_CanExecute() => true;
        public void Button_Cancel_Execute()
        {
            CloseWindow();
        }
        #endregion Cancel button

        /// <summary>
        /// The Obsolete attribute with error set makes any compiled reference a build error; the
        /// property always returns null.
        /// </summary>
        [Obsolete("Not used in WPF!", true)]
        public string Error { get { return null; } }

        /// <summary>
        /// IDataErrorInfo indexer. The error text is always empty, so each query sets the local
        /// validity to true and returns an empty string.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string error = string.Empty;
                if (string.IsNullOrEmpty(error))
                {
                    IsValid = true;
                    return error;
                }
                IsValid = false;
                return error;
            }
        }

        /// <summary>
        /// Holds only this view model's own part of validity; the public getter combines it with
        /// both children.
        /// </summary>
        private bool _isValid = true;
        public bool IsValid
        {
            // Non-short-circuit & evaluates both children; they are assigned in the constructor,
            // so this getter depends on that having run.
            get { return _isValid & FormFieldSelectionViewModel.IsValid & FormResultSelectionViewModel.IsValid; }
            set
            {
                // The change test compares the combined value, not the local flag. For example, if
                // a child is invalid, setting false leaves the combined value false, so no
                // notification is raised.
                bool isChanged = IsValid != value;
                _isValid = value;
                if (isChanged)
                {
                    IsValidChanged();
                }
            }
        }

        /// <summary>
        /// Raises IsValid and requeries both save commands, whose CanExecute depends on it.
        /// </summary>
        private void IsValidChanged()
        {
            RaisePropertyChanged(nameof(IsValid));
            Button_OK.RaiseCanExecuteChanged();
            Button_CalendarLink.RaiseCanExecuteChanged();
        }
    }
}
