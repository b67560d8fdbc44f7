/*
 * These are nested helper types and static helpers of the hierarchy provider. DocListProvider and
 * ElementListProvider serve list pages, counts, schemas and positions by routing each request
 * through the parent provider's gRPC or WCF call helpers, picking gRPC whenever the parent reports
 * it active. Backend adapts an IHierarchyProvider into the data source the document template
 * tokenizer/replacer reads from. AutoIdGeneratorFactory hands out AutoIdGenerator instances that
 * resolve a hierarchy element and its number extra field from a stored source. The static methods
 * render gRPC metadata entries as log lines and tell scalar values from composite ones.
 */
using Grpc.Core;
using cyroRel.API.Breadcrumb;
using cyroRel.API.GRPC;
using cyroRel.API.UnifyWcfService;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Configuration;
using log4net;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using static cyroRel.API.Breadcrumb.IBreadcrumbProviderEx;

namespace cyroRel.API
{
    using NorneniaStopWatch = Nornenia.Unify.Common.NorneniaStopWatch; // the global namespace NorneniaStopWatch (032) hides the type
  public partial class HierarchyProvider : IBreadcrumbProviderEx, IHierarchyProvider, IDocumentProvider, IDocument_GetByItemUriAsync, IElementProvider, IItemLinkProvider, IElementLinkProvider, IElementFormatProvider, ICustomMenuActionProvider, IFolderItemProvider, ILayoutProvider, INotificationProvider, IPluginProvider, IReminderProvider, ISearchProvider, ISecurityProvider, ISettingProvider, IShareProvider, IShellExtensionProvider, ITreeItemProvider, IUserGroupProvider, IWorkflowProvider, ILocalizationProvider, ILookupProvider, ISqlProvider, IJobQueueProvider, IItemNoteProvider, IBreadcrumbProvider, ITemplateProvider, IPurgeRequestProvider, IFolderTemplateProvider, IDisposable, IStreamHierarchyProvider, INotifyPropertyChanged<IHierarchyProviderState>, System.ComponentModel.INotifyPropertyChanged, IHierarchyProviderInternal, IPluginProviderInternal
  {
    /// <summary>
    /// Each public member forwards to a private worker that follows the same sequence: build a lazy
    /// parameter factory, start a stopwatch that the using declaration disposes at method exit, log
    /// the inputs, call the backend over gRPC or WCF, convert the TaskResult into a
    /// HierarchyProviderResult, and log the result.
    /// </summary>
    internal class DocListProvider : IItemListProvider
    {
      /// <summary>
      /// The parent supplies the transport helpers, the logger source, the gRPC flag and the state.
      /// The field is set once in the constructor and never replaced.
      /// </summary>
      private readonly HierarchyProvider _provider;

      /// <summary>
      /// Raised only by DocListGetCountAsync, once per count request, whether or not the request
      /// succeeded.
      /// </summary>
      public event EventHandler<(List<DocListFilter> filter, HierarchyProviderResult<int> countResult)> CountChanged;

      internal DocListProvider(HierarchyProvider parent)
      {
        _provider = parent;
      }

      private ILog _log => HierarchyProvider._log;

      private UnifyWcf UnifyWcf => _provider.UnifyWcf;

      private Task<TaskResult<TWcfResult>> WcfUnifyAsync<TWcfResult>(global::System.Func<IUnifyWcf, global::System.Threading.Tasks.Task<TWcfResult>> taskFunc, global::System.Func<NameValueCollectionEx>? paramsNameValueCollection = null, [CallerMemberName] string methodName = "")
      {
        return _provider.WcfUnifyAsync<TWcfResult>(taskFunc, paramsNameValueCollection, methodName);
      }

      /// <summary>
      /// The null-conditional access gives null state, and the gRPC flag gives false, when there is
      /// no parent, so that case takes the WCF branch.
      /// </summary>
      private IHierarchyProviderState? State => _provider?.State;

      private bool gRpcActive => _provider?.gRpcActive ?? false;

      private Task<TaskResult<TResult>> GrpcAsync<TResult>(global::System.Func<GrpcApiAuthenticatedClient, global::System.Threading.Tasks.Task<TResult>> taskFunc, global::System.Func<Nornenia.Unify.Common.NameValueCollectionEx>? paramsNameValueCollection = null, [CallerMemberName] string methodName = "")
      {
        return _provider.GrpcAsync<TResult>(taskFunc, paramsNameValueCollection, methodName);
      }

      public Task<HierarchyProviderResult<List<Dictionary<string, object>>>> GetPageWithLinksAsync(DocListPageRequest request)
      {
        return DocListGetPageWithLinksAsync(request);
      }

      private async Task<HierarchyProviderResult<List<Dictionary<string, object>>>> DocListGetPageWithLinksAsync(DocListPageRequest request)
      {
        // This is a factory rather than a collection, so the parameter list is only built when
        // logging or result conversion asks for it. Each call reads the request as it is at that
        // moment.
        Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => request);
        using NorneniaStopWatch psw = StartStopWatch(_provider, "DocListGetPageWithLinksAsync");
        _log.MyDebug(parameters, "", "DocListGetPageWithLinksAsync");
        // The flag is read on every call, so changing it on the parent switches the transport for
        // the next request. Only the gRPC client receives State; the WCF call takes just the
        // request.
        TaskResult<List<Dictionary<string, object>>> taskResult = gRpcActive
          ? await GrpcAsync<List<Dictionary<string, object>>>(client => client.DocListGetPageWithLinks(request, State), parameters, "DocListGetPageWithLinksAsync")
          : await WcfUnifyAsync<List<Dictionary<string, object>>>(wcfClient => wcfClient.DocListGetPageWithLinksAsync(request), parameters, "DocListGetPageWithLinksAsync");
        // The mapper replaces a null row list with an empty list, so callers receive an empty list
        // instead of null rows.
        HierarchyProviderResult<List<Dictionary<string, object>>> result = taskResult.ToHierarchyProviderResultNotNull<List<Dictionary<string, object>>, List<Dictionary<string, object>>>(rows => rows ?? new List<Dictionary<string, object>>(), parameters());
        _log.MyDebug(() => result, "", "DocListGetPageWithLinksAsync");
        return result;
      }

      /// <summary>
      /// Because the Obsolete attribute has error set to true, any source call to this overload
      /// fails to compile. A uri that is not a string becomes null through the as cast.
      /// </summary>
      [Obsolete("Use GetCountAsync(string uri, List<DocListFilter> filter) instead. Will be removed 2026.1!", true)]
      public Task<HierarchyProviderResult<int>> GetCountAsync(object uri, List<DocListFilter> filter)
        => DocListGetCountAsync(uri as string, filter);

      public Task<HierarchyProviderResult<int>> GetCountAsync(string uri, List<DocListFilter> filter)
        => DocListGetCountAsync(uri, filter);

      private async Task<HierarchyProviderResult<int>> DocListGetCountAsync(string uri, List<DocListFilter> filter)
      {
        Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => uri, () => filter);
        using NorneniaStopWatch psw = StartStopWatch(_provider, "DocListGetCountAsync");
        _log.MyDebug(parameters, "", "DocListGetCountAsync");
        TaskResult<int> taskResult = gRpcActive
          ? await GrpcAsync<int>(client => client.DocListGetCount(uri, filter, State), parameters, "DocListGetCountAsync")
          : await WcfUnifyAsync<int>(wcfClient => wcfClient.DocListGetCountAsync(uri, filter), parameters, "DocListGetCountAsync");
        // Invoking parameters() here attaches the call inputs to the returned result.
        HierarchyProviderResult<int> result = taskResult.ToHierarchyProviderResult<int>((Collection<NameValue>)parameters());
        // The event fires after conversion and before the result is logged. Handlers run
        // synchronously on this call, so an exception thrown by a handler escapes from
        // GetCountAsync.
        CountChanged?.Invoke(this, (filter, result));
        _log.MyDebug(() => result, "", "DocListGetCountAsync");
        return result;
      }

      /// <summary>
      /// Same pattern as the count overload: this overload is a compile error for callers, and a
      /// non-string uri reaches the worker as null.
      /// </summary>
      [Obsolete("Use GetSchemaAsync(string uri, List<string> desiredProperties) instead. Will be removed 2026.1!", true)]
      public Task<HierarchyProviderResult<DocListSchema>> GetSchemaAsync(object uri, List<string> desiredProperties)
        => DocListGetSchemaAsync(uri as string, desiredProperties);


      public Task<HierarchyProviderResult<DocListSchema>> GetSchemaAsync(string uri, List<string> desiredProperties)
        => DocListGetSchemaAsync(uri, desiredProperties);

      private async Task<HierarchyProviderResult<DocListSchema>> DocListGetSchemaAsync(string uri, List<string> desiredProperties)
      {
        Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => uri, () => desiredProperties);
        using NorneniaStopWatch psw = StartStopWatch(_provider, "DocListGetSchemaAsync");
        _log.MyDebug(parameters, "", "DocListGetSchemaAsync");
        TaskResult<DocListSchema> taskResult = gRpcActive
          ? await GrpcAsync<DocListSchema>(client => client.GetDocListSchema(uri, desiredProperties, State), parameters, "DocListGetSchemaAsync")
          : await WcfUnifyAsync<DocListSchema>(wcfClient => wcfClient.DocListGetSchemaAsync(uri, desiredProperties), parameters, "DocListGetSchemaAsync");
        HierarchyProviderResult<DocListSchema> result = taskResult.ToHierarchyProviderResult<DocListSchema>((Collection<NameValue>)parameters());
        _log.MyDebug(() => result, "", "DocListGetSchemaAsync");
        return result;
      }

      /// <summary>
      /// A selectUri that is not a string is passed on as null.
      /// </summary>
      [Obsolete("Use GetPositionForSelectAsync(DocListPageRequest request, string selectUri) instead. Will be removed 2026.1!", true)]
      public Task<HierarchyProviderResult<int>> GetPositionForSelectAsync(DocListPageRequest request, object selectUri)
        => DocListGetPositionForSelectAsync(request, selectUri as string);

      public Task<HierarchyProviderResult<int>> GetPositionForSelectAsync(DocListPageRequest request, string selectUri)
        => DocListGetPositionForSelectAsync(request, selectUri);

      /// <summary>
      /// The returned int is the backend's position of selectUri under the paging and filtering in
      /// request.
      /// </summary>
      private async Task<HierarchyProviderResult<int>> DocListGetPositionForSelectAsync(DocListPageRequest request, string selectUri)
      {
        Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => request, () => selectUri);
        using NorneniaStopWatch psw = StartStopWatch(_provider, "DocListGetPositionForSelectAsync");
        _log.MyDebug(parameters, "", "DocListGetPositionForSelectAsync");
        TaskResult<int> taskResult = gRpcActive
          ? await GrpcAsync<int>(client => client.DocListGetPositionForSelect(request, selectUri, State), parameters, "DocListGetPositionForSelectAsync")
          : await WcfUnifyAsync<int>(wcfClient => wcfClient.DocListGetPositionForSelectAsync(request, selectUri), parameters, "DocListGetPositionForSelectAsync");
        HierarchyProviderResult<int> result = taskResult.ToHierarchyProviderResult<int>((Collection<NameValue>)parameters());
        _log.MyDebug(() => result, "", "DocListGetPositionForSelectAsync");
        return result;
      }

      /// <summary>
      /// This method returns a Task even though its name lacks the Async suffix. It only forwards.
      /// </summary>
      public Task<HierarchyProviderResult<int>> GetPositionForJumpTo(DocListPageRequest request, NameValue nameValue)
      {
        return DocListGetPostionForJumpToAsync(request, nameValue);
      }

      private async Task<HierarchyProviderResult<int>> DocListGetPostionForJumpToAsync(DocListPageRequest request, NameValue nameValue)
      {
        Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => request, () => nameValue);
        using NorneniaStopWatch psw = StartStopWatch(_provider, "DocListGetPostionForJumpToAsync");
        _log.MyDebug(parameters, "", "DocListGetPostionForJumpToAsync");
        TaskResult<int> taskResult = gRpcActive
          ? await GrpcAsync<int>(client => client.DocListGetPostionForJumpTo(request, nameValue, State), parameters, "DocListGetPostionForJumpToAsync")
          : await WcfUnifyAsync<int>(wcfClient => wcfClient.DocListGetPostionForJumpToAsync(request, nameValue), parameters, "DocListGetPostionForJumpToAsync");
        HierarchyProviderResult<int> result = taskResult.ToHierarchyProviderResult<int>((Collection<NameValue>)parameters());
        _log.MyDebug(() => result, "", "DocListGetPostionForJumpToAsync");
        return result;
      }
    }

    /// <summary>
    /// Each fetch method awaits one provider call and unwraps its Result. The element and
    /// element-format fetches throw when no result comes back; the document and template fetches
    /// return null instead.
    /// </summary>
    private class Backend : IDocTemplateTokenizerReplacerBackend
    {
      private readonly IHierarchyProvider _hierarchyProvider;

      public Backend(IHierarchyProvider hierarchyProvider)
      {
        _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
      }

      public string? CurrentUserDisplayName
      {
        get
        {
          // This is a synchronous lookup, and a null user yields a null display name.
          return _hierarchyProvider.GetCurrentUserSync()?.DisplayName;
        }
      }

      /// <summary>
      /// A missing element is turned into an exception inside the try block, so it is reported
      /// through addError like any provider failure. The bare throw then rethrows the original
      /// exception with its stack, so the caller still sees the failure.
      /// </summary>
      public async Task<HierarchyElement> fetchHierarchyElement(string itemUriOrLink, Action<string, Exception>? addError = null)
      {
        try
        {
          var result = await _hierarchyProvider.Element_GetAsync(itemUriOrLink);
          if (result.Result is not null) return result.Result;
          throw new Exception("Hierarchy element not found but got not error? itemUriOrLink=$" + itemUriOrLink);
        }
        catch (Exception ex)
        {
          addError?.Invoke("Error loading hierarchy element: $" + itemUriOrLink, ex);
          throw;
        }
      }

      public async Task<HierarchyDocument?> fetchHierarchyDocument(string itemUri)
      {
        // The second argument is always false here. A missing document comes back as null instead
        // of throwing.
        var documentResult = await _hierarchyProvider.Document_GetByItemUriAsync(itemUri, false);
        return documentResult.Result;
      }

      /// <summary>
      /// There is no try/catch and no error callback here, so failures go straight to the caller.
      /// </summary>
      public async Task<ElementFormat> fetchElementFormat(string itemUriOrLink)
      {
        var result = await _hierarchyProvider.ElementFormat_GetByItemUriAsync(new ItemURI(itemUriOrLink));
        if (result.Result is not null) return result.Result;
        throw new Exception("ElementFormat not found but got not error? itemUriOrLink=$" + itemUriOrLink);
      }

      public async Task<DocTemplate?> fetchDocTemplate(string pluginVersion, string templateId)
      {
        // The lookup filters on a single template ID.
        var templatesResult = await _hierarchyProvider.DocTemplate_FindAsync(new DocTemplateFilter
        {
          IDs = [templateId]
        });
        // SingleOrDefault returns null for a null or empty list and throws
        // InvalidOperationException if more than one template matches the ID.
        return templatesResult.Result?.SingleOrDefault();
      }
    }

    /// <summary>
    /// Each Create call returns a new, uninitialized generator that shares this factory's provider.
    /// </summary>
    public class AutoIdGeneratorFactory : IAutoIdGeneratorFactory
    {
      private readonly IHierarchyProvider _hierarchyProvider;

      public AutoIdGeneratorFactory(IHierarchyProvider hierarchyProvider)
      {
        _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
      }

      /// <summary>
      /// The returned generator has no value until one of its Initialize overloads has completed.
      /// </summary>
      public IAutoIdGenerator Create()
      {
        return new AutoIdGenerator(_hierarchyProvider);
      }
    }

    /// <summary>
    /// The generator keeps the raw source (element item URI plus field) and the objects resolved
    /// from it. An Initialize overload must be awaited before HasValue or the resolved properties
    /// mean anything.
    /// </summary>
    public class AutoIdGenerator : IAutoIdGenerator
    {
      private readonly IHierarchyProvider _hierarchyProvider;
      private string? _hierarchyElementItemUri;
      private ElementField _elementField;
      /// <summary>
      /// For example, if the field exists on the element but is not a NumberExtraField, the as cast
      /// in Initialize yields null and HasValue is false.
      /// </summary>
      public bool HasValue => HierarchyElement is not null && NumberExtraField is not null;

      [MemberNotNullWhen(returnValue: true, nameof(HasValue))]
      public HierarchyElement? HierarchyElement { [MemberNotNullWhen(true, nameof(HasValue))] get; [MemberNotNullWhen(true, nameof(HasValue))] private set; }

      [MemberNotNullWhen(returnValue: true, nameof(HasValue))]
      public Nornenia.Unify.Common.NumberExtraField? NumberExtraField { [MemberNotNullWhen(true, nameof(HasValue))] get; [MemberNotNullWhen(true, nameof(HasValue))] private set; }

      /// <summary>
      /// This is rebuilt on every read from the stored raw values, not from the resolved objects.
      /// It therefore reflects what Initialize received even when the element could not be found.
      /// </summary>
      public AutoIdSource Source => new AutoIdSource { HierarchyElementItemUri = _hierarchyElementItemUri, NumberExtraField = _elementField };

      public AutoIdGenerator(IHierarchyProvider hierarchyProvider)
      {
        _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
      }

      public async Task Initialize(AutoIdSource? source)
      {
        _hierarchyElementItemUri = source?.HierarchyElementItemUri;
        // A null source or a null field falls back to the default ElementField.
        _elementField = source?.NumberExtraField ?? default(ElementField);
        // A null or empty URI leaves the element null without calling the provider. Any other
        // value costs one provider round trip.
        HierarchyElement = (_hierarchyElementItemUri is not null && !string.IsNullOrEmpty(_hierarchyElementItemUri)) ? await fetchHierarchyElement(_hierarchyElementItemUri) : null;
        // With no element, or a field of another type, NumberExtraField ends up null.
        NumberExtraField = HierarchyElement?.GetExtraField(_elementField) as Nornenia.Unify.Common.NumberExtraField;
      }

      /// <summary>
      /// Copying from another AutoIdGenerator reuses its already resolved objects without a fetch.
      /// Any other implementation is rebuilt from its Source, which fetches again. A null source
      /// resets every member to empty or default.
      /// </summary>
      public async Task Initialize(IAutoIdGenerator? source)
      {
        if (source is AutoIdGenerator autoIdGenerator)
        {
          _hierarchyElementItemUri = autoIdGenerator._hierarchyElementItemUri;
          _elementField = autoIdGenerator._elementField;
          HierarchyElement = autoIdGenerator.HierarchyElement;
          NumberExtraField = autoIdGenerator.NumberExtraField;
        }
        else
        {
          await Initialize(source?.Source);
        }
      }

      /// <summary>
      /// The provider's Result is returned as is, so the element may be null.
      /// </summary>
      private async Task<HierarchyElement> fetchHierarchyElement(string itemUri)
      {
        var hierarchyElementResult = await _hierarchyProvider.Element_GetAsync(itemUri);
        return hierarchyElementResult.Result;
      }
    }

    internal partial class ElementListProvider : IItemListProvider
    {
      /// <summary>
      /// This type follows the same pattern as DocListProvider, but here gRpcActive and State read
      /// the parent without null checks.
      /// </summary>
      private readonly HierarchyProvider _provider;

      /// <summary>
      /// This is the element format whose elements the list covers. It is fixed at construction.
      /// </summary>
      public int ElementFormatId { get; }

      public IPagingInfo PagingInfo { get; }
      public event EventHandler<(List<DocListFilter> filter, HierarchyProviderResult<int> countResult)> CountChanged;

      /// <summary>
      /// pagingInfo is optional and stored as given, so PagingInfo may be null.
      /// </summary>
      internal ElementListProvider(HierarchyProvider parent, int elementFormatId, IPagingInfo pagingInfo = null)
      {
        _provider = parent;
        ElementFormatId = elementFormatId;
        PagingInfo = pagingInfo;
      }

      private ILog _log => HierarchyProvider._log;

      private UnifyWcf UnifyWcf => _provider.UnifyWcf;

      private Task<TaskResult<TWcfResult>> WcfUnifyAsync<TWcfResult>(global::System.Func<IUnifyWcf, global::System.Threading.Tasks.Task<TWcfResult>> taskFunc, global::System.Func<NameValueCollectionEx>? paramsNameValueCollection = null, [CallerMemberName] string methodName = "")
      {
        return _provider.WcfUnifyAsync<TWcfResult>(taskFunc, paramsNameValueCollection, methodName);
      }

      private bool gRpcActive => _provider.gRpcActive;

      private IHierarchyProviderState? State => _provider.State;

      private Task<TaskResult<TResult>> GrpcAsync<TResult>(global::System.Func<GrpcApiAuthenticatedClient, global::System.Threading.Tasks.Task<TResult>> taskFunc, global::System.Func<NameValueCollectionEx>? paramsNameValueCollection = null, [CallerMemberName] string methodName = "")
      {
        return _provider.GrpcAsync<TResult>(taskFunc, paramsNameValueCollection, methodName);
      }

      /// <summary>
      /// The call forwards to ElementListGetPageAsync.
      /// </summary>
      public Task<HierarchyProviderResult<List<Dictionary<string, object>>>> GetPageWithLinksAsync(DocListPageRequest request)
      {
        return ElementListGetPageAsync(request);
      }
    }

    /// <summary>
    /// The output is a tab, the key, ": " and the value. For example, key "content-type" with value
    /// "application/grpc" gives "\tcontent-type: application/grpc", while a binary entry carrying
    /// 16 bytes is shown as "\tkey: 16 bytes" rather than its contents.
    /// </summary>
    internal static string FormatHeaderEntry(Metadata.Entry entry)
    {
      string indent = "\t";
      string key = entry.Key;
      string separator = ": ";
      string value;
      if (!entry.IsBinary)
      {
        value = entry.Value;
      }
      else
      {
        int? byteCount = entry.ValueBytes?.Length;
        // If ValueBytes is null, the null int? interpolates as an empty string, which gives "
        // bytes".
        value = $"{byteCount} bytes";
      }
      return indent + key + separator + value;
    }

    /// <summary>
    /// The output format is identical to FormatHeaderEntry: tab, key, separator, and either the
    /// text value or a byte count for binary entries.
    /// </summary>
    internal static string FormatTrailerEntry(Metadata.Entry entry)
    {
      string indent = "\t";
      string key = entry.Key;
      string separator = ": ";
      string value;
      if (!entry.IsBinary)
      {
        value = entry.Value;
      }
      else
      {
        int? byteCount = entry.ValueBytes?.Length;
        value = $"{byteCount} bytes";
      }
      return indent + key + separator + value;
    }

    /// <summary>
    /// Only strings and CLR primitive types count as simple. For example, 5, true and "abc" return
    /// true, while null, int[], List&lt;int&gt;, decimal, DateTime and enum values return false,
    /// because decimal, DateTime and enums are not IsPrimitive.
    /// </summary>
    internal static bool IsSimpleValue(object obj)
    {
      if (obj == null)
      {
        return false;
      }
      // The string check runs before the type checks because string is not a primitive type and
      // would otherwise return false.
      if (obj is string)
      {
        return true;
      }
      Type type = obj.GetType();
      if (type.IsArray)
      {
        return false;
      }
      if (type.IsGenericType)
      {
        return false;
      }
      if (type.IsPrimitive)
      {
        return true;
      }
      return false;
    }
  }
}
