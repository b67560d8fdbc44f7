using cyroRel.Common.Pagination;
using cyroRel.Configuration;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Net.WebSockets;
using System.Threading.Tasks;
using Nornenia.API;
using cyroRel.API.GRPC;

namespace cyroRel.API
{
	public partial class HierarchyProvider
	{

		#region Methods

		/// <summary>
		/// Gets the current logged in user remotely, or from cache if the value was already set.
		/// </summary>
		public async Task<UnifyUser> GetCurrentUser()
		{
			var userId = CurrentUserId;

			// No signed-in user id means there is no user to look up, so null is returned without
			// a server call.
			if (!userId.HasValue) return null;

			var userInfo = Cache.GetUserDetails(userId);

			// A cache hit avoids the server round trip entirely.
			if (userInfo is not null) return userInfo.ToUnifyUser();

			var result = await UserGroup_ListAsync(new PrincipalSearchOptions
			{
				IDs = [userId.Value],
				IncludeUsers = true,
				IncludeSystemTenant = true
			});

			// If the call fails, the cache was already checked and empty above, so the fallback
			// below returns null.
			if (result.IsSuccess)
			{
				var user = result.Result?.Users?.FirstOrDefault();

				if (user is not null)
				{
					// Only a user that was actually found is cached, so a lookup that returns
					// nothing is tried again on the next call.
					Cache.SetUserDetails(user);
				}

				return user?.ToUnifyUser();
			}

			return userInfo?.ToUnifyUser();
		}

		/// <summary>
		/// Gets the current logged in user remotely, or from cache if the value was already set.
		/// </summary>
		public async Task<UserDetails> GetCurrentUserDetails()
		{
			var userId = CurrentUserId;

			if (!userId.HasValue) return null;

			var cached = Cache.GetUserDetails(userId);

			// Mirrors GetCurrentUser but returns the cached details as they are, without
			// converting them.
			if (cached is not null) return cached;

			var result = await UserGroup_ListAsync(new PrincipalSearchOptions
			{
				IDs = [userId.Value],
				IncludeUsers = true,
				IncludeSystemTenant = true
			});

			if (result.IsSuccess)
			{
				var user = result.Result?.Users?.FirstOrDefault();

				if (user is not null)
				{
					Cache.SetUserDetails(user);
				}

				return user;
			}

			// Reached only when the call failed; cached is always null here.
			return cached;
		}

		public async Task<HierarchyProviderResult<string>> GetWebDavFromUri(string itemUri)
		{
			using (StartStopWatch("GetWebDavFromUri"))
			{
				_log.MyDebug(() => new NameValueCollectionEx
				{
					{ "ItemUri", itemUri },
				});

				var uri = new ItemURI(itemUri);

				// The linked item's address is resolved, not the one passed in, so a link maps to
				// the WebDAV path of its target.
				var linkedUri = uri.GetLinkedItemUri();

				var webDavResult = await WebDavResolveUriToFullPath(linkedUri.ShortUrl, () => new NameValueCollectionEx
				{
					{ "ItemUri", itemUri },
				});

				var result = webDavResult.ToHierarchyProviderResult(new NameValueCollectionEx
				{
					{ "ItemUri", itemUri },
				});

				_log.MyDebug(() => result);

				return result;
			}
		}

		public async Task<HierarchyProviderResult<string>> GetUriFromWebDav(string webDavPath)
		{
			using (StartStopWatch("GetUriFromWebDav"))
			{
				_log.MyDebug(() => new NameValueCollectionEx
				{
					{ "WebDavPath", webDavPath },
				});

				var webDavResult = await WebDavResolveFullPathToUri(webDavPath, () => new NameValueCollectionEx
				{
					{ "WebDavPath", webDavPath },
				});

				var result = webDavResult.ToHierarchyProviderResult(new NameValueCollectionEx
				{
					{ "WebDavPath", webDavPath },
				});

				_log.MyDebug(() => result);

				return result;
			}
		}

		public async Task<HierarchyProviderResult<UserResourcesQueryResult>> GetUserResources(UserResourcesQueryRequest request)
		{
			using (StartStopWatch("GetUserResources"))
			{
				_log.MyDebug(() => new NameValueCollectionEx
				{
					{ "request", request.ToString() }
				});

				// There is no WCF path for this query, so callers get an exception instead of a
				// failed result.
				if (!gRpcActive)
				{
					throw new NotImplementedException("GetUserResources is only implemented for gRPC, which is only available for .NET 8 and later!");
				}

				var grpcResult = await GrpcAsync(client => client.GetUserResources(request, State), () => new NameValueCollectionEx {
						{ "request", request.ToString() },
				});

				var result = grpcResult.ToHierarchyProviderResult(new NameValueCollectionEx
				{
					{ "request", request.ToString() }
				});

				_log.MyDebug(() => result);

				return result;
			}
		}

#if NORNENIA_WEBAU_CLIENT // no caller; the "webau" REST client (_restApiClient, ArchiveAssociation) exists in no part
		private async Task<HierarchyProviderResult<ArchiveOptions>> FindArchiveOptionsFromNorneniaWebauApi(string itemUri, bool refresh = false)
		{
			try
			{
				var result = await _restApiClient.GetUserDataAsync(refresh);

				// A successful call with no user data is treated as a failure too, because the
				// options below need that data.
				if (!result.IsSuccess || result.Result is null)
				{
					_log.MyDebug(_log, () => $"Failed to get UserData -> Current endpoint: `{ _restApiClient.HttpClient.BaseAddress }` Query Result: {result.Exception}", "ItemUri", itemUri);

					return TaskResultTools.Failed<ArchiveOptions>(result?.Exception ?? new Exception($"Result is null?."), new NameValueCollectionEx
					{
						{ "ItemUri", itemUri }
					});
				}

				var user = result.Result;

				var itemUriObject = new ItemURI(itemUri);

				var archiveAssociation = new ArchiveAssociation(user.Associations.Archive, user.Associations, user.CurrentProject);

				var archiveOptions = new ArchiveOptions(itemUriObject, archiveAssociation, user.Associations.Source, user.CommonOptions.ArchivedAssets);

				var hierarchyResult = TaskResultTools.Success(archiveOptions);

				// Success was just set, so this branch is only a guard around the result.
				if (!hierarchyResult.IsSuccess)
				{
					_log.MyDebug(_log, () => $"Failed to get Archive Options -> {hierarchyResult.Exception}", "ItemUri", itemUri);

					return TaskResultTools.Failed<ArchiveOptions>(hierarchyResult.Exception, new NameValueCollectionEx
					{
						{ "ItemUri", itemUri },
						{ "BaseAddress", _restApiClient.HttpClient.BaseAddress?.ToString() }
					});
				}

				return hierarchyResult;
			}
			catch (Exception ex)
			{
				// Any exception, for example a bad item address or missing user data, is logged
				// and turned into a null return rather than a failed result.
				_log.Error("Failed to query user info when checking archive settings.", ex);
			}

			return null;
		}
#endif

		#endregion

	}
}
