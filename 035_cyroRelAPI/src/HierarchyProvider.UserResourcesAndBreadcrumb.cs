#region Using

using cyroRel.API.Breadcrumb;
using cyroRel.API.GRPC;
using cyroRel.API.Retry;
using cyroRel.API.UnifyWcfService;
using cyroRel.Common;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;

#endregion

// ReSharper disable CheckNamespace

namespace cyroRel.API
{
    // ReSharper restore CheckNamespace

    public partial class HierarchyProvider
    {
        public async Task<HierarchyProviderResult<Tuple<List<TreeItem>, HierarchyDocument>>> 
            ShellExtension_GetTreeItemsAndDocumentAsync(string path)
        {
            // Disposed at method exit, so the timing covers the remote call and the result
            // conversion.
            using var _sw = StartStopWatch();

            // A local function so every use, for logging and for the result, gets a fresh
            // collection.
            NameValueCollectionEx Parameters() => new NameValueCollectionEx
            {
                    { nameof(path), path },
                };

            Extensions.MyDebug(_log, Parameters);

            var result = ( gRpcActive
                ? await GrpcAsync(client => client.GetTreeItemsDownToItemWithDocument(path, State), Parameters)
                : await WcfUnifyAsync(wcfClient => wcfClient.GetTreeItemsDownToItemWithDocumentAsync(path), Parameters) )
                .ToHierarchyProviderResult(Parameters());

            Extensions.MyDebug(_log, () => result);

            return result;
        }
    }
}

// ReSharper disable CheckNamespace
namespace cyroRel.API
        // ReSharper restore CheckNamespace
{
    // ReSharper disable once PartialTypeWithSinglePart

    public partial class HierarchyProvider
    {
        #region User

        /// <summary>
        /// Asynchronously retrieves the resources associated with the current user, filtered by the specified resource types.
        /// </summary>
        /// <param name="resourceItems">The array of <see cref="MyUserResourceItem"/> representing the current user.</param>
        /// <param name="resourceTypes">The array of <see cref="MyUserResourceType"/> representing the types of resources to retrieve.</param>
        /// <param name="includeImages">If <c>true</c> then the images are included. Otherwise, <c>false</c>.</param>
        /// <param name="includeSearchCounts">If <c>true</c> then the [NumberOfElementsInSearch] is included. Otherwise, <c>false</c>.</param>
        /// <returns>
        /// A <see cref="HierarchyProviderResult{TResult}"/> containing a list of <see cref="MyUserResource"/>.
        /// </returns>
        public async Task<HierarchyProviderResult<List<MyUserResource>>> 
            User_GetMyResources(MyUserResourceItem[] resourceItems, MyUserResourceType[] resourceTypes, bool includeImages, bool includeSearchCounts)
        {
            using var _sw = StartStopWatch();

            // The empty-array fallbacks only affect the logged parameters; the calls below receive
            // the arrays exactly as passed.
            NameValueCollectionEx Parameters() => new()
            {
                    { nameof(resourceItems), resourceItems ?? [] },
                    { nameof(resourceTypes), resourceTypes ?? [] },
                    { nameof(includeImages), includeImages.ToString() },
                    { nameof(includeSearchCounts), includeSearchCounts.ToString() },
                };

            Extensions.MyDebug(_log, Parameters);

            var result = ( gRpcActive
                ? await GrpcAsync(
                        client => client.GetMyUserResources(resourceItems?.ToList(), resourceTypes?.ToList(), includeImages, includeSearchCounts, State), Parameters)
                : await WcfUnifyAsync(wcfClient => wcfClient.GetMyUserResourcesAsync(resourceItems?.ToList(), resourceTypes?.ToList(), includeImages, includeSearchCounts), Parameters) )
                .ToHierarchyProviderResult(Parameters());

            Extensions.MyDebug(_log, () => result);

            return result;
        }

        #endregion

        #region UserGroup

        /// <summary>
        /// Item1 marks failure, Item2 is the group, Item3 the exception if any; a group missing
        /// from the result sets Item1 with no exception.
        /// </summary>
        private async Task<(bool, UnifyGroup, Exception)> UserGroup_GetGroupsAndUsersByGroupIdGrpc(int groupId, Func<NameValueCollectionEx> parameters)
        {
            (bool, UnifyGroup, Exception) result = (false, null, null);
            // Both the group and the user lookup are limited to active users.
            var active = new List<UserDeletionState> { UserDeletionState.Active };

            var groupsResult = await UserGroup_ListAsync(new PrincipalSearchOptions { IDs = [groupId], IncludeGroups = true, IncludeReferences = true, DeletedStates = active });
            if (groupsResult.IsFailure || groupsResult.Result == null)
            {
                result.Item1 = true;
                result.Item3 = groupsResult.Exception;
                return result;
            }

            var group = groupsResult.Result?.Groups?.FirstOrDefault(g => g.Id == groupId);
            if (group == null)
            {
                result.Item1 = true;
            }
            else
            {
                result.Item2 = PrincipalInfoConverters.ToUnifyGroup(group);
            }

            if (result.Item2 != null && groupsResult?.Result?.UserReferences != null)
            {
                result.Item2.Users = new List<UnifyUser>();
                // Null user ids are dropped and duplicates removed before the user lookup.
                var userIDs = groupsResult.Result.UserReferences
                    .Where(reference => reference.UserId != 0)
                    .Select(reference => reference.UserId)
                    .Distinct()
                    .ToList();

                var usersResult = await UserGroup_ListAsync(new PrincipalSearchOptions { IDs = userIDs, IncludeUsers = true, DeletedStates = active });
                // The group in Item2 is already set here, so a caller gets it with an empty user
                // list alongside the failure flag.
                if (usersResult.IsFailure)
                {
                    result.Item1 = true;
                    result.Item3 = usersResult.Exception;
                    return result;
                }

                if (usersResult.Result?.Users != null)
                {
                    foreach (var user in usersResult.Result.Users)
                    {
                        // Null users are kept as null entries rather than skipped.
                        result.Item2.Users.Add(user != null ? PrincipalInfoConverters.ToUnifyUser(user) : null);
                    }
                }
            }

            return result;
        }

        #endregion
    }
}

// ReSharper disable CheckNamespace
namespace cyroRel.API
        // ReSharper restore CheckNamespace
{
    // ReSharper disable once PartialTypeWithSinglePart

    public partial class HierarchyProvider
    {
        #region WCF

#if OLDER_WCFUNIFYASYNC // another generation (raw result, BuildChannelInfo/ShouldRetry exist nowhere); the TaskResult-shaped WcfUnifyAsync the other partial files await is built
        /// <summary>
        /// Asynchronous wrapper and logging of WCF Calls with retry.
        /// </summary>
        private async Task<TWcfResult> WcfUnifyAsync<TWcfResult>(Func<IUnifyWcf, Task<TWcfResult>> taskFunc, Func<NameValueCollectionEx> paramsNameValueCollection,
            [System.Runtime.CompilerServices.CallerMemberName]
            string methodName = null)
        {
            // Declared outside the loop so the catch can abort the channel of the last attempt;
            // retryData carries retry state across attempts.
            ChannelInfo<IUnifyWcf>                           channelInfo = null;
            ShouldRetryData                                  retryData = null;
                for (; ; )
            {
                try
                {
                    // A new channel is built for every attempt.
                    channelInfo = BuildChannelInfo(UnifyWcf.Channel, methodName);
                    var result = await taskFunc(channelInfo.WcfProxy);
                    // If closing throws, the catch below treats it like a failed call and may run
                    // taskFunc again.
                    channelInfo.SaveClose();
                    return result;
                }
                catch (Exception ex)
                {
                    // A null result ends retrying; the error is logged, the channel aborted and
                    // the original exception rethrown.
                    retryData = await ShouldRetry(ex, retryData);
                    if (retryData == null)
                    {
                        LogError(paramsNameValueCollection, methodName, ex);
                        channelInfo?.SaveAbort();
                        throw;
                    }
                }
            }
        }

#endif
        #endregion
    }
}

// ReSharper disable CheckNamespace
namespace cyroRel.API
        // ReSharper restore CheckNamespace
{
    internal class BreadcrumbBuilder : IBreadcrumbBuilder
    {
        private IBreadcrumbProvider BreadcrumbProvider { get; }
        private IHierarchyProvider  HierarchyProvider  { get; }

        public BreadcrumbBuilder(IBreadcrumbProvider breadcrumbProvider, IHierarchyProvider hierarchyProvider)
        {
            BreadcrumbProvider = breadcrumbProvider ?? throw new ArgumentNullException(nameof(breadcrumbProvider));
            HierarchyProvider  = hierarchyProvider  ?? throw new ArgumentNullException(nameof(hierarchyProvider));
        }

        public async Task<TaskResult<BreadcrumbData>> GetBreadcrumbDataWithDeleted(ItemURI itemURI)
        {
            var parts = new List<String>();
            var deleted = new List<BreadcrumbDataDeletedValues>();
            var isDeleted = false;
            // Each pass asks for the breadcrumb of one URI and appends its items; parts and
            // deleted are always appended together, so deleted[i] describes parts[i].
            for (var newItemURI = itemURI; newItemURI != null;)
            {
                var path = await BreadcrumbProvider.BreadCrumb_GetPathAsync(newItemURI);
                if (path.IsFailure)
                {
                    return path.Exception.NewFailureTaskResult<BreadcrumbData>();
                }

                var breadcrumbResult = path.Result;
                if (breadcrumbResult == null)
                {
                    // A null path yields a success result that carries an error text, not a
                    // failure.
                    return BreadcrumbData.New(null, null, "Error when receiving Breadcrumb").NewSuccessTaskResult();
                }

                // breadcrumb data are retrieved in from deeperest item to the root, so we need to reverse it at the end
                breadcrumbResult.Reverse();

                foreach (var breadcrumbItem in breadcrumbResult)
                {
                    parts.Add(breadcrumbItem.WebDavName);
                    deleted.Add(CalculateBreadcrumbDeleted(breadcrumbItem));
                    // isDeleted is never reset, so once any item is deleted or below a deleted
                    // parent, the loop no longer stops at the check below and only ends when no
                    // further parent exists.
                    isDeleted |= breadcrumbItem.Deleted || breadcrumbItem.AnyParentDeleted;
                }

                if (!isDeleted)
                {
                    break;
                }

                // This throws ArgumentException for an unparsable URI; the loop is outside the try
                // below, so that exception reaches the caller instead of becoming a failure
                // result.
                var parentItemURI = CreateItemURI(breadcrumbResult.Last().ItemUri, false);

                // With an Eid, the same URI is queried again without it before moving to the
                // parent.
                if (parentItemURI.HasEid)
                {
                    parentItemURI.Eid = null;
                    newItemURI        = parentItemURI;

                    continue;
                }

                newItemURI = (ItemURI) parentItemURI.Parent;
                // Stops when Parent gives null or the same URI, which would otherwise repeat the
                // same query forever.
                if (newItemURI == null || newItemURI == parentItemURI)
                {
                    break;
                }
            }

            // Both lists are reversed together to keep them aligned.
            parts.Reverse();
            deleted.Reverse();
            try
            {
                // Only the site lookup is wrapped; a missing site item gives
                // HierarchySiteType.NotSet.
                var siteItem = await HierarchyProvider.Provider_FindSiteItemAsync(itemURI);
                return BreadcrumbData.New(parts.JoinNotNullOrEmpty("/"), itemURI, siteType: siteItem?.SiteType ?? HierarchySiteType.NotSet, deleted: deleted.ToArray())
                    .NewSuccessTaskResult();
            }
            catch (Exception ex)
            {
                return ex.NewFailureTaskResult<BreadcrumbData>();
            }
        }

        private BreadcrumbDataDeletedValues CalculateBreadcrumbDeleted(BreadcrumbItem item)
        {
            // Deleted takes precedence over AnyParentDeleted.
            if (item.Deleted)
            {
                return BreadcrumbDataDeletedValues.DIRECTLY_DELETED;
            }

            if (item.AnyParentDeleted)
            {
                return BreadcrumbDataDeletedValues.INDIRECTLY_DELETED;
            }

            return BreadcrumbDataDeletedValues.NOT_DELETED;
        }

        private ItemURI CreateItemURI(string itemUri, bool doNotThrow = false)
        {
            try
            {
                return new ItemURI(itemUri);
            }
            catch (Exception ex)
            {
                // With doNotThrow, null is returned; otherwise the parse error is kept as the
                // inner exception.
                if (doNotThrow)
                {
                    return null;
                }

                throw new ArgumentException("Invalid ItemURI: " + itemUri, nameof(itemUri), ex);
            }
        }
    }
}
