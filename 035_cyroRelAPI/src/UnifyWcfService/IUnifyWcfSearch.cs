using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API.UnifyWcfService
{
    /// <summary>
    /// The UnifyWCF search operations HashSearch, DoFulltextDidYouMeanSearch and DoFulltextSearchAsYouType, which the
    /// gRPC contract does not have. IUnifyWcf must stay implementable by the generated UnifyWcfClient, which lacks
    /// them, so they have a contract of their own with the same service namespace, contract name and SOAP actions: the
    /// same endpoint answers it.
    /// </summary>
    [ServiceContract(Namespace = "http://www.lormezo.com/webservices/NORNENIA-STORAGE/", Name = "IUnifyWcf", ConfigurationName = "cyroRel.API.UnifyWcfService.IUnifyWcfSearch")]
    public interface IUnifyWcfSearch
    {
        [OperationContract(Action = "http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DoFulltextDidYouMeanSearch", ReplyAction = "http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DoFulltextDidYouMeanSearchResponse")]
        Task<List<SearchSuggestion>> DoFulltextDidYouMeanSearchAsync(string searchTerm);

        [OperationContract(Action = "http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DoFulltextSearchAsYouType", ReplyAction = "http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/DoFulltextSearchAsYouTypeResponse")]
        Task<List<SearchSuggestion>> DoFulltextSearchAsYouTypeAsync(SearchURI searchURI, List<SearchParameter> searchParams);

        [OperationContract(Action = "http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/HashSearch", ReplyAction = "http://www.lormezo.com/webservices/NORNENIA-STORAGE/IUnifyWcf/HashSearchResponse")]
        Task<SearchResult> HashSearchAsync(string unqiueHash, string versionIndependentHash, bool excludeUniqueHash, int page, int pageSize, HierarchySiteType siteType);
    }
}
