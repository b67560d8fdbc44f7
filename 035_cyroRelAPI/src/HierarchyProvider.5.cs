/*
 * Fetches the breadcrumb path for one item URI and returns it as a HierarchyProviderResult holding
 * a list of BreadcrumbItem. The gRpcActive flag picks the transport: a BreadcrumbRequest goes to
 * the gRPC client, otherwise the Unify WCF client is called. Both outcomes go through the same
 * ToHierarchyProviderResult conversion. A stopwatch times the call and is disposed when the method
 * returns, with the parameters logged before the call and the result after it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Google.Protobuf;
using Google.Protobuf.Collections;
using cyroRel.API.Breadcrumb;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
using cyroRel.API.Templates;
using cyroRel.API.UnifyWcfService;
using cyroRel.Common;
using cyroRel.Configuration;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.JsonWebTokens;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.TempFileManagers;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;
using ProtoBuf.Grpc;
using Err = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.GetItemPropertiesResult, Nornenia.WCF.StringPropertiesResult>;
using Err1 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.DocumentDeleteResult, Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem>;
using Err3 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.DocumentVersionPropertiesResult, Nornenia.WCF.Templates.NorneniaVersionProperties?>;
using Err4 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.ElementDataResult, Nornenia.WCF.ElementDataRecord>;
using Err5 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.ItemPropertiesResult, cyroRel.API.Document>;
using Err6 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.StreamResult, Nornenia.WCF.NorneniaStreamData>;
using Err7 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.StringResult, string>;
using Err8 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.UpdateMetaDataResult, Nornenia.WCF.UpdateMetaDataResult.UpdateResult>;
using MemStreamData = cyroRel.API.Service.NorneniaMemStream.MemStreamData;
using StreamResult = Nornenia.WCF.StreamResult;
using TimeFilter = Nornenia.WCF.TimeFilter;

namespace cyroRel.API
{
	public partial class HierarchyProvider
	{
		public async Task<HierarchyProviderResult<List<Nornenia.Unify.Common.BreadcrumbItem>>> BreadCrumb_GetPathAsync(string? itemUri)
		{
			using var stopWatch = StartStopWatch("BreadCrumb_GetPathAsync");

			HierarchyProviderResult<List<Nornenia.Unify.Common.BreadcrumbItem>> result;

			// A local function rather than a stored collection, so each caller (the entry log, the
			// transport helper and the result conversion) gets a fresh collection holding the item
			// URI, and nothing is built unless it is called.
			NameValueCollectionEx parameters() => new() { { "itemURI", new Nornenia.Unify.CommonItemURI.NameValue("itemUri", itemUri) } };

			_log.MyDebug(parameters, "BreadCrumb_GetPathAsync");

			if (gRpcActive)
			{
				var taskResult = await GrpcAsync<List<Nornenia.Unify.Common.BreadcrumbItem>>(async grpcClient =>
				{
					// HandleWithErrorText is given the client's LastCorrelationId along with the
					// reply, and the lambda returns only the reply's Breadcrumb_GetPath list.
					var res = (await grpcClient.BreadCrumb_GetPathAsync(new BreadcrumbRequest() { ItemUri = itemUri }))
					.HandleWithErrorText(grpcClient.LastCorrelationId);

					return res.Breadcrumb_GetPath;

				}, parameters, "BreadCrumb_GetPathAsync");


				result = taskResult.ToHierarchyProviderResult(parameters());
			}
			else
			{
				var taskResult = await WcfUnifyAsync<List<Nornenia.Unify.Common.BreadcrumbItem>>(unifyWcf =>
				{
					// The WCF call takes the item URI plus a fixed true argument that the gRPC
					// request has no field for, and the lambda hands back that call's task without
					// awaiting it.
					return unifyWcf.Breadcrumb_GetPathAsync(itemUri, true);

				}, parameters, "BreadCrumb_GetPathAsync");

				result = taskResult.ToHierarchyProviderResult(parameters());
			}


            // Both branches assign result, so the closing log and the return are shared.
            _log.MyDebug(() => result, "BreadCrumb_GetPathAsync");

			return result;
		}


	}
}
