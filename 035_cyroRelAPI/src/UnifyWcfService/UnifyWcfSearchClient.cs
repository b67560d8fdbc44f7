/*
 * Wraps the three extra search operations of IUnifyWcfSearch in a WCF client. Each method passes
 * its arguments unchanged to the channel that ClientBase builds from the constructor's binding and
 * address, and returns that call's task.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API.UnifyWcfService
{
    public class UnifyWcfSearchClient : ClientBase<IUnifyWcfSearch>, IUnifyWcfSearch
    {
        /// <summary>
        /// The caller picks the binding and address. Nothing here reads endpoint configuration.
        /// </summary>
        public UnifyWcfSearchClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        public Task<List<SearchSuggestion>> DoFulltextDidYouMeanSearchAsync(string searchTerm) => Channel.DoFulltextDidYouMeanSearchAsync(searchTerm);

        public Task<List<SearchSuggestion>> DoFulltextSearchAsYouTypeAsync(SearchURI searchURI, List<SearchParameter> searchParams) => Channel.DoFulltextSearchAsYouTypeAsync(searchURI, searchParams);

        public Task<SearchResult> HashSearchAsync(string unqiueHash, string versionIndependentHash, bool excludeUniqueHash, int page, int pageSize, HierarchySiteType siteType)
            => Channel.HashSearchAsync(unqiueHash, versionIndependentHash, excludeUniqueHash, page, pageSize, siteType);
    }
}
