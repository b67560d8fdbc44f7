/*
 * Runs provider initialization for this instance by passing the slim flag, plus the bearer token
 * and cancellation token held in State, to Bundle_InitProvider_GrpcOrWcf. This method does not
 * test gRpcActive itself and leaves the choice of transport to that helper. The helper's
 * TaskResult is converted to a HierarchyProviderResult with the slim parameter attached. The call
 * is timed and logged before and after.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Google.Protobuf;
using Google.Protobuf.Collections;
using cyroRel.API.GRPC;
using cyroRel.API.Service;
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
using Err2 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.DetailsPropertiesResult, Nornenia.WCF.StringPropertiesResult>;
using Err3 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.DocumentVersionPropertiesResult, Nornenia.WCF.Templates.NorneniaVersionProperties?>;
using Err4 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.ElementDataResult, Nornenia.WCF.ElementDataRecord>;
using Err5 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.ItemPropertiesResult, cyroRel.API.Document>;
using Err6 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.StreamResult, Nornenia.WCF.NorneniaStreamData>;
using Err7 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.StringResult, string>;
using Err8 = cyroRel.API.HierarchyProvider.FailWrapper<Nornenia.WCF.UpdateMetaDataResult, Nornenia.WCF.UpdateMetaDataResult.UpdateResult>;
using cyroRel.API.Breadcrumb;
using static ProtoBuf.Grpc.Client.GrpcClientFactory;
using MemStreamData = cyroRel.API.Service.NorneniaMemStream.MemStreamData;
using StreamResult = Nornenia.WCF.StreamResult;
using TimeFilter = Nornenia.WCF.TimeFilter;

namespace cyroRel.API
{
	public partial class HierarchyProvider
	{
		async Task<HierarchyProviderResult<Nornenia.Unify.Common.InitProviderResult>> Bundle_InitProviderAsync(bool slim)
		{
			using var stopWatch = StartStopWatch("Bundle_InitProviderAsync");

			HierarchyProviderResult<Nornenia.Unify.Common.InitProviderResult> hpResult;

			// Built on demand, and the same factory feeds both the entry log and, through
			// parameters(), the result conversion.
			NameValueCollectionEx parameters() => new() { { "slim", new (nameof(slim), slim) } };

			_log.MyDebug(parameters, "Bundle_InitProviderAsync");

			// With no State both values fall back: the bearer token becomes null and the
			// cancellation token becomes default, which is CancellationToken.None and can never be
			// cancelled.
			var taskResult = await Bundle_InitProvider_GrpcOrWcf(slim, State?.BearerToken, State?.CancellationToken ?? default);

			hpResult = taskResult.ToHierarchyProviderResult(parameters());

			// The lambda reads hpResult, which is assigned just above, so the logged value is the
			// one returned.
			_log.MyDebug(() => hpResult, "Bundle_InitProviderAsync");

			return hpResult;
		}
	}
}
