// Added for the build (issue 18, session 3, helper A4): the three search operations cyroRel.Forms (003) calls
// (HashExistsViewModel, ResultListDidYouMeanControl, ResultListSAYTViewModel) and no part implemented:
// Search_HashAsync, Search_DoFulltextDidYouMeanSearchAsync, Search_DoFulltextSearchAsYouTypeAsync; further
// ElementFormat_ListMultipleForElementFormatAsync (003 Kids plugin configuration) over ElementFormat_ListMultipleAsync.
// The gRPC contract has no such operations; the UnifyWCF service has them (the first commit's UnifyWcfClient calls
// HashSearch, DoFulltextDidYouMeanSearch and DoFulltextSearchAsYouType). IUnifyWcf (Added/IUnifyWcf.cs) must stay
// implementable by 059's generated UnifyWcfClient, which lacks them, so they get their own contract IUnifyWcfSearch
// (same service namespace, contract name and SOAP actions, so the same endpoint answers it) with its own proxy built like
// UnifyWcf (cached channel factory with the per-channel user context, or a client with the user behaviour).
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using cyroRel.API.UnifyWcfService;
using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    /// <summary>Proxy of the UnifyWCF search operations, built as <see cref="UnifyWcf"/>.</summary>
    public class UnifyWcfSearch : WcfProxy
    {
        private ChannelFactory<IUnifyWcfSearch> _factoryChannel;

        public UnifyWcfSearch(UnifyConfiguration config, ILog logger, string callerId, bool allowFactoryCache, string impersonationUser = null, string bearerToken = null)
            : base(logger, callerId, allowFactoryCache, impersonationUser, bearerToken, config)
        {
        }

        /// <summary>A new channel or client per get; the caller closes it.</summary>
        public IUnifyWcfSearch Channel
        {
            get
            {
                if (useFactory)
                {
                    var factory = TestOrCreateChannelFactory(ref _factoryChannel, Configuration.UnifyServiceUrl, Configuration.WebServiceTimeoutSeconds);
                    IUnifyWcfSearch channel = factory.CreateChannel();
                    AddCyroRelUserContext((IClientChannel)channel);
                    return channel;
                }

                var client = CreateClient(Configuration.UnifyServiceUrl, createWithUrl: (binding, endpoint) => new UnifyWcfSearchClient(binding, endpoint), sendTimeOut: TimeSpan.FromSeconds(Configuration.WebServiceTimeoutSeconds));
                AddBehaviorsClientBase(client);
                return client;
            }
        }
    }

    public partial class HierarchyProvider
    {
        private UnifyWcfSearch _unifyWcfSearch;
        private UnifyWcf _unifyWcfSearchFor;

        /// <summary>The search proxy for the current UnifyWcf proxy (same configuration, user and token; made again when the WCF proxies are).</summary>
        private UnifyWcfSearch UnifyWcfSearch
        {
            get
            {
                if (UnifyWcf == null)
                    InitializeWcf();
                if (_unifyWcfSearch == null || !ReferenceEquals(_unifyWcfSearchFor, UnifyWcf))
                {
                    _unifyWcfSearch = new UnifyWcfSearch(Configuration, _log, nameof(HierarchyProvider), AllowFactoryCache, ImpersonationUser, _state?.BearerToken?.Token);
                    _unifyWcfSearchFor = UnifyWcf;
                }
                return _unifyWcfSearch;
            }
        }

        /// <summary>Documents whose file has the given hash (UnifyWCF HashSearch), one page; the unique hash left out when asked.</summary>
        public async Task<HierarchyProviderResult<SearchResult>> Search_HashAsync(string uniqueHash, string versionIndependentHash, bool excludeUniqueHash, int page, int pageSize, HierarchySiteType siteType = HierarchySiteType.NotSet)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => uniqueHash, () => versionIndependentHash, () => excludeUniqueHash, () => page, () => pageSize, () => siteType);
            using var psw = StartStopWatch();
            TaskResult<SearchResult> taskResult = await WcfCallAsync(() => UnifyWcfSearch.Channel,
                c => c.HashSearchAsync(uniqueHash, versionIndependentHash, excludeUniqueHash, page, pageSize, siteType), parameters, nameof(Search_HashAsync));
            return taskResult.ToHierarchyProviderResult(parameters());
        }

        /// <summary>"Did you mean" suggestions for a search word (UnifyWCF DoFulltextDidYouMeanSearch); the word is in the result's parameters as "searchTerm".</summary>
        public async Task<HierarchyProviderResult<List<SearchSuggestion>>> Search_DoFulltextDidYouMeanSearchAsync(string searchTerm)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => searchTerm);
            using var psw = StartStopWatch();
            TaskResult<List<SearchSuggestion>> taskResult = await WcfCallAsync(() => UnifyWcfSearch.Channel,
                c => c.DoFulltextDidYouMeanSearchAsync(searchTerm), parameters, nameof(Search_DoFulltextDidYouMeanSearchAsync));
            return taskResult.ToHierarchyProviderResultNotNull<List<SearchSuggestion>, List<SearchSuggestion>>(a => a ?? new List<SearchSuggestion>(), parameters());
        }

        /// <summary>Search-as-you-type suggestions for a search (UnifyWCF DoFulltextSearchAsYouType); the search is in the result's parameters as "searchUri".</summary>
        public async Task<HierarchyProviderResult<List<SearchSuggestion>>> Search_DoFulltextSearchAsYouTypeAsync(SearchURI searchUri, List<SearchParameter> searchParams)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => searchUri, () => searchParams);
            using var psw = StartStopWatch();
            TaskResult<List<SearchSuggestion>> taskResult = await WcfCallAsync(() => UnifyWcfSearch.Channel,
                c => c.DoFulltextSearchAsYouTypeAsync(searchUri, searchParams), parameters, nameof(Search_DoFulltextSearchAsYouTypeAsync));
            return taskResult.ToHierarchyProviderResultNotNull<List<SearchSuggestion>, List<SearchSuggestion>>(a => a ?? new List<SearchSuggestion>(), parameters());
        }
    }

    public partial class HierarchyProvider
    {
        /// <summary>
        /// The element formats a kid of an element of <paramref name="parentFormat"/> may have (003 Kids plugin configuration): those of
        /// every element type allowed below the format's type (HierarchyElement.AllowedChildTypes, as the configuration's own fallback
        /// list), each listed with ElementFormat_ListMultipleAsync in the format's site and hierarchy. The first failure is returned as is.
        /// </summary>
        public async Task<HierarchyProviderResult<List<ElementFormatInfo>>> ElementFormat_ListMultipleForElementFormatAsync(ElementFormat parentFormat)
        {
            ArgumentNullException.ThrowIfNull(parentFormat);
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => parentFormat.Id, () => parentFormat.ElementType, () => parentFormat.SiteId, () => parentFormat.HierarchyId);
            var all = new List<ElementFormatInfo>();
            foreach (var type in HierarchyElement.AllowedChildTypes(parentFormat.ElementType))
            {
                var formats = await ElementFormat_ListMultipleAsync(type, parentFormat.SiteId, parentFormat.HierarchyId);
                if (!formats.IsSuccess)
                    return formats;
                all.AddRange(formats.Result);
            }
            return TaskResultTools.NewSuccessTaskResult(all).ToHierarchyProviderResult(parameters());
        }
    }
}
