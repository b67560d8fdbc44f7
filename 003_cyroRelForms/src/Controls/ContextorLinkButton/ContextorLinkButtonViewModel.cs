/*
 * Holds the state behind a context link button and turns a click into a published search. Changing
 * CategoryTerm or ValueTerm rebuilds the localized ToolTip, and ValueTerm also derives a shortened
 * display text. SearchCommand, created on first access, either reuses an explicitly assigned
 * SearchParam or builds one from the two terms, then publishes it as a
 * SearchCategoryContextorAddEvent through the event aggregator inherited from the base class.
 */
using System;
using Nornenia.Unify.Common.Search;
using System.Windows.Input;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using Prism.Mvvm;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.Forms.Controls.ContextorLinkButton
{
using Resources = cyroRel.Resources;
    public class ContextorLinkButtonViewModel : ViewModelBase
    {
        private ICommand _searchCommand;
        private string _categoryTerm;
        public string _valueTerm;
        private string _valueTermTruncated;
        private String _toolTip;
        private SearchParam _searchParam;

        #region Constructors

        public ContextorLinkButtonViewModel()
        {
        }

        #endregion

        #region Events

        public ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // The command is typed on string, but SearchExecute ignores its parameter and
                    // works only from the view model's fields.
                    _searchCommand = new DelegateCommand<string>(SearchExecute);
                }

                return _searchCommand;
            }
        }

        #endregion

        #region Aktions

        // Führt die Suche über den EventAggregator im Main aus
        private void SearchExecute(string searchParameter)
        {
            // SearchParam für die Suche ist entweder vorhanden (dann ist dieser im VM vorhanden) oder muss aus den VM Parametern erzeugt werden
            SearchParam searchParamForEvent = null;

            // An assigned SearchParam takes precedence; the category and value terms are used only
            // when none was set.
            if (_searchParam != null)
            {
                searchParamForEvent = _searchParam;
            }
            else
            {
                // Builds a single-value, string-typed equality match of the value term within the
                // named category.
                searchParamForEvent = new SearchParam()
                {
                    CommonName = _categoryTerm,
                    Values = _valueTerm,
                    Occurance = SearchOccurance.Single,
                    Operator = SearchOperator.Equal,
                    ValType = Nornenia.Unify.Common.Search.ValueType.String
                };
            }

            _eventAggregator.GetEvent<cyroRel.Forms.Controls.Search.SearchCategoryContextorAddEvent>().Publish(searchParamForEvent);
        }

        #endregion

        #region Properties

        public string CategoryTerm
        {
            get { return _categoryTerm; }
            set 
            {
                // SetProperty returns true only when the value actually differs, so assigning the
                // same term again does not rebuild the tooltip.
                if (SetProperty(ref _categoryTerm, value))
                {
                    UpdateToolTip();
                }
            }
        }

        public string ValueTerm
        {
            get { return _valueTerm; }
            set
            {
                if (SetProperty(ref _valueTerm, value))
                {
                    UpdateToolTip();
                    // Example: a 25-character value becomes its first 20 characters plus " ...",
                    // while a value of exactly 20 characters is kept unchanged. A null value stays
                    // null, because the null-conditional comparison is false.
                    this.ValueTermTruncated = _valueTerm?.Length > 20 ? _valueTerm.Substring(0, 20) + " ..." : _valueTerm;
                }
            }
        }

        public string ValueTermTruncated
        {
            get { return _valueTermTruncated; }
            set
            {
                if (SetProperty(ref _valueTermTruncated, value))
                {
                    UpdateToolTip();
                }
            }
        }
        
        private void UpdateToolTip()
        {
            // Both terms must be non-null to produce a tooltip, but empty strings count as
            // present.
            if (CategoryTerm is null || ValueTerm is null)
            {
                ToolTip = string.Empty;
                return;
            }
            // Uses the full ValueTerm, not the truncated one, between the two localized text
            // fragments.
            ToolTip = $"{Resources.Localization.ContextorLinkButton_ToolTip_1}{CategoryTerm}='{ValueTerm}'{Resources.Localization.ContextorLinkButton_ToolTip_2}";
        }

        public String ToolTip
        {
            get { return _toolTip; }
            set { SetProperty(ref _toolTip, value); }
        }
        
        public SearchParam SearchParam
        {
            get { return _searchParam; }
            // No change notification is raised; SearchExecute reads the field when the command
            // runs.
            set { _searchParam = value; }
        }

        #endregion

    }


}
