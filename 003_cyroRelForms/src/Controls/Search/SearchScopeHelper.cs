/*
 * Supplies a shared, lazily built map from each search scope to the localized label and tooltip
 * shown for it. The first read of SearchScopeItems fills the static dictionary with three entries:
 * current folder, sub-elements and all sites. Later reads return that same instance.
 */
namespace cyroRel.Forms.Controls.Search;

using System.Collections.Generic;

public static class SearchScopeHelper
{
    private static Dictionary<Nornenia.Unify.Common.Search.SearchScope, SearchScopeItem> _searchScopeItems = new();

    public static Dictionary<Nornenia.Unify.Common.Search.SearchScope, SearchScopeItem> SearchScopeItems
    {
        get
        {
            // Refilling happens only when the dictionary is empty, so a caller that clears it gets
            // the three entries back on the next read, while one that removes only some entries
            // does not.
            if (_searchScopeItems == null || _searchScopeItems.Count == 0)
            {
                // Resource strings are copied into the item when the map is filled, so later reads
                // return those stored values, not fresh lookups.
                SearchScopeItem mot = new() {
                    ContentDescription = cyroRel.Resources.Localization.UnRibbonButtonCurrentFolder,
                    ContentToolTip = cyroRel.Resources.Localization.UnRibbonButtonCurrentFolder_ToolTip
                };
                _searchScopeItems.Add(
                    Nornenia.Unify.Common.Search.SearchScope.CurrentFolder,
                    mot);

                SearchScopeItem sot = new()
                {
                    ContentDescription = cyroRel.Resources.Localization.UnRibbonButtonSubElements,
                    ContentToolTip = cyroRel.Resources.Localization.UnRibbonButtonSubElements_ToolTip
                };
                _searchScopeItems.Add(
                    Nornenia.Unify.Common.Search.SearchScope.IncludeSubColumns,
                    sot);

                SearchScopeItem aot = new()
                {
                    ContentDescription = cyroRel.Resources.Localization.UnRibbonButtonAllSites,
                    ContentToolTip = cyroRel.Resources.Localization.UnRibbonButtonAllSites_ToolTip
                };
                _searchScopeItems.Add(
                    Nornenia.Unify.Common.Search.SearchScope.AllSites,
                    aot);
            }
            // Returns the live dictionary, so any change one caller makes is seen by every other
            // caller.
            return _searchScopeItems;
        }
    }
    /// <summary>
    /// Holds the two display strings for one scope; both stay null until set.
    /// </summary>
    public class SearchScopeItem
    {
        private string _contentDescription;
        private string _contentToolTip;
        public string ContentDescription
        {
            get { return _contentDescription; }
            set { _contentDescription = value; }
        }
        public string ContentToolTip
        {
            get { return _contentToolTip; }
            set { _contentToolTip = value; }
        }
    }
}
