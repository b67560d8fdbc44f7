using Nornenia.Unify.Common.Search;

using System;
using System.Windows.Input;

using cyroRel.Common.WPF;
using cyroRel.Forms.Controls;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Helpers;
using cyroRel.Forms.Services;
using cyroRel.Utils;

namespace cyroRel.Forms.ViewModel
{
    /// <summary>
    /// <see cref="FavoriteSearchItemViewModel"/> are used to make predefined saved searches available for the user
    /// All <see cref="FavoriteSearchItemViewModel"/> are shown in ribbon commands group
    /// <see cref="FavoriteSearchItemViewModel"/> serve two different interfaces
    /// 1) For setting / removing / modifying / loading / updating a FavoriteSearch the property <see cref="SearchQuery"/> is setup properly
    /// 2) For making complex new saved searches available without recalculation and exact match of a QuickItem's name
    ///    and the names below the Hierarchy in a Facet Term or Quick Search the properties <see cref="ToolTipTitle"/> and <see cref="ToolTipDetails"/> are setup
    /// </summary>
    public class FavoriteSearchItemViewModel : ViewModelBase
    {
        private ISearchQueryFormatter SearchQueryFormatter { get; }

        public ICommand FavoriteSearchClickCommand { get; }
        public SearchQuery SearchQuery { get; }

        private static int _idCount = 0;
        private int _id;

        private const string recentRibbonButtonPrefix = "UnRibbonButtonFavoriteSearchItem";

        private string _toolTip;
        private string _toolTipTitle;
        private string _toolTipDetails;

        public string Name { get; }

        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                // The assigned value is ignored; the tooltip is always rebuilt from title and
                // details, joined by a newline and skipping empty parts, so callers set it to null
                // just to refresh it.
                value = new string[] { _toolTipTitle, _toolTipDetails }.JoinNotNullOrEmpty(Environment.NewLine);
                SetProperty(ref _toolTip, value);
            }
        }

        public string ToolTipTitle
        {
            get { return _toolTipTitle; }
            set {
                if (SetProperty(ref _toolTipTitle, value))
                {
                    // Rebuilds ToolTip only when the title actually changed.
                    ToolTip = null;
                }
            }
        }

        public string ToolTipDetails
        { get { return _toolTipDetails; }
            set {
                if (SetProperty(ref _toolTipDetails, value))
                {
                    ToolTip = null;
                }
            }
        }

        public FavoriteSearchItemViewModel(SearchQuery searchQuery, string name)
        {
            SearchQuery = searchQuery;
            Name = name;
            FavoriteSearchClickCommand = new DelegateCommand(FavoriteSearch_Command_Execute, FavoriteSearch_Command_CanExecute);
            // Each instance takes the next number from a static counter, so XMLID stays distinct
            // among items created in this process.
            _id = _idCount++;

            SearchQueryFormatter = new SearchQueryFormatter(HierarchyProviderService.Instance.HierarchyProvider);
            // Formatting is asynchronous but is waited on here, so construction blocks until the
            // tooltip text is ready.
            var formatterResult = AsyncHelpers.RunSync(() => SearchQueryFormatter.FormatSearchQuery(SearchQuery));
            // A null formatter result leaves both tooltip parts null and the tooltip empty.
            ToolTipTitle = formatterResult?.ToolTipTitle;
            ToolTipDetails = formatterResult?.ToolTipDetails;
        }

        private void FavoriteSearch_Command_Execute()
        {
            // Clicking publishes the stored query as a search-link event; running the search is
            // left to the subscribers.
            _eventAggregator.GetEvent<SearchLinkButtonClickEvent>().Publish(new SearchLinkButtonClickEventPayload() { LinkMode = Controls.SearchLinkButton.SearchLinkButtonMode.SearchQuery, SearchQuery = SearchQuery });
        }

        private bool FavoriteSearch_Command_CanExecute()
        {
            return true;
        }

        #region ribbon button properties and methods

        /// <summary>
        /// Gets the view model XML identifier.
        /// </summary>
        /// <value>
        /// The view model XML identifier.
        /// Used for ribbonx XML binding
        /// </value>
        public string XMLID
        {
            get
            {
                // Ribbon XML refers to the button by this id, e.g. prefix plus 3 for the fourth
                // item created.
                return recentRibbonButtonPrefix + _id.ToString();
            }
        }

        /// <summary>
        /// Gets the XML for the Ribbon buttons.
        /// </summary>
        public string GetXML()
        {
            // Name and tooltip parts are trimmed before they become ribbon attributes; onAction
            // names the shared ribbon callback.
            return SearchQueryFormatter.ToHtmlElement("button",
                SearchQueryFormatter.ToHtmlAttribute("id", XMLID, false),
                SearchQueryFormatter.ToHtmlAttribute("label", Name?.Trim(), false),
                SearchQueryFormatter.ToHtmlAttribute("screentip", ToolTipTitle?.Trim(), false),
                SearchQueryFormatter.ToHtmlAttribute("supertip", ToolTipDetails?.Trim(), false),
                SearchQueryFormatter.ToHtmlAttribute("onAction", "OnActionFavoriteSearch", false)
                );
        }

        #endregion
    }
}
