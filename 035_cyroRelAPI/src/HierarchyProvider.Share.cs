/*
 * Fetches share information for either the documents or the elements of an item, choosing the
 * transport on each call. When gRpcActive is set it uses the gRPC client, which also takes State;
 * otherwise it uses the WCF Unify client. Both transports yield the same TaskResult type, so
 * either way the same steps follow: one conversion to a HierarchyProviderResult tagged with the
 * item URI, then one debug log of the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.API.Service;
using cyroRel.API.UnifyWcfService;
using Nornenia.Unify.Common;

namespace cyroRel.API;
using NorneniaStopWatch = Nornenia.Unify.Common.NorneniaStopWatch; // the global namespace NorneniaStopWatch (032) hides the type
public partial class HierarchyProvider
{
    public async Task<HierarchyProviderResult<List<DocumentShareInfo>>> Share_GetShareInfosDocumentsAsync(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb)
    {
        using NorneniaStopWatch psw = StartStopWatch("Share_GetShareInfosDocumentsAsync");
        NameValueCollectionEx Properties() => new NameValueCollectionEx { { "itemUri", itemUri } };
        // The flag is read at call time, so changing it affects the next call. A null shareId is
        // passed on unchanged to either client.
        TaskResult<List<DocumentShareInfo>> taskResult = gRpcActive
            ? await GrpcAsync(client => client.GetShareInfosDocuments(State, itemUri, shareId, withoutPermissions, calculateBreadCrumb), methodName: "Share_GetShareInfosDocumentsAsync")
            : await WcfUnifyAsync(client => client.GetShareInfosDocumentsAsync(itemUri, shareId, withoutPermissions, calculateBreadCrumb), methodTag: "Share_GetShareInfosDocumentsAsync");
        // The identity selector s => s keeps the list exactly as the transport returned it.
        HierarchyProviderResult<List<DocumentShareInfo>> result = taskResult.ToHierarchyProviderResultNotNull(s => s, Properties());
        _log.MyDebug(() => result, methodName: "Share_GetShareInfosDocumentsAsync");
        return result;
    }

    /// <summary>
    /// Same flow as the document variant; only the client methods called and the share info element
    /// type differ.
    /// </summary>
    public async Task<HierarchyProviderResult<List<ElementShareInfo>>> Share_GetShareInfosElementsAsync(string itemUri, int? shareId, bool withoutPermissions, bool calculateBreadCrumb)
    {
        using NorneniaStopWatch psw = StartStopWatch("Share_GetShareInfosElementsAsync");
        NameValueCollectionEx Properties() => new NameValueCollectionEx { { "itemUri", itemUri } };
        TaskResult<List<ElementShareInfo>> taskResult = gRpcActive
            ? await GrpcAsync(client => client.GetShareInfosElements(State, itemUri, shareId, withoutPermissions, calculateBreadCrumb), methodName: "Share_GetShareInfosElementsAsync")
            : await WcfUnifyAsync(client => client.GetShareInfosElementsAsync(itemUri, shareId, withoutPermissions, calculateBreadCrumb), methodTag: "Share_GetShareInfosElementsAsync");
        HierarchyProviderResult<List<ElementShareInfo>> result = taskResult.ToHierarchyProviderResultNotNull(s => s, Properties());
        _log.MyDebug(() => result, methodName: "Share_GetShareInfosElementsAsync");
        return result;
    }

}
