using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    /// <summary>
    /// The item list over the element list of one element format: gRPC with the provider State, else the UnifyWCF
    /// ElementList* operations.
    /// </summary>
    internal partial class ElementListProvider
    {
      private async Task<HierarchyProviderResult<List<Dictionary<string, object>>>> ElementListGetPageAsync(DocListPageRequest request)
      {
        Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => request, () => ElementFormatId);
        using var psw = StartStopWatch(_provider, nameof(ElementListGetPageAsync));
        _log.MyDebug(parameters, "", nameof(ElementListGetPageAsync));
        TaskResult<List<Dictionary<string, object>>> taskResult = gRpcActive
          ? await GrpcAsync(a => a.ElementListGetPage(request, ElementFormatId, State), parameters, nameof(ElementListGetPageAsync))
          : await WcfUnifyAsync(a => a.ElementListGetPageAsync(request, ElementFormatId), parameters, nameof(ElementListGetPageAsync));
        var result = taskResult.ToHierarchyProviderResultNotNull<List<Dictionary<string, object>>, List<Dictionary<string, object>>>(a => a ?? new List<Dictionary<string, object>>(), parameters());
        _log.MyDebug(() => result, "", nameof(ElementListGetPageAsync));
        return result;
      }

      [Obsolete("Use GetCountAsync(string uri, List<DocListFilter> filter) instead. Will be removed 2026.1!", true)]
      public Task<HierarchyProviderResult<int>> GetCountAsync(object uri, List<DocListFilter> filter)
        => GetCountAsync(uri as string, filter);

      public async Task<HierarchyProviderResult<int>> GetCountAsync(string uri, List<DocListFilter> filter)
      {
        Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => uri, () => filter);
        using var psw = StartStopWatch(_provider, "ElementListGetCountAsync");
        TaskResult<int> taskResult = gRpcActive
          ? await GrpcAsync(a => a.ElementListGetCount(uri, filter, State), parameters, "ElementListGetCountAsync")
          : await WcfUnifyAsync(a => a.ElementListGetCountAsync(uri, filter), parameters, "ElementListGetCountAsync");
        HierarchyProviderResult<int> result = taskResult.ToHierarchyProviderResult<int>(parameters());
        CountChanged?.Invoke(this, (filter, result));
        return result;
      }

      [Obsolete("Use GetSchemaAsync(string uri, List<string> desiredProperties) instead. Will be removed 2026.1!", true)]
      public Task<HierarchyProviderResult<DocListSchema>> GetSchemaAsync(object uri, List<string> desiredProperties)
        => GetSchemaAsync(uri as string, desiredProperties);

      public async Task<HierarchyProviderResult<DocListSchema>> GetSchemaAsync(string uri, List<string> desiredProperties)
      {
        Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => uri, () => ElementFormatId, () => desiredProperties);
        using var psw = StartStopWatch(_provider, "ElementListGetSchemaAsync");
        TaskResult<DocListSchema> taskResult = gRpcActive
          ? await GrpcAsync(a => a.ElementListGetSchema(uri, ElementFormatId, desiredProperties, State), parameters, "ElementListGetSchemaAsync")
          : await WcfUnifyAsync(a => a.ElementListGetSchemaAsync(uri, ElementFormatId, desiredProperties), parameters, "ElementListGetSchemaAsync");
        return taskResult.ToHierarchyProviderResult<DocListSchema>((Collection<NameValue>)parameters());
      }

      [Obsolete("Use GetPositionForSelectAsync(DocListPageRequest request, string selectUri) instead. Will be removed 2026.1!", true)]
      public Task<HierarchyProviderResult<int>> GetPositionForSelectAsync(DocListPageRequest request, object selectUri)
        => GetPositionForSelectAsync(request, selectUri as string);

      public async Task<HierarchyProviderResult<int>> GetPositionForSelectAsync(DocListPageRequest request, string selectUri)
      {
        Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => request, () => selectUri);
        using var psw = StartStopWatch(_provider, "ElementListGetPositionForSelectAsync");
        TaskResult<int> taskResult = gRpcActive
          ? await GrpcAsync(a => a.ElementListGetPositionForSelect(request, selectUri, State), parameters, "ElementListGetPositionForSelectAsync")
          : await WcfUnifyAsync(a => a.ElementListGetPositionForSelectAsync(request, selectUri), parameters, "ElementListGetPositionForSelectAsync");
        return taskResult.ToHierarchyProviderResult<int>((Collection<NameValue>)parameters());
      }

      public async Task<HierarchyProviderResult<int>> GetPositionForJumpTo(DocListPageRequest request, NameValue nameValue)
      {
        Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => request, () => nameValue);
        using var psw = StartStopWatch(_provider, "ElementListGetPostionForJumpToAsync");
        TaskResult<int> taskResult = gRpcActive
          ? await GrpcAsync(a => a.ElementListGetPostionForJumpTo(request, nameValue, State), parameters, "ElementListGetPostionForJumpToAsync")
          : await WcfUnifyAsync(a => a.ElementListGetPostionForJumpToAsync(request, nameValue), parameters, "ElementListGetPostionForJumpToAsync");
        return taskResult.ToHierarchyProviderResult<int>((Collection<NameValue>)parameters());
      }
    }
  }
}
