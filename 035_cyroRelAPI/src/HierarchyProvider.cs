/*
 * These members of the hierarchy provider forward custom menu actions and document-template
 * operations to a remote service and wrap each reply in a HierarchyProviderResult. Each public
 * method builds a lazily evaluated parameter collection, scopes a stopwatch to the call, logs the
 * input and then the result. The menu actions and document creation pick gRPC or WCF according to
 * gRpcActive, while the other template calls always go through WcfUnifyAsync. The unfiltered
 * template list is cached per tenant. DocTemplate_FindAllAsync reads that cache,
 * DocTemplate_FindAsync fills it, and a successful create-or-get or delete flushes it.
 */
using cyroRel.API.Cache;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.API.UnifyWcfService;
using cyroRel.Common.DocTemplates;
using cyroRel.Configuration;
using cyroRel.Registry;
using cyroRel.Utils;
using log4net;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using static Nornenia.Unify.Common.Extensions;
using CustomAction = Nornenia.API.CustomAction;


namespace cyroRel.API
{
    public partial class HierarchyProvider : IHierarchyProvider
    {
        public async Task<HierarchyProviderResult> CustomMenuAction_DeleteAllAsync(string pagelet, string htmlId, bool includeDefault)
        {
            // Arguments are captured as expressions inside a delegate, so the
            // NameValueCollectionEx is built only when the delegate is invoked. That happens for
            // the debug log, for the transport helper and when the result is wrapped, not when
            // this line runs.
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => pagelet, () => htmlId, () => includeDefault }));
            // The using declaration keeps the stopwatch alive until the method returns, so the
            // timing covers both the remote call and the wrapping of the result.
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);

            TaskResult taskRes;

            if (gRpcActive)
            {
                // Only the gRPC path passes State along with the arguments. The WCF call on the
                // other branch takes the arguments alone.
                taskRes = await GrpcAsync(async (a) => await a.ActionDeleteAll(pagelet, htmlId, includeDefault, State), parameters);
            }
            else
            {
                taskRes = await WcfAsync((a) => a.ActionDeleteAllAsync(pagelet, htmlId, includeDefault), parameters);
            }

            // Both transports yield the same TaskResult shape, so the wrapping below is shared.
            // Here the parameter collection is materialised so it travels with the result.
            HierarchyProviderResult res = new HierarchyProviderResult(taskRes, parameters());

            _log.MyDebug(() => res);
            return res;
        }

        public async Task<HierarchyProviderResult> CustomMenuAction_ResetAsync(string pagelet, int tenantId)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => pagelet, () => tenantId }));
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);

            TaskResult taskRes;

            if (gRpcActive)
            {
                // Same dispatch as the delete-all action: gRPC receives State as well, and WCF
                // receives only the pagelet and tenant id.
                taskRes = await GrpcAsync(async (a) => await a.ActionReset(pagelet, tenantId, State), parameters);
            }
            else
            {
                taskRes = await WcfAsync((a) => a.ActionResetAsync(pagelet, tenantId), parameters);
            }

            HierarchyProviderResult res = new HierarchyProviderResult(taskRes, parameters());

            _log.MyDebug(() => res);
            return res;
        }
        public async Task<HierarchyProviderResult> CustomMenuAction_UpdateAsync(CustomAction action)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => action }));
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);

            TaskResult taskRes;

            if (gRpcActive)
            {
                // The whole CustomAction object is sent as is. The gRPC variant also passes State.
                taskRes = await GrpcAsync(async (a) => await a.ActionUpdate(action, State), parameters);
            }
            else
            {
                taskRes = await WcfAsync((a) => a.ActionUpdateAsync(action), parameters);
            }

            HierarchyProviderResult res = new HierarchyProviderResult(taskRes, parameters());

            _log.MyDebug(() => res);
            return res;
        }


        public IItemListProvider DocList
        {
            get;
        }

        public async Task<HierarchyProviderResult<DocTemplateInfoFull>> DocTemplate_CreateOrGetAsync(string documentItemUri)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => documentItemUri }));
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);
            // The assembly's FileVersion is copied into a local first, and the lambda captures
            // that local when it sends it as the plugin version.
            string pluginVersion = FileVersion;
            // The raw reply is cast to DocTemplateInfoFull by ConvertTo and then converted into a
            // provider result that carries the parameter collection.
            var res = (await WcfUnifyAsync((a) => a.DocTemplate_CreateOrGetAsync(documentItemUri, true, pluginVersion), parameters)).ConvertTo((a) => (DocTemplateInfoFull)a).ToHierarchyProviderResult(parameters());
            // A successful create-or-get may have added a template, so the cached unfiltered list
            // can be stale and is discarded.
            if (res.IsSuccess)
            {
                flushDocListCache();    // will be filled on first fetch
            }
            _log.MyDebug(() => res);
            return res;
        }
        public async Task<HierarchyProviderResult<DocTemplate>> DocTemplate_GetByTemplateIdAsync(string templateId)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => templateId }));
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);
            string pluginVersion = FileVersion;
            // The same service operation serves both lookups. Here the template id is given and
            // the document item URI is null, and the next method does the reverse.
            var res = new HierarchyProviderResult<DocTemplate>(await WcfUnifyAsync((a) => a.DocTemplate_GetAsync(templateId, null, pluginVersion), parameters));
            _log.MyDebug(() => res);
            return res;
        }
        public async Task<HierarchyProviderResult<DocTemplate>> DocTemplate_GetByDocumentItemUriAsync(string documentItemUri)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => documentItemUri }));
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);
            string pluginVersion = FileVersion;
            var res = new HierarchyProviderResult<DocTemplate>(await WcfUnifyAsync((a) => a.DocTemplate_GetAsync(null, documentItemUri, pluginVersion), parameters));
            _log.MyDebug(() => res);
            return res;
        }

        private bool tryGetDocListCache(out List<DocTemplate> docTemplates, DocTemplateFilter searchFilter)
        {
            // The cache is keyed by the current tenant id and the filter. Any non-null list counts
            // as a hit, including an empty one.
            docTemplates = Cache.GetDocTemplates(this.GetCurrentTenantIdSync().Value, searchFilter);
            return docTemplates != null;
        }
        private List<DocTemplate> putDocListCache(List<DocTemplate> docTemplates, DocTemplateFilter searchFilter)
        {
            // The entry is stored together with the token of the current
            // _allDocTemplatesCancellationTokenSource. flushDocListCache hands that same field to
            // CacheReset.
            Cache.SetDocTemplates(this.GetCurrentTenantIdSync().Value, searchFilter, docTemplates, _allDocTemplatesCancellationTokenSource.Token);
            return docTemplates;
        }
        private void flushDocListCache()
        {
            // The source field is passed by ref, so CacheReset can replace the instance that later
            // putDocListCache calls read their token from.
            CacheReset(ref _allDocTemplatesCancellationTokenSource, "AllDocTemplates");
        }


        public async Task<HierarchyProviderResult<List<DocTemplate>>> DocTemplate_FindAllAsync()
        {
            // A null filter matches the key that DocTemplate_FindAsync uses when it stores the
            // unfiltered list, so the two methods share one cache entry.
            if (tryGetDocListCache(out List<DocTemplate> allDocTemplates, null))
            {
                using var res = StartStopWatch();
                _log.MyInfo("returning from cache");
                _log.MyDebug(() => allDocTemplates);
                // A cache hit returns a success result with no remote call, and that result
                // carries no parameter collection.
                return TaskResultTools.NewSuccessHierarchyProviderResult(allDocTemplates);
            }
            else
            {
                // On a miss the unfiltered search runs, and because its filter is null it also
                // refills the cache for the next call.
                var ret = await DocTemplate_FindAsync(null);
                return ret;
            }
        }
        public async Task<HierarchyProviderResult<List<DocTemplate>>> DocTemplate_FindAsync(DocTemplateFilter searchFilter)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => searchFilter }));
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);
            string clientVersion = FileVersion;
            // A null list from the service is replaced by an empty list. A successful result
            // therefore always holds a list, and an empty one is cached and later treated as a
            // hit.
            var res = (await WcfUnifyAsync((a) => a.DocTemplate_FindAsync(searchFilter, clientVersion), parameters)).ToHierarchyProviderResultNotNull((a) => (a == null ? new List<DocTemplate>() : a), parameters());
            if (res.IsSuccess)
            {
                // A filter object with no values is treated like a null filter. For example, an
                // empty DocTemplateFilter lands in the same cache entry as
                // DocTemplate_FindAllAsync.
                if (searchFilter == null || !searchFilter.HasValues)
                {
                    // only the unfiltered result is cached:
                    putDocListCache(res.Result, null);
                }
            }
            _log.MyDebug(() => res);
            return res;
        }

        public async Task<HierarchyProviderResult<DocTemplateInfoFull>> DocTemplate_UpdateAsync(DocTemplate template)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => template }));
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);
            // The update reply is cast to DocTemplateInfoFull the same way as in
            // DocTemplate_CreateOrGetAsync, but the cache is left as it is.
            var res = (await WcfUnifyAsync((a) => a.DocTemplate_UpdateAsync(template, true), parameters)).ConvertTo((a) => (DocTemplateInfoFull)a).ToHierarchyProviderResult(parameters());
            _log.MyDebug(() => res);
            return res;
        }
        public async Task<HierarchyProviderResult<DocTemplateChanges>> DocTemplate_DeleteAsync(string templateId)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => templateId }));
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);
            var res = new HierarchyProviderResult<DocTemplateChanges>(await WcfUnifyAsync((a) => a.DocTemplate_DeleteAsync(templateId), parameters));
            // A successful delete changes the template set, so the cached unfiltered list is
            // dropped and refetched on the next DocTemplate_FindAllAsync.
            if (res.IsSuccess)
            {
                flushDocListCache();
            }
            _log.MyDebug(() => res);
            return res;
        }
        public async Task<HierarchyProviderResult<CreateDocumentResponse>> DocTemplate_CreateDocumentAsync(CreateDocumentRequest request)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => request }));
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);
            // PluginVersion is written onto the caller's request object before either transport
            // sends it, so the caller sees that change afterwards.
            request.PluginVersion = FileVersion;

            TaskResult<CreateDocumentResponse> taskRes;

            if (gRpcActive)
            {
                taskRes = await GrpcAsync(async (a) => await a.DocTemplate_CreateDocument(request, State), parameters);
            }
            else
            {
                taskRes = await WcfUnifyAsync((a) => a.DocTemplate_CreateDocumentAsync(request), parameters);

            }

            // Unlike the menu actions, the result is built from the TaskResult alone, without the
            // parameter collection.
            HierarchyProviderResult<CreateDocumentResponse> res = new HierarchyProviderResult<CreateDocumentResponse>(taskRes);

            _log.MyDebug(() => res);
            return res;
        }
        public async Task<HierarchyProviderResult<ReplacePlaceholdersResponse>> DocTemplate_ReplacePlaceholdersAsync(ReplacePlaceholderRequest request)
        {
            var parameters = new Func<NameValueCollectionEx>(() => new NameValueCollectionEx(new Expression<Func<object>>[] { () => request }));
            using var psw = StartStopWatch();
            _log.MyDebug(parameters);
            // A null request is still passed to the service. Only a non-null request gets the
            // plugin version stamped on it.
            if (request != null)
            {
                request.PluginVersion = FileVersion;
            }
            var res = new HierarchyProviderResult<ReplacePlaceholdersResponse>(await WcfUnifyAsync((a) => a.DocTemplate_ReplacePlaceholdersAsync(request), parameters));
            _log.MyDebug(() => res);
            return res;
        }
        public async Task<HierarchyProviderResult<string>> DocTemplate_CalculateTargetDocumentName(DocTemplate template, string targetElementItemUri, IAutoIdGenerator autoIdGenerator)
        {
            // A template without a document name yields a successful null name, and neither the
            // service nor the generator is touched.
            if (template.DocumentName == null)
            {
                return TaskResultTools.NewSuccessHierarchyProviderResult((string)null);
            }
            // The request carries only what name resolution needs: the template id, the name
            // pattern, the target element and the generator's current auto-id source. Attachments
            // and the archived document are left null.
            var request = new ReplacePlaceholderRequest()
            {
                DocTemplateId = template.Id,
                AttachmentFileNames = null,
                ArchivedDocItemUri = null,
                AutoIdSource = autoIdGenerator.Source,
                TargetDocName = template.DocumentName,
                TargetElementItemUri = targetElementItemUri
            };
            var _document_result = await this.DocTemplate_ReplaceDocumentNameAsync(template.DocumentName, request);
            if (_document_result.IsFailure) {
                // The failure keeps the original exception and passes null as the parameter
                // collection to the provider result.
                return TaskResultTools.NewFailureTaskResult<string>(_document_result.Exception).ToHierarchyProviderResult<string>(null);
            }

            // The generator is re-initialised with the auto-id source returned alongside the
            // resolved name, so a later use continues from the state the service reported.
            await autoIdGenerator.Initialize(_document_result.Result.AutoIdSource);

            return TaskResultTools.NewSuccessHierarchyProviderResult(_document_result.Result.Value);
        }

    }
}
