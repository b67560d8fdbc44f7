/*
 * Bundles what the common-name selector needs: the fetcher, plus the site type, item URI and
 * search scope passed to its queries, and an optional preselected common name.
 */
using System;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Forms.Controls.Search
{
    public class SearchResultCommonNameSelectorArguments
    {
        public string PreselectedSearchCommonName { get; }
        public IFormFieldsFetcher FormFieldsFetcher { get; }
        public HierarchySiteType SiteType { get; }
        public string ItemURI { get; }
        public SearchScope SearchScope { get; }

        public SearchResultCommonNameSelectorArguments(
            IFormFieldsFetcher formFieldsFetcher,
            HierarchySiteType siteType,
            string itemURI,
            SearchScope searchScope,
            string preselectedSearchCommonName = null)
        {
            // Only the fetcher is required; a null preselected name later falls back to the view
            // model's default.
            FormFieldsFetcher = formFieldsFetcher ?? throw new ArgumentNullException(nameof(formFieldsFetcher));
            SiteType = siteType;
            ItemURI = itemURI;
            SearchScope = searchScope;
            PreselectedSearchCommonName = preselectedSearchCommonName;
        }
    }
}
