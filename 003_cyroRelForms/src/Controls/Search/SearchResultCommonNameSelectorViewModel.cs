/*
 * Backs a dialog for choosing a date/time form field as a common name. Its window calls OnLoaded
 * once. OnLoaded loads the field models through the fetcher, applies the element-format filter,
 * keeps only fields with a DateTime description and picks a preselected entry. It then publishes
 * all of these to the bindings through DispatcherHelper, while Message shows each loading stage.
 * OK and Cancel pass true or false to the close action, and the window then reads
 * SearchCommonName.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.SearchFormWizard;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Commands;
using Serilog;
using Localization = cyroRel.Resources.Localization;
using CommonServices = cyroRel.Common.WPF.CommonServices;
using DelegateCommand = Prism.Commands.DelegateCommand;

namespace cyroRel.Forms.Controls.Search
{
    public class SearchResultCommonNameSelectorViewModel : cyroRel.Utils.ViewModelBase
    {
        /// <summary>
        /// Used both as the default preselection and as the common name of the fallback field added
        /// when no field qualifies.
        /// </summary>
        private const string DefaultPreselectedSearchCommonName = "Geaendert_am";
        private static readonly ILogger _log = Log.ForContext<SearchResultCommonNameSelectorViewModel>();
        private FormFieldViewModel _searchCommonName;
        private ObservableCollection<FormFieldViewModel> _searchCommonNames;
        private bool _enabled;
        private string _message;
        private readonly SearchResultCommonNameSelectorArguments _arguments;
        private readonly Action<bool?> _closeAction;
        private readonly Window _owner;
        public DelegateCommand Button_Ok { get; }
        public DelegateCommand Button_Cancel { get; }

        public FormFieldViewModel SearchCommonName
        {
            get => _searchCommonName;
            set => SetProperty(ref _searchCommonName, value);
        }

        public ObservableCollection<FormFieldViewModel> SearchCommonNames
        {
            get => _searchCommonNames;
            set => SetProperty(ref _searchCommonNames, value);
        }

        public bool Enabled
        {
            get => _enabled;
            set => SetProperty(ref _enabled, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        /// <summary>
        /// Starts true and is read only by ButtonOkCanExecute, so OK is enabled even while loading.
        /// </summary>
        private bool _buttonOkCanExecute = true;

        /// <summary>
        /// Fills the view with sample data for the designer only; the arguments and close action
        /// stay unset.
        /// </summary>
        [Obsolete("Design time constructor")]
        public SearchResultCommonNameSelectorViewModel()
        {
            Button_Ok = new DelegateCommand(ButtonOkExecute, ButtonOkCanExecute);
            Button_Cancel = new DelegateCommand(ButtonCancelExecute);
            SearchCommonNames = new ObservableCollection<FormFieldViewModel>
            {
                new FormFieldViewModel(new FormField("fieldName1", "fieldCommonName1")),
                new FormFieldViewModel(new FormField("fieldName2", "fieldCommonName2"))
            };
            SearchCommonName = SearchCommonNames.First();
            Enabled = true;
            Message = "Message1";
        }

        /// <summary>
        /// The owner may be null; it is used only as the parent of the failure message box.
        /// </summary>
        public SearchResultCommonNameSelectorViewModel(SearchResultCommonNameSelectorArguments arguments, Action<bool?> closeAction, Window owner)
        {
            Button_Ok = new DelegateCommand(ButtonOkExecute, ButtonOkCanExecute);
            Button_Cancel = new DelegateCommand(ButtonCancelExecute);
            _arguments = arguments ?? throw new ArgumentNullException(nameof(arguments));
            _closeAction = closeAction ?? throw new ArgumentNullException(nameof(closeAction));
            _owner = owner;
            Message = Localization.LoadingMessage;
        }

        /// <summary>
        /// Any exception during loading is logged, shown in Message and in a failure box. The
        /// finally block still enables the dialog and refreshes the OK command, so the user can
        /// always close it.
        /// </summary>
        internal async Task OnLoaded()
        {
            try
            {
                var models = await LoadFilteredModels();
                var availableFields = GetAvailableFields(models);
                var preselected = GetPreselectedField(availableFields);

                // All bound values are set together in one UI-thread call, so the list and its
                // selection appear at the same time.
                DispatcherHelper.InvokeUi(() =>
                {
                    Enabled = true;
                    SearchCommonNames = availableFields;
                    SearchCommonName = preselected;
                    Message = Localization.SearchResultCommonNameSelector_Message;
                    _buttonOkCanExecute = true;
                    Button_Ok.RaiseCanExecuteChanged();
                    // Raising PropertyChanged for the command too makes bindings re-read it, not
                    // only its CanExecute.
                    RaisePropertyChanged(nameof(Button_Ok));
                });
            }
            catch (Exception e)
            {
                _log.Error(e, Localization.SearchResultCommonNameSelector_Error);
                DispatcherHelper.InvokeUi(() => Message = Localization.SearchResultCommonNameSelector_Error);
                CommonServices.CommonService.MessageBoxHelper.ShowFailure(_owner, Localization.SearchResultCommonNameSelector_Error, null);
            }
            finally
            {
                DispatcherHelper.InvokeUi(() => Enabled = true);
                DispatcherHelper.InvokeUi(() => Button_Ok.RaiseCanExecuteChanged());
                DispatcherHelper.InvokeUi(() => RaisePropertyChanged(nameof(Button_Ok)));
            }
        }

        /// <summary>
        /// Each stage sets a status message and then waits 250 ms, so loading takes at least 750 ms
        /// plus the two fetches.
        /// </summary>
        private async Task<List<FormFieldViewModel>> LoadFilteredModels()
        {
            await Task.Delay(250);
            DispatcherHelper.InvokeUi(() => Message = Localization.SearchResultCommonNameSelector_LoadingFields);
            await Task.Delay(250);
            // The result is null when the fetch fails; SetElementFormatFilterProperty and
            // GetAvailableFields both accept a null list.
            var models = await _arguments.FormFieldsFetcher.FetchAllFormFieldModels(_arguments.SiteType);
            DispatcherHelper.InvokeUi(() => Message = Localization.SearchResultCommonNameSelector_FilteringFields);
            await Task.Delay(250);
            var filterResult = await _arguments.FormFieldsFetcher.FilterFormList(_arguments.ItemURI, _arguments.SearchScope, _arguments.SiteType);
            // The filter is applied to the same model objects, which are then returned unchanged
            // as a list.
            _arguments.FormFieldsFetcher.SetElementFormatFilterProperty(filterResult.ElementFormatFilter, models);
            return models;
        }

        private static ObservableCollection<FormFieldViewModel> GetAvailableFields(List<FormFieldViewModel> formFields)
        {
            // Keeps a field only if one of its descriptions has type DateTime; null fields and
            // fields without descriptions are dropped.
            var availableFields = formFields?
                .Where(f => f?.FieldDescriptions?.Any(d => d?.FieldType == TypeEnum.DateTime) ?? false)
                .ToObservableOrDefault() ?? new ObservableCollection<FormFieldViewModel>();
            // An empty result gets one fallback field, so the list is never empty and OnLoaded
            // always has something to select.
            if (!availableFields.Any())
                availableFields.Add(new FormFieldViewModel(new FormField("Geändert am", DefaultPreselectedSearchCommonName)));
            return availableFields;
        }

        private FormFieldViewModel GetPreselectedField(ObservableCollection<FormFieldViewModel> availableFields)
        {
            var preselectedName = _arguments.PreselectedSearchCommonName ?? DefaultPreselectedSearchCommonName;
            // Tries, in order, an exact match, a case-insensitive match, a case-insensitive prefix
            // match and then the first entry. For "Geaendert_am" with fields "geaendert_am_x" and
            // "geaendert_am", the second step picks "geaendert_am" before the prefix step is
            // reached.
            return availableFields.FirstOrDefault(a => a?.FieldCommonName == preselectedName) ??
                   availableFields.FirstOrDefault(a => string.Equals(a?.FieldCommonName, preselectedName, StringComparison.InvariantCultureIgnoreCase)) ??
                   availableFields.FirstOrDefault(a => a?.FieldCommonName.StartsWith(preselectedName, StringComparison.InvariantCultureIgnoreCase) ?? false) ??
                   availableFields.FirstOrDefault();
        }

        private bool ButtonOkCanExecute() => _buttonOkCanExecute;

        /// <summary>
        /// Reports true, which the window turns into its DialogResult.
        /// </summary>
        private void ButtonOkExecute()
        {
            _closeAction.Invoke(true);
        }

        private void ButtonCancelExecute()
        {
            _closeAction.Invoke(false);
        }
    }
}
