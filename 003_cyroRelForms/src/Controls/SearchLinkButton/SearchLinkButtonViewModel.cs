/*
 * A view model for a link button that, when clicked, publishes a search-link click event whose
 * payload depends on the button's mode: a parsed search query, a term replacement, or a search
 * form id. Setting the mode, the query JSON, the form info, the term or the text to replace
 * recomputes the display text and the tool tip. UpdateToolTip writes ToolTipTitle and
 * ToolTipDetails, and each change to those rebuilds ToolTip. Because several setters depend on
 * Mode, the tool tip reflects whichever inputs are present when each property is assigned.
 */
using Nornenia.Unify.Common.Search;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.Helpers;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Prism.Commands;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.SearchLinkButton
{
    /// <summary>
    /// NotSet is the first member and therefore the default value, so a new view model throws on
    /// click until Mode is assigned.
    /// </summary>
    public enum SearchLinkButtonMode
    {
        NotSet,
        SearchQuery,
        ReplaceTerm,
        SearchForm
    }

    public class SearchLinkButtonViewModel : ViewModelBase
    {
        private static readonly ILogger _log = Log.ForContext<SearchLinkButtonViewModel>();
        private ICommand _searchCommand;
        private string _searchQueryJson;
        private SearchFormInfo _searchFormInfo;
        private SearchLinkButtonMode _mode;
        private string _textToReplace;
        private string _toolTip;
        private string _toolTipTitle;
        private string _toolTipDetails;
        private string _term;

        private ISearchQueryFormatter SearchQueryFormatter { get; }

        public SearchLinkButtonViewModel()
        {
            // One formatter per instance, built from the hierarchy provider of the shared
            // HierarchyProviderService.
            SearchQueryFormatter = new SearchQueryFormatter(Services.HierarchyProviderService.Instance.HierarchyProvider);
        }

        /// <summary>
        /// Created on first access and reused; the string command parameter is accepted but not
        /// read by SearchExecute.
        /// </summary>
        public ICommand SearchCommand => _searchCommand ??= new Prism.Commands.DelegateCommand<string>(SearchExecute);

        private void SearchExecute(string searchParameter)
        {
            // The payload always carries the mode; the switch fills only the fields that mode
            // uses.
            var payload = new Search.SearchLinkButtonClickEventPayload
            {
                LinkMode = Mode
            };

            switch (Mode)
            {
                case SearchLinkButtonMode.NotSet:
                    // Clicking with an unset mode raises an exception instead of publishing an
                    // empty payload.
                    throw new NotImplementedException("LinkMode must be set on SearchLinkButtonControl, most likely you forgot it.");

                case SearchLinkButtonMode.SearchQuery:
                    payload.SearchQuery = SearchQuery;
                    break;

                case SearchLinkButtonMode.ReplaceTerm:
                    payload.Term = Term;
                    payload.TextToReplace = TextToReplace;
                    break;

                case SearchLinkButtonMode.SearchForm:
                    payload.FormId = SearchFormInfo.FormID;
                    break;

                default:
                    break;
            }

            // Handlers subscribed to SearchLinkButtonClickEvent through _eventAggregator receive
            // the payload.
            _eventAggregator.GetEvent<Search.SearchLinkButtonClickEvent>().Publish(payload);
        }

        public SearchQuery SearchQuery { get; set; }

        public string SearchQueryJson
        {
            get => _searchQueryJson;
            set
            {
                _searchQueryJson = value;

                try
                {
                    // If parsing throws, the error is logged and SearchQuery keeps whatever value
                    // it had before.
                    SearchQuery = SerializationHelper.FromJSONSearchQuery(_searchQueryJson);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Failed to deserialize {SearchQueryJson} to SearchQuery", _searchQueryJson);
                }

                // Display text is only replaced when a query exists, so a null query leaves the
                // earlier text in place.
                if (SearchQuery != null)
                {
                    DisplayText = UpdateToolTip();
                }
            }
        }

        public SearchFormInfo SearchFormInfo
        {
            get => _searchFormInfo;
            set
            {
                _searchFormInfo = value;

                // A null value clears the display text.
                DisplayText = _searchFormInfo?.Header;
            }
        }

        public SearchLinkButtonMode Mode
        {
            get => _mode;
            set
            {
                // SetProperty returns true only when the value actually changes, so reassigning
                // the same mode does no work.
                if (SetProperty(ref _mode, value))
                {
                    var displayText = UpdateToolTip();
                    // Only SearchQuery mode takes its display text from the formatter; the other
                    // modes still refresh the tool tip parts through the call above.
                    if (_mode == SearchLinkButtonMode.SearchQuery && displayText != null)
                    {
                        DisplayText = displayText;
                    }
                }
            }
        }

        public string TextToReplace
        {
            get => _textToReplace;
            set
            {
                if (SetProperty(ref _textToReplace, value))
                {
                    UpdateToolTip();
                }
            }
        }

        private string UpdateToolTip()
        {
            // These early returns leave ToolTipTitle and ToolTipDetails untouched, so an
            // incomplete input keeps the previous tool tip.
            if (Mode == SearchLinkButtonMode.SearchQuery && SearchQuery == null)
                return null;

            if (Mode == SearchLinkButtonMode.ReplaceTerm && (TextToReplace is null || Term is null))
                return null;

            // A query is formatted by running the formatter's async call through
            // AsyncHelpers.RunSync. A replacement builds its text locally, so TextToReplace "a"
            // and Term "b" give the first resource, then 'a', the second resource, 'b' and the
            // third resource.
            var formatterResult = Mode switch
            {
                SearchLinkButtonMode.NotSet => null,

                SearchLinkButtonMode.SearchQuery =>
                    AsyncHelpers.RunSync(() => SearchQueryFormatter.FormatSearchQuery(SearchQuery)),

                SearchLinkButtonMode.ReplaceTerm =>
                    new SearchQueryFormatterResult(null, null, $"{Localization.SearchLinkButton_ToolTip_Replace}'{TextToReplace}'{Localization.SearchLinkButton_ToolTip_Replace_1}'{Term}'{Localization.SearchLinkButton_ToolTip_Replace_2}"),

                SearchLinkButtonMode.SearchForm => null,

                _ => null,
            };


            // With a null result, as in SearchForm mode, both parts are cleared.
            ToolTipTitle = formatterResult?.ToolTipTitle;
            ToolTipDetails = formatterResult?.ToolTipDetails;

            return formatterResult?.DisplayTextClipped;
        }

        public string ToolTip
        {
            get => _toolTip;
            set
            {
                // The assigned value is ignored. The tool tip is rebuilt from title and details
                // joined by a newline: title "T" with null details gives "T", and both set gives
                // "T", newline, details.
                value = new[] { _toolTipTitle, _toolTipDetails }.JoinNotNullOrEmpty(Environment.NewLine);

                SetProperty(ref _toolTip, value);
            }
        }

        public string ToolTipTitle
        {
            get => _toolTipTitle;
            set
            {
                if (SetProperty(ref _toolTipTitle, value))
                {
                    // Null is only a trigger; the ToolTip setter recomputes the joined text.
                    ToolTip = null;
                }
            }
        }

        public string ToolTipDetails
        {
            get => _toolTipDetails;
            set
            {
                if (SetProperty(ref _toolTipDetails, value))
                {
                    ToolTip = null;
                }
            }
        }

        public string Term
        {
            get => _term;
            set
            {
                if (SetProperty(ref _term, value))
                {
                    UpdateToolTip();
                    // The term becomes the display text, even when UpdateToolTip returned null
                    // because TextToReplace is missing.
                    DisplayText = _term;
                }
            }
        }

        private string _displayText;

        public string DisplayText
        {
            get => _displayText;
            set => SetProperty(ref _displayText, value);
        }
    }
}
