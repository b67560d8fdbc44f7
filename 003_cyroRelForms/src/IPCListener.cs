/*
 * Receives XDMessaging datagrams on the local client callback channel and turns them into UI
 * actions: opening item URIs, publishing a search, or initializing or disconnecting the hierarchy
 * provider. GetListener builds an instance, and CreateListener hooks MessageReceived to a new
 * helper's listener. Search payloads are flat string lists of key/value pairs. FindFormId first
 * strips an optional form.id pair, then ParseFormSearchValues or ParseSearchValues builds the
 * SearchQuery, and both pass the remaining pairs through ParseCommonSearchValues. UI work and
 * event publishing are invoked on the current dispatcher.
 */
using cyroRel.API.Events;
using cyroRel.API.IPC;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using XDMessaging;
using XDMessaging.Entities.Listeners;
using XDMessaging.Messages;
using Localization = cyroRel.Resources.Localization;
using CommonServices = cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Forms
{
    public class IPCListener
    {
        private MainViewModel _viewModel { get; }
        private cyroRel.API.IHierarchyProvider _hierarchyProvider { get; }
        private IEventAggregator _eventAggregator { get; }

        public IPCListener(MainViewModel viewModel, cyroRel.API.IHierarchyProvider hierarchyProvider, IEventAggregator eventAggregator)
        {
            _viewModel = viewModel;
            _hierarchyProvider = hierarchyProvider;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// The new instance is referenced only through the MessageReceived subscription on the
        /// returned helper's listener.
        /// </summary>
        public static cyroRel.API.IPC.Helper GetListener(MainViewModel viewModel, cyroRel.API.IHierarchyProvider hierarchyProvider, IEventAggregator eventAggregator)
            => new IPCListener(viewModel, hierarchyProvider, eventAggregator).CreateListener();

        public cyroRel.API.IPC.Helper CreateListener()
        {
            var helper = new cyroRel.API.IPC.Helper();
            // Only this channel is registered, but MessageReceived still checks the channel name
            // of each datagram.
            helper.Listener.RegisterChannel(ChannelNames.LocalClientCallbackChannel);
            helper.Listener.MessageReceived += MessageReceived;

            return helper;
        }

        private void MessageReceived(object sender, XDMessageEventArgs e)
        {
            // Datagrams from any other channel are ignored.
            if (e.DataGram.Channel != ChannelNames.LocalClientCallbackChannel)
                return;

            // The payload is cast straight to an IPCMessage datagram.
            TypedDataGram<IPCMessage> dataGram = (TypedDataGram<IPCMessage>)e.DataGram;

            switch (dataGram.Message.Command)
            {
                case IPCMessageCommands.BrowseItem:
                    // BrowseItem needs Data[0] to name a PreferredClient. Without it, or if the
                    // name does not parse, the message is dropped with no feedback.
                    if (dataGram.Message.Data == null || dataGram.Message.Data.Length == 0)
                        return;

                    if (!Enum.TryParse(dataGram.Message.Data[0], out PreferredClient preferredClient))
                        return;

                    // Only the matching host acts on the request: inside Outlook it needs
                    // PreferredClient.Outlook, otherwise Standalone. A broadcast is therefore
                    // handled by one kind of client only.
                    if ((_viewModel.IsInOutlook && preferredClient != PreferredClient.Outlook) ||
                        (!_viewModel.IsInOutlook && preferredClient != PreferredClient.Standalone))
                    {
                        return;
                    }

                    // The pane is shown before the URIs are opened, even if ShowElementAndActivate
                    // later returns early.
                    MainViewModel.SharedRibbon.ShowCustomPane();

                    if (dataGram?.Message is not null)
                    {
                        // The single ItemUri is merged into ItemUris and placed first unless it is
                        // already present. For example, ItemUri "b" with ["a","b"] stays
                        // ["a","b"], while "c" gives ["c","a","b"].
                        var itemUris = dataGram.Message.ItemUris?.ToList() ?? [];
                        if (!string.IsNullOrEmpty(dataGram.Message.ItemUri) && !itemUris.Contains(dataGram.Message.ItemUri))
                            itemUris.Insert(0, dataGram.Message.ItemUri);

                        // Opening items and activating the ribbon touch the UI, so they run on the
                        // dispatcher; each string becomes an ItemURI.
                        Helper.CurrentDispatcher.Invoke(() => ShowElementAndActivate(itemUris.Select(a => new ItemURI(a)).ToArray()));
                    }

                    return;

                case IPCMessageCommands.Search:

                    // A copy is taken because FindFormId removes the form.id pair from the list it
                    // is given.
                    var data = dataGram.Message.Data.ToList();
                    //decode formid
                    var formId = FindFormId(data);
                    // null means form.id was present but unusable, and that has already been
                    // reported. -1 means no form.id was sent.
                    if (formId == null) return;

                    // A non-negative id loads a stored search form. Otherwise a plain query is
                    // built from the pairs alone.
                    SearchQuery searchQuery = formId >= 0 ? ParseFormSearchValues(formId.Value, data) : ParseSearchValues(data);
                    if (searchQuery == null) return;

                    // The query is published as a SearchLinkButtonClickEvent in SearchQuery mode,
                    // the same event a search link button raises.
                    Helper.CurrentDispatcher.Invoke(() => _eventAggregator.GetEvent<SearchLinkButtonClickEvent>().Publish(new SearchLinkButtonClickEventPayload() { LinkMode = Controls.SearchLinkButton.SearchLinkButtonMode.SearchQuery, SearchQuery = searchQuery }));
                    return;


                case IPCMessageCommands.Login:
                    // Login and Logout read no data; they only initialize or disconnect the
                    // hierarchy provider.
                    _viewModel.InitializeHierarchyProvider();
                    break;
                case IPCMessageCommands.Logout:
                    _hierarchyProvider.Disconnect();
                    break;
            }
        }

        /// <summary>
        /// The request is dropped, not queued, while loading is shown or the provider is missing or
        /// not initialized.
        /// </summary>
        private void ShowElementAndActivate(ItemURI[] itemUris)
        {
            if (_viewModel.IsLoadingVisible)
                return;

            if (_hierarchyProvider == null || !_hierarchyProvider.IsInitialized)
                return;

            try
            {
                // Any exception from event subscribers or ribbon activation is shown as a wrong
                // item URI message and not rethrown.
                _eventAggregator.GetEvent<OpenItemURIsRequestedEvent>().Publish(itemUris);
                MainViewModel.SharedRibbon.ActivateIt();
            }
            catch (Exception)
            {
                CommonService.MessageBoxHelper.ShowFailure(Localization.Wrong_ItemUri);
            }
        }

        /// <summary>
        /// Returns -1 when there is no form.id key, and null after reporting a missing or
        /// non-integer value. Otherwise it returns the id after removing both key and value from
        /// data. For example, ["form.id","12","keyword","x"] returns 12 and leaves ["keyword","x"].
        /// </summary>
        private int? FindFormId(List<string> data)
        {
            // Only the first occurrence is found, matched case-sensitively.
            int pos = data.IndexOf("form.id");
            if (pos < 0) return -1;

            if (pos + 1 >= data.Count)
            {
                CommonService.MessageBoxHelper.ShowFailure("Search by form.id can not be executed: form.id value is missing.");
                return null;
            }

            if (!int.TryParse(data[pos + 1], out int formId))
            {
                CommonService.MessageBoxHelper.ShowFailure($"Search by form.id='{data[pos + 1]}' can not be executed: Value is not a valid Int32.");
                return null;
            }

            // The value is removed before the key so that pos still points at the key.
            data.RemoveAt(pos + 1);
            data.RemoveAt(pos);
            return formId;
        }

        private SearchQuery ParseSearchValues(List<string> data)
        {
            var searchQuery = new SearchQuery();
            // Without a field parser, any key other than keyword, context or uri fails the whole
            // search.
            if (!ParseCommonSearchValues(searchQuery, data)) return null;

            return searchQuery;
        }

        /// <summary>
        /// Entries come in key/value pairs; an odd count leaves a key with no value, which is
        /// reported like the other errors.
        /// </summary>
        private bool ParseCommonSearchValues(SearchQuery searchQuery, List<string> data, ParseKeywordAction parser = null)
        {
            // ipc format: keyword searchkeyword, context uri, ...
            for (int i = 0; i < data.Count; )
            {
                // i moves past both key and value, so each pass of the loop consumes one pair.
                var keyword = data[i++];
                if (i >= data.Count)
                {
                    CommonService.MessageBoxHelper.ShowFailure($"Search with {keyword} can not be executed: {keyword} value is missing.");
                    return false;
                }
                var val = data[i++];

                // Keys are matched case-insensitively; a null key falls through to the default
                // branch.
                switch (keyword?.ToLowerInvariant())
                {
                    case "keyword":
                        // A blank value leaves SearchText as it was, and a later keyword pair
                        // overwrites an earlier one.
                        if (!string.IsNullOrWhiteSpace(val))
                            searchQuery.SearchText = val.Trim();
                        continue;

                    case "context":
                        // "Use" is stripped so that, for example, "UseEverywhere" and "Everywhere"
                        // map to the same SearchScope.
                        if (Enum.TryParse<SearchScope>(val.Replace("Use", ""), out SearchScope scope))
                        {
                            searchQuery.Scope = scope;
                            continue;
                        }
                        CommonService.MessageBoxHelper.ShowFailure($"Search with context={val} can not be executed.{Environment.NewLine}Valid values for context are: {string.Join(", ", Enum.GetNames(typeof(SearchScope)))}");
                        return false;

                    case "uri":
                        searchQuery.CurrentItemUri = val;
                        // SiteType comes from the first site whose item URI prefixes the given
                        // URI, or NotSet if none does. The site list is fetched synchronously.
                        searchQuery.SiteType = _hierarchyProvider.GetSiteItemsSync().Find(site => searchQuery.CurrentItemUri.StartsWithItemUri(site.ItemUri))?.SiteType ?? HierarchySiteType.NotSet;
                        continue;

                    default:
                        // A true result continues the loop, and false aborts without a further
                        // message. null, which is also the result when no parser is given, is
                        // reported as an unknown key.
                        bool? parsed = parser?.Invoke(searchQuery, keyword, val);
                        if (parsed ?? false) continue;

                        if (parsed is null)
                            cyroRel.Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowFailure($"Search with {keyword}='{val}' can not be executed: Unknown key '{keyword}'.");
                        return false;
                }
            }

            return true;
        }

        private SearchQuery ParseFormSearchValues(int formId, List<string> data)
        {
            // Blocks until the async form lookup completes; this still runs in the message
            // handler, not on the dispatcher.
            var item = cyroRel.Utils.AsyncHelpers.RunSync(() => _hierarchyProvider.Search_GetFormAsync(formId));
            if (item.IsFailure || item.Result is null)
            {
                CommonService.MessageBoxHelper.ShowFailure($"Search by form-id '{formId}' can not be executed: No form with this id found.");
                return null;
            }

            SearchForm form = item.Result;

            // A form context that does not parse falls back to Everywhere instead of failing.
            if (!Enum.TryParse<SearchScope>(form.SearchContextForm.Replace("Use", ""), out SearchScope scope))
                scope = SearchScope.Everywhere;

            List<SearchSort> sorting = null;
            if (!string.IsNullOrEmpty(form.SortByField))
            {
                // Sorting is set only when the form names a sort field, with the direction taken
                // from SortDescending.
                var nameAndType = form.SortByField.ExtractNameAndType();
                sorting = [new(nameAndType, form.SortDescending ? ListSortDirection.Descending : ListSortDirection.Ascending)];
            }

            // Form settings are applied first, so keyword, context and uri pairs parsed next can
            // override them.
            SearchQuery searchQuery = new SearchQuery
            {
                CurrentItemUri = form.ItemURI,
                SiteType = form.SiteType,
                Scope = scope,
                Sorting = sorting
            };

            var parser = new SearchFormKeywordParser(CommonService.MessageBoxHelper);
            // Unknown keys go to the form's field parser; a false or null result ends the search
            // with no query.
            if (!ParseCommonSearchValues(searchQuery, data, (s, k, v) => parser.ParseFieldKeyword(k, v, form))) return null;

            List<SearchParam> searchParams = [];

            // Default attribute strings of every form attribute become search params, added after
            // the IPC pairs are parsed.
            if (form.Attributes?.Count > 0)
            {
                foreach (var searchFormAttribute in form.Attributes)
                {
                    if (searchFormAttribute.DefaultSearchAttributeString?.Count() > 0)
                    {
                        foreach (var defaultString in searchFormAttribute.DefaultSearchAttributeString)
                        {
                            searchParams.AddRange(SearchFormAttribute.ConvertToSearchParams(new[] { defaultString }));
                        }
                    }
                }
            }

            foreach (var searchParam in searchParams)
                searchQuery.AddSearchParam(searchParam);

            return searchQuery;
        }

        /// <summary>
        /// Handler contract for extra keys: true means handled, false means failed, null means
        /// unknown.
        /// </summary>
        private delegate bool? ParseKeywordAction(SearchQuery searchQuery, string keyword, string value);
    }
}
