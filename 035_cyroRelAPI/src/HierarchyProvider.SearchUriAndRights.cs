/*
 * Converts key/value search data into a SearchQuery and forwards search-form and security-rights
 * requests to a backend service. Each request method follows the same sequence: start a stopwatch
 * held until the method returns, log the inputs at debug level, call the backend over WCF when
 * gRpcActive is false or over gRPC otherwise, and wrap the TaskResult into a
 * HierarchyProviderResult carrying the same inputs as context. The gRPC calls additionally pass
 * the provider's State. Search_ConvertUri makes no backend call of its own; it fills one query
 * through Search_ConvertUri_Parse, sharing a single form-field cache across all pairs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading.Tasks;
using Nornenia.Unify.CommonItemURI;
using Grpc.Core;
using cyroRel.API.Breadcrumb;
using cyroRel.API.GRPC;
using cyroRel.API.UnifyWcfService;
using cyroRel.Common;
using cyroRel.Common.Breadcrumb;
using cyroRel.Configuration;
using cyroRel.Registry;
using cyroRel.Registry.Win32;
using cyroRel.Templates.Abstractions;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Nornenia.Archive.API;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.API
{
	public partial class HierarchyProvider : Breadcrumb.IBreadcrumbProviderEx, IHierarchyProvider, IDocumentProvider,
	                                 IDocument_GetByItemUriAsync, IElementProvider, IItemLinkProvider, IElementLinkProvider,
	                                 IElementFormatProvider, ICustomMenuActionProvider, IFolderItemProvider,
	                                 ILayoutProvider, INotificationProvider, IPluginProvider, IReminderProvider, ISearchProvider,
	                                 ISecurityProvider, ISettingProvider, IShareProvider, IShellExtensionProvider, ITreeItemProvider,
	                                 IUserGroupProvider, IWorkflowProvider, ILocalizationProvider, ILookupProvider, ISqlProvider,
	                                 IJobQueueProvider, IItemNoteProvider, IBreadcrumbProvider, ITemplateProvider, IPurgeRequestProvider,
	                                 IFolderTemplateProvider, IStreamHierarchyProvider, INotifyPropertyChanged<IHierarchyProviderState>,
	                                 IHierarchyProviderInternal, IPluginProviderInternal
	{
		/// <summary>
		/// Each pair in data is handed to Search_ConvertUri_Parse, which updates the same
		/// SearchQuery in place, so later pairs see the changes made by earlier ones.
		/// </summary>
		public async Task<HierarchyProviderResult<SearchQuery>> Search_ConvertUri(IList<KeyValuePair<string, string>> data,
		                                                                           IAllFormFieldsCache cache)
		{
			using var stopWatch = StartStopWatch("Search_ConvertUri");
			_log.MyDebug(() => new NameValueCollectionEx { { "data", data } }, methodName: "Search_ConvertUri");

			// Default query that the parsed pairs refine: first page, one result per page,
			// folder-id scope, document administration site, non-browsable items included.
			SearchQuery searchQuery = new SearchQuery
			{
				Page = 0,
				PageSize = 1,
				Scope = SearchScope.FolderId,
				SiteType = HierarchySiteType.DocumentAdministration,
				NonBrowsable = true
			};

			// The result starts as a success and changes only if a parse step throws.
			TaskResult<SearchQuery> searchQueryCnv = TaskResultTools.NewSuccessTaskResult(searchQuery);

			// The cache is created once here rather than per pair, so every parse call below works
			// against the same cached form fields.
			if (cache is null) cache = new AllFormFieldsCache(this);

			foreach (KeyValuePair<string, string> keyValuePair in data)
			{
				// Key and value are trimmed before parsing; Trim runs outside the try, so a null
				// key or value throws from here instead of being recorded as a failed result.
				string key = keyValuePair.Key.Trim(),
				       keyPropertySystemName = keyValuePair.Value.Trim();

				try
				{
					// The label uses the untrimmed key, e.g. the pair ("Name ", " x") is parsed as
					// key "Name" and value "x" but reported as "data[Name ]".
					await Search_ConvertUri_Parse(key, keyPropertySystemName, $"data[{keyValuePair.Key}]", searchQuery, cache);
				}
				catch (Exception e)
				{
					// The first failing pair marks the result failed and stops the loop, so pairs
					// after it are never parsed and the partly filled query is what the result
					// holds.
					TaskResultTools.SetFailed(searchQueryCnv, e);
					break;
				}
			}

			// The original data is attached as context, so a failed result can be traced back to
			// its input.
			HierarchyProviderResult<SearchQuery> result = searchQueryCnv.ToHierarchyProviderResult(new NameValueCollectionEx { { "data", data } });

			_log.MyDebug(() => result, methodName: "Search_ConvertUri");
			return result;
		}

		async Task<HierarchyProviderResult<SearchForm>> ISearchProvider.Search_GetFormAsync(int formId)
		{
			using var stopWatch = StartStopWatch("Search_GetFormAsync");

			_log.MyDebug(() => new NameValueCollectionEx
			{
				{ "formId", formId.ToString() }
			}, methodName: "Search_GetFormAsync");

			TaskResult<SearchForm> taskResult;
			if (!gRpcActive)
			{
				// The WCF path here goes through WcfUnifyAsync, unlike the security methods, which
				// use WcfAsync.
				taskResult = await WcfUnifyAsync(c => c.GetSearchFormAsync(formId), () => new NameValueCollectionEx
				{
					{ "formId", formId.ToString() }
				}, "Search_GetFormAsync");
			}
			else
			{
				// Only the gRPC call receives State; the WCF call has no such argument.
				taskResult = await GrpcAsync(c => c.GetSearchForm(formId, State), () => new NameValueCollectionEx
				{
					{ "formId", formId.ToString() }
				}, "Search_GetFormAsync");
			}

			var result = taskResult.ToHierarchyProviderResult(new NameValueCollectionEx
			{
				{ "formId", formId.ToString() }
			});

			_log.MyDebug(() => result, methodName: "Search_GetFormAsync");
			return result;
		}

		#region Security

		/// <summary>
		/// Returns the document rights for itemUri, going through the same WCF-or-gRPC branch as
		/// the other request methods.
		/// </summary>
		public async Task<HierarchyProviderResult<DocumentRightList>> Security_GetDocumentRights(string itemUri)
		{
			using var stopWatch = StartStopWatch("Security_GetDocumentRights");
			_log.MyDebug(() => new NameValueCollectionEx
			{
				{ "itemUri", itemUri }
			}, methodName: "Security_GetDocumentRights");

			TaskResult<DocumentRightList> taskResult;
			if (!gRpcActive)
			{
				taskResult = await WcfAsync(c => c.DocumentRightsAsync(itemUri), () => new NameValueCollectionEx
				{
					{ "itemUri", itemUri }
				}, "Security_GetDocumentRights");
			}
			else
			{
				taskResult = await GrpcAsync(c => c.DocumentRights(itemUri, State), () => new NameValueCollectionEx
				{
					{ "itemUri", itemUri }
				}, "Security_GetDocumentRights");
			}

			var result = taskResult.ToHierarchyProviderResult(new NameValueCollectionEx
			{
				{ "itemUri", itemUri }
			});

			_log.MyDebug(() => result, methodName: "Security_GetDocumentRights");
			return result;
		}

		/// <summary>
		/// Returns the rights of the folder given by itemUri, using the hierarchy folder-rights
		/// call on either transport.
		/// </summary>
		public async Task<HierarchyProviderResult<FolderDocumentRights>> Security_GetFolderRights(string itemUri)
		{
			using var stopWatch = StartStopWatch("Security_GetFolderRights");
			_log.MyDebug(() => new NameValueCollectionEx
			{
				{ "itemUri", itemUri }
			}, methodName: "Security_GetFolderRights");

			TaskResult<FolderDocumentRights> taskResult;
			if (!gRpcActive)
			{
				taskResult = await WcfAsync(c => c.HierarchyFolderRightsAsync(itemUri), () => new NameValueCollectionEx
				{
					{ "itemUri", itemUri }
				}, "Security_GetFolderRights");
			}
			else
			{
				taskResult = await GrpcAsync(c => c.HierarchyFolderRights(itemUri, State), () => new NameValueCollectionEx
				{
					{ "itemUri", itemUri }
				}, "Security_GetFolderRights");
			}

			var result = taskResult.ToHierarchyProviderResult(new NameValueCollectionEx
			{
				{ "itemUri", itemUri }
			});

			_log.MyDebug(() => result, methodName: "Security_GetFolderRights");
			return result;
		}

		/// <summary>
		/// Checks whether the given right is allowed on a document identified by URI or link,
		/// without extra properties.
		/// </summary>
		async Task<HierarchyProviderResult<bool>> ISecurityProvider.Security_IsAllowedAsync(string docUriOrLink, DocumentRights right)
		{
			using var stopWatch = StartStopWatch("Security_IsAllowedAsync");

			_log.MyDebug(() => new NameValueCollectionEx
			{
				{ "docUriOrLink", docUriOrLink },
				{ "right", right.ToString() }
			}, methodName: "Security_IsAllowedAsync");

			TaskResult<bool> taskResult;
			if (!gRpcActive)
			{
				// The first argument is always null here, and properties are passed as null, which
				// is what distinguishes this overload from the one below.
				taskResult = await WcfAsync(c => c.IsDocumentOperationAllowedAsync(null, right, docUriOrLink, null), () => new NameValueCollectionEx
				{
					{ "docUriOrLink", docUriOrLink },
					{ "right", right.ToString() }
				}, "Security_IsAllowedAsync");
			}
			else
			{
				taskResult = await GrpcAsync(c => c.IsDocumentOperationAllowed(null, right, docUriOrLink, null, State), () => new NameValueCollectionEx
				{
					{ "docUriOrLink", docUriOrLink },
					{ "right", right.ToString() }
				}, "Security_IsAllowedAsync");
			}

			var result = taskResult.ToHierarchyProviderResult(new NameValueCollectionEx
			{
				{ "docUriOrLink", docUriOrLink },
				{ "right", right.ToString() }
			});

			_log.MyDebug(() => result, methodName: "Security_IsAllowedAsync");
			return result;
		}

		/// <summary>
		/// Same check as the overload above, but forwards the supplied properties to the backend.
		/// </summary>
		async Task<HierarchyProviderResult<bool>> ISecurityProvider.Security_IsAllowedAsync(string docUriOrLink, DocumentRights right,
		                                                                                    List<NameValue> properties)
		{
			using var stopWatch = StartStopWatch("Security_IsAllowedAsync");

			// Properties are passed to the backend but are not included in the logged or returned
			// context, so two calls differing only in properties log identically.
			_log.MyDebug(() => new NameValueCollectionEx
			{
				{ "docUriOrLink", docUriOrLink },
				{ "right", right.ToString() }
			}, methodName: "Security_IsAllowedAsync");

			TaskResult<bool> taskResult;
			if (!gRpcActive)
			{
				taskResult = await WcfAsync(c => c.IsDocumentOperationAllowedAsync(null, right, docUriOrLink, properties), () => new NameValueCollectionEx
				{
					{ "docUriOrLink", docUriOrLink },
					{ "right", right.ToString() }
				}, "Security_IsAllowedAsync");
			}
			else
			{
				// The gRPC branch forwards the same properties as the WCF branch, plus State.
				taskResult = await GrpcAsync(c => c.IsDocumentOperationAllowed(null, right, docUriOrLink, properties, State), () => new NameValueCollectionEx
				{
					{ "docUriOrLink", docUriOrLink },
					{ "right", right.ToString() }
				}, "Security_IsAllowedAsync");
			}

			var result = taskResult.ToHierarchyProviderResult(new NameValueCollectionEx
			{
				{ "docUriOrLink", docUriOrLink },
				{ "right", right.ToString() }
			});

			_log.MyDebug(() => result, methodName: "Security_IsAllowedAsync");
			return result;
		}

		#endregion
	}
}
