/*
 * Represents one recent search as a ribbon button. Assigning SearchQuery formats it once,
 * synchronously, into a label, a tooltip title and tooltip details. Changing either tooltip part
 * rebuilds the combined ToolTip. GetXML turns the same texts into a button element whose id comes
 * from a per-instance number. Clicking publishes the stored query on the event aggregator so
 * another part of the program can run it.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

using Prism.Events;
using Prism.Mvvm;
using Serilog;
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
    public class RecentSearchItemViewModel : ViewModelBase
    {
        public ICommand RecentSearchClickCommand { get; set; }

        private const string recentRibbonButtonPrefix = "UnRibbonButtonRecentItem";
        /// <summary>
        /// Shared by all instances of this class, so ids are numbered 0, 1, 2… in creation order
        /// for the lifetime of the process.
        /// </summary>
        private static int _idCount = 0;
        private int _id;

        private SearchQuery _searchQuery;
        public SearchQuery SearchQuery
        {
            get { return _searchQuery; }
            // The formatter is awaited through AsyncHelpers.RunSync, so this setter blocks until
            // formatting ends; a null result leaves all three texts null.
            set
            {
                _searchQuery = value;
                var result = AsyncHelpers.RunSync(() => SearchQueryFormatter.FormatSearchQuery(_searchQuery));
                DisplayText = result?.DisplayTextClipped;
                ToolTipTitle = result?.ToolTipTitle;
                ToolTipDetails = result?.ToolTipDetails;
            }
        }

        private ISearchQueryFormatter SearchQueryFormatter { get; }

        /// <summary>
        /// Plain auto-property: it raises no change notification, so a binding reads it only when
        /// it first evaluates.
        /// </summary>
        public string DisplayText { get; set; }
        private string _toolTip;
        public string ToolTip 
        {
            get 
            {
                return _toolTip;
            }
            // Any value passed in is discarded; the tooltip is always rebuilt from title and
            // details. For example, title "A" with details "B" gives "A", a line break, "B", and
            // an empty title gives "B" alone.
            set 
            {
                value = new string[]
                    {
                        _toolTipTitle,
                        _toolTipDetails
                    }.JoinNotNullOrEmpty(Environment.NewLine);

                SetProperty(ref _toolTip, value);
            }
        }

        private string _toolTipTitle;
        public string ToolTipTitle
        {
            get
            {
                return _toolTipTitle;
            }
            set
            {
                // SetProperty returns true only when the value actually changed, so ToolTip is
                // rebuilt only then; the null passed to it is ignored by its setter.
                if (SetProperty(ref _toolTipTitle, value))
                    ToolTip = null;
            }
        }

        private string _toolTipDetails;
        public string ToolTipDetails
        {
            get
            {
                return _toolTipDetails;
            }
            set
            {
                if (SetProperty(ref _toolTipDetails, value))
                    ToolTip = null;
            }
        }

        public RecentSearchItemViewModel()
        {
            RecentSearchClickCommand = new DelegateCommand(RecentSearch_Command_Execute, RecentSearch_Command_CanExecute);
            // Taken before the increment, so the first instance gets 0 and the counter moves on to
            // 1.
            _id = _idCount++;

            // Created once per item from the shared hierarchy provider, before any SearchQuery is
            // assigned.
            SearchQueryFormatter = new SearchQueryFormatter(HierarchyProviderService.Instance.HierarchyProvider);
        }

        private void RecentSearch_Command_Execute()
        {
            // The payload carries whatever query is current at click time, marked with the
            // SearchQuery link mode.
            var payload = new SearchLinkButtonClickEventPayload()
            {
                LinkMode = Controls.SearchLinkButton.SearchLinkButtonMode.SearchQuery,
                SearchQuery = SearchQuery
            };

            _eventAggregator.GetEvent<SearchLinkButtonClickEvent>().Publish(payload);
        }

        private bool RecentSearch_Command_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Prefix plus the instance number, e.g. "UnRibbonButtonRecentItem3" for the fourth item
        /// created; GetXML uses it as the button id.
        /// </summary>
        public string XMLID
        {
            get
            {
                return recentRibbonButtonPrefix + _id.ToString();
            }
        }

        public string GetXML()
        {
            // Texts are trimmed and null ones stay null; onAction names the callback that the
            // ribbon calls for every recent-search button.
            return SearchQueryFormatter.ToHtmlElement("button",
                SearchQueryFormatter.ToHtmlAttribute("id", XMLID),
                SearchQueryFormatter.ToHtmlAttribute("label", DisplayText?.Trim()),
                SearchQueryFormatter.ToHtmlAttribute("screentip", ToolTipTitle?.Trim()),
                SearchQueryFormatter.ToHtmlAttribute("supertip", ToolTipDetails?.Trim()),
                SearchQueryFormatter.ToHtmlAttribute("onAction", "OnActionRecent"));
        }
    }
}
