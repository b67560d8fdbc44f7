/*
 * Wraps calls on the authenticated gRPC service for plugin info, users and groups, reminders,
 * search forms and free-text search. Every public method follows one pattern: it creates a
 * code-first client for IGrpcApiAuthenticated over the shared Channel, builds call credentials
 * from the hierarchy provider state, wraps them with the state's cancellation token in a call
 * context, and awaits the matching service operation. Methods whose service operation takes
 * several values first pack them into a single request object. Reminder lists pass through
 * FixRemindersToBeLikeWCF, which rebuilds their dates with Unspecified kind before returning.
 * Nothing but Channel is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Net.Client;
using cyroRel.Common;
using cyroRel.Common.GRPC;
using Newtonsoft.Json;
using Nornenia.API;
using Nornenia.Unify.Common;
using ProtoBuf.Grpc.Client;
using SearchBoxCommon;

namespace cyroRel.API.GRPC
{
    public partial class GrpcApiAuthenticatedClient : IDisposable
    {
        /// <summary>
        /// Forwards the version string unchanged and returns the service's plugin list as received.
        /// </summary>
        public async Task<List<Nornenia.Unify.WCF.PluginInfo>> GetPluginInfosForVersion(string fileVersion, IHierarchyProviderState state)
        {
            // A fresh service client is made on every call, so methods keep no per-call state and
            // can run concurrently over the same Channel.
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            // Credentials come from the caller's state on each call rather than being stored on
            // the client, so each request carries whatever identity the state holds at that
            // moment.
            var callCredentials = CreateCallCredentials(state);

            // When state is null the call gets CancellationToken.None and cannot be cancelled by
            // the caller. The first argument to CreateCallContext is null in every method here.
            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.GetPluginInfosForVersion(fileVersion, requestContext);
        }

        /// <summary>
        /// Sends the caller's search options object as is and returns the service's principal
        /// search result without further processing.
        /// </summary>
        public async Task<PrincipalSearchResult> UserListPrincipals(PrincipalSearchOptions searchOptions, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.UserListPrincipals(searchOptions, requestContext);
        }

        /// <summary>
        /// Looks up a user by numeric id; the result is returned exactly as the service sends it.
        /// </summary>
        public async Task<UserDetails> UserGetById(int id, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.UserGetById(id, requestContext);
        }

        /// <summary>
        /// Same as UserGetById, but keyed by name; the name is passed through without trimming or
        /// validation.
        /// </summary>
        public async Task<UserDetails> UserGetByName(string name, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.UserGetByName(name, requestContext);
        }

        /// <summary>
        /// Group lookup by id, following the same single-argument pattern as the user lookups.
        /// </summary>
        public async Task<GroupDetails> GroupGetById(int id, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.GroupGetById(id, requestContext);
        }

        /// <summary>
        /// Both ids travel in one request object because the service operation takes a single
        /// message.
        /// </summary>
        public async Task<bool> UserGroup_IsUserInGroup(int userId, int groupId, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new UserGroup_IsUserInGroupRequest()
            {
                UserId = userId,
                GroupId = groupId
            };

            return await client.UserGroup_IsUserInGroup(request, requestContext);
        }

        /// <summary>
        /// The item URI, email and name are packed into one request; the service returns the
        /// resulting user's details.
        /// </summary>
        public async Task<UserDetails> User_AddExternal(string itemUri, string email, string name, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new User_AddExternalRequest()
            {
                ItemUri = itemUri,
                Email = email,
                Name = name
            };

            return await client.User_AddExternal(request, requestContext);
        }

        /// <summary>
        /// Asks the service whether the email may be used for a new user under the given item URI;
        /// the boolean comes straight from the service.
        /// </summary>
        public async Task<bool> UserIsEmailUniqueForCreate(string itemUri, string email, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new UserIsEmailUniqueForCreateRequest()
            {
                ItemUri = itemUri,
                Email = email
            };

            return await client.UserIsEmailUniqueForCreate(request, requestContext);
        }

        /// <summary>
        /// Returns nothing; the task completes when the service call completes, and a failed call
        /// surfaces as an exception from the awaited call.
        /// </summary>
        public async Task DeleteReminder(int reminderID, bool deleteDependentObjects, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new DeleteReminderRequest()
            {
                ReminderID = reminderID,
                DeleteDependentObjects = deleteDependentObjects
            };

            await client.DeleteReminder(request, requestContext);
        }

        /// <summary>
        /// Each nullable filter argument is copied into the request unchanged, so a null value is
        /// sent as unset rather than replaced by a default here. Fill options and the custom filter
        /// also pass through untouched.
        /// </summary>
        public async Task<List<Nornenia.Unify.Common.Reminder>> GetReminders(int? creatorId, int? recipientUserId, int? recipientGroupId, DateTime? reminderDateFrom, string itemURI, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new GetRemindersRequest()
            {
                CreatorId = creatorId,
                RecipientUserId = recipientUserId,
                RecipientGroupId = recipientGroupId,
                ReminderDateFrom = reminderDateFrom,
                ItemURI = itemURI,
                ItemIncludeSubtree = itemIncludeSubtree,
                FillOptions = fillOptions,
                Filter = filter,
            };

            // The result list is returned as the same instance after its dates have been adjusted
            // in place.
            var result = await client.GetReminders(request, requestContext);
            // Normalising here means callers always receive reminder dates with Unspecified kind,
            // whatever kind the deserializer produced.
            FixRemindersToBeLikeWCF(result);
            return result;
        }

        /// <summary>
        /// Same filters as GetReminders, but takes a list of item URIs instead of one; the list is
        /// placed in the request as given and the result gets the same date fix-up.
        /// </summary>
        public async Task<List<Nornenia.Unify.Common.Reminder>> GetRemindersMultiItemUri(List<string> itemURIs, int? creatorId, int? recipientUserId, int? recipientGroupId, DateTime? reminderDateFrom, bool itemIncludeSubtree, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter filter, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new GetRemindersMultipleItemUriRequest()
            {
                CreatorId = creatorId,
                RecipientUserId = recipientUserId,
                RecipientGroupId = recipientGroupId,
                ReminderDateFrom = reminderDateFrom,
                ItemURIs = itemURIs,
                ItemIncludeSubtree = itemIncludeSubtree,
                FillOptions = fillOptions,
                Filter = filter,
            };

            var result = await client.GetRemindersMultiItemUri(request, requestContext);
            FixRemindersToBeLikeWCF(result);
            return result;
        }

        /// <summary>
        /// Mutates the reminders in place rather than returning new ones. A null list and null
        /// entries are skipped, so a null result from the service passes through without error.
        /// Only ReminderDate, CreationDate and LastModifiedDate are touched.
        /// </summary>
        private static void FixRemindersToBeLikeWCF(List<Nornenia.Unify.Common.Reminder> reminders)
        {
            // The Where filter drops null reminders, and the empty-array fallback makes the loop a
            // no-op when the list itself is null.
            foreach (var r in reminders?.Where(a => a != null) ?? Array.Empty<Nornenia.Unify.Common.Reminder>())
            {
                // Each date is reassigned from ForceDateTimeKind because DateTime is a value type
                // and its kind cannot be changed on the existing value.
                r.ReminderDate = ForceDateTimeKind(r.ReminderDate, DateTimeKind.Unspecified);
                r.CreationDate = ForceDateTimeKind(r.CreationDate, DateTimeKind.Unspecified);
                r.LastModifiedDate = ForceDateTimeKind(r.LastModifiedDate, DateTimeKind.Unspecified);
            }
        }

        /// <summary>
        /// Nullable overload: a null date stays null, any other value is passed to the non-nullable
        /// overload.
        /// </summary>
        private static DateTime? ForceDateTimeKind(DateTime? dateTime, DateTimeKind newKind)
        {
            if (dateTime == null)
            {
                return null;
            }

            return ForceDateTimeKind(dateTime.Value, newKind);
        }

        /// <summary>
        /// Only the kind label changes; no time zone conversion is applied. For example, a value
        /// whose clock reads 14:30:15.250 with Utc kind comes back still reading 14:30:15.250, now
        /// with Unspecified kind.
        /// </summary>
        private static DateTime ForceDateTimeKind(DateTime dateTime, DateTimeKind newKind)
        {
            // Rebuilding from components keeps only whole milliseconds, so any finer ticks are
            // dropped: a time with seconds fraction 0.1234567 becomes 0.123.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond, newKind);
        }

        /// <summary>
        /// Takes the same filters as GetReminders apart from fill options and the custom filter,
        /// and returns only a count, so no date fix-up is needed.
        /// </summary>
        public async Task<int> GetRemindersCount(int? creatorId, int? recipientUserId, int? recipientGroupId, DateTime? reminderDateFrom, string itemURI, bool itemIncludeSubtree, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new GetRemindersCountRequest()
            {
                CreatorId = creatorId,
                RecipientUserId = recipientUserId,
                RecipientGroupId = recipientGroupId,
                ReminderDateFrom = reminderDateFrom,
                ItemURI = itemURI,
                ItemIncludeSubtree = itemIncludeSubtree,
            };

            return await client.GetRemindersCount(request, requestContext);
        }

        /// <summary>
        /// Returns the service's list of active reminders for one item URI, with the same in-place
        /// date normalisation as the other reminder queries.
        /// </summary>
        public async Task<List<Nornenia.Unify.Common.Reminder>> GetRemindersActiveForItemUri(string itemURI, Nornenia.Unify.Common.Reminder.FillOptions fillOptions, Nornenia.Unify.Common.Reminder.CustomFilter customFilter, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new GetRemindersActiveForItemUriRequest()
            {
                ItemUri = itemURI,
                FillOptions = fillOptions,
                Filter = customFilter
            };

            // The custom filter argument is sent in the request's Filter field.
            var result = await client.GetRemindersActiveForItemUri(request, requestContext);
            FixRemindersToBeLikeWCF(result);
            return result;
        }

        /// <summary>
        /// The reminder is sent exactly as given; its dates are not normalised on the way out,
        /// unlike reminders coming back from the queries. The int returned is whatever the service
        /// sends back.
        /// </summary>
        public async Task<int> CreateUpdateReminder(Nornenia.Unify.Common.Reminder toCreateUpdate, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.CreateUpdateReminder(toCreateUpdate, requestContext);
        }

        /// <summary>
        /// Collects user, reminder and search settings into one request and returns the service's
        /// token result. The nullable from and to bounds are sent unchanged.
        /// </summary>
        public async Task<BuildTokenResult> BuildToken(int otherUserId, bool includeReminders, int seachFormId, string searchCommonName, bool searchLoadItems, DateTime? from, DateTime? to, Dictionary<string, object> searchFields, Nornenia.Unify.Common.Search.SearchQuery seachQuery, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            // The search field dictionary holds untyped object values, so each value is converted
            // with AnyTypeExtensions.ToAnyType through ToMapValue before it goes into the request.
            var request = new BuildTokenRequest1()
            {
                OtherUserId = otherUserId,
                IncludeReminders = includeReminders,
                SearchFormId = seachFormId,
                SearchCommonName = searchCommonName,
                SearchLoadItems = searchLoadItems,
                From = from,
                To = to,
                SearchFields = searchFields.ToMapValue(a => AnyTypeExtensions.ToAnyType(a)),
                SearchQuery = seachQuery,
            };

            return await client.BuildToken(request, requestContext);
        }

        /// <summary>
        /// Sends the form object unchanged and returns the int produced by the service.
        /// </summary>
        public async Task<int> CreateForm(SearchBoxCommon.BasicForm form, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.CreateForm(form, requestContext);
        }

        /// <summary>
        /// No result; completion of the task means the service call finished, and a failed call
        /// surfaces as an exception from the awaited call.
        /// </summary>
        public async Task DeleteForm(int formID, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            await client.DeleteForm(formID, requestContext);
        }

        /// <summary>
        /// Fetches one search form by id and returns it as received.
        /// </summary>
        public async Task<Nornenia.Unify.Common.SearchForm> GetSearchForm(int searchFormId, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.GetSearchForm(searchFormId, requestContext);
        }

        /// <summary>
        /// Takes no arguments besides the state, so the service receives only the call context.
        /// </summary>
        public async Task<List<Nornenia.Unify.Common.FormField>> GetFormFields(IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.GetFormFields(requestContext);
        }

        /// <summary>
        /// Like GetFormFields, the request carries nothing but credentials and cancellation; the
        /// list comes back unchanged.
        /// </summary>
        public async Task<List<Nornenia.Unify.Common.SearchFormInfo>> ListSearchFormInfos(IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.ListSearchFormInfos(requestContext);
        }

        /// <summary>
        /// Sends the whole form to the service; nothing is returned, so success is only signalled
        /// by the task completing.
        /// </summary>
        public async Task UpdateForm(SearchBoxCommon.BasicForm form, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            await client.UpdateForm(form, requestContext);
        }

        /// <summary>
        /// The query object goes to the service as the whole message and the search result is
        /// returned without post-processing.
        /// </summary>
        public async Task<Nornenia.Unify.Common.SearchResult> SearchFreeText(Nornenia.Unify.Common.Search.SearchQuery query, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.SearchFreeText(query, requestContext);
        }

        /// <summary>
        /// Query and field list are combined into one request because the service operation accepts
        /// a single message; the list of buckets is returned as received.
        /// </summary>
        public async Task<List<Nornenia.Unify.Common.Search.ResultBuckets>> SearchTermsAggregation(Nornenia.Unify.Common.Search.SearchQuery query, List<Nornenia.Unify.Common.Search.NamedField> fields, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new SearchTermsAggregationRequest()
            {
                Query = query,
                Fields = fields
            };

            return await client.SearchTermsAggregation(request, requestContext);
        }

        /// <summary>
        /// Adds an integer level to the query in the request object; the level is not range-checked
        /// here.
        /// </summary>
        public async Task<List<Nornenia.Unify.Common.TreeItem>> SearchFreeTextLevel(Nornenia.Unify.Common.Search.SearchQuery query, int level, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new SearchFreeTextLevelRequest()
            {
                Query = query,
                Level = level
            };

            return await client.SearchFreeTextLevel(request, requestContext);
        }

        /// <summary>
        /// Sends just the query and returns the list of result formats from the service.
        /// </summary>
        public async Task<List<Nornenia.Unify.Common.Search.SearchResultFormat>> SearchFreeTextFormats(Nornenia.Unify.Common.Search.SearchQuery query, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            return await client.SearchFreeTextFormats(query, requestContext);
        }

        /// <summary>
        /// The query and the list of names are packed together into one request; the names list is
        /// passed as given, with no filtering or de-duplication.
        /// </summary>
        public async Task<Nornenia.Unify.Common.SearchResultCustom> SearchFreeTextCustom(Nornenia.Unify.Common.Search.SearchQuery query, List<string> names, IHierarchyProviderState state)
        {
            var client = Channel.CreateGrpcService<IGrpcApiAuthenticated>();
            var callCredentials = CreateCallCredentials(state);

            var requestContext = CreateCallContext(null, cancellationToken: state?.CancellationToken ?? CancellationToken.None, callCredentials: callCredentials);
            var request = new SearchFreeTextCustomRequest()
            {
                Query = query,
                Names = names
            };

            return await client.SearchFreeTextCustom(request, requestContext);
        }
    }
}
