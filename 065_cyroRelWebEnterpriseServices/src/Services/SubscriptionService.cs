/*
 * Manages the current user's subscriptions to hierarchy items and builds that user's news feed.
 * SubscribeItem, UnsubscribeItem and UnsubscribeById change subscription links through provider.U.
 * After each successful change, sendServerEventSubscription pushes two FAVORITES events to
 * clients. IsSubscribedBy and UnsubscribeItem read the whole subscription list through
 * getAllSubscriptionsOrDefault, which yields an empty array rather than null. GetNews reads a
 * syndication feed from the core URL with a bearer token, turns each entry into a DTO with a
 * breadcrumb, skips entries that fail, and sorts the result by date.
 */
using Microsoft.AspNetCore.Http;
using Nornenia.Unify.CommonItemURI;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.EnterpriseServices.Helpers;
using cyroRel.Web.Secure.DI;
using Serilog;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Net.Http;
using System.Security.Claims;
using System.ServiceModel.Syndication;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Linq;
using System.Text.RegularExpressions;
using cyroRel.Web.Common.Config;
using Flurl;
using System.IO;

namespace cyroRel.Web.EnterpriseServices.Services
{
    public class SubscriptionService : ISubscriptionService
    {
        private static readonly ILogger logger = Log.ForContext<SubscriptionService>();

        private readonly IProvider provider;
        private readonly INotificationService notificationService;
        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly ISecureParamsHandler secureParamsHandler;
        private readonly IUserResolverService userResolverService;
        private readonly IJwtService jwtService;
        private readonly IHttpClientFactory httpClientFactory;

        /// <summary>
        /// Base address of the core service; GetNews appends "api/v1/feeds" straight after its
        /// string form, so the configured value must end with a slash for the path to join
        /// correctly.
        /// </summary>
        private readonly Uri coreUrl;

        public SubscriptionService(
                IProvider provider,
                INotificationService notificationService,
                IHttpContextAccessor httpContextAccessor,
                ISecureParamsHandler secureParamsHandler,
                IUserResolverService userResolverService,
                IJwtService jwtService,
                IHttpClientFactory httpClientFactory,
                IConfigService configService)
        {
            this.provider = provider;
            this.notificationService = notificationService;
            this.httpContextAccessor = httpContextAccessor;
            this.secureParamsHandler = secureParamsHandler;
            this.userResolverService = userResolverService;
            this.jwtService = jwtService;
            this.httpClientFactory = httpClientFactory;

            // Throws ArgumentNullException naming configService when the service, its UrlsConfig
            // or the cyroRelCore value is null, so coreUrl is never null after construction.
            this.coreUrl = configService?.UrlsConfig?.cyroRelCore ?? throw new ArgumentNullException(nameof(configService));
        }

        /// <summary>
        /// Resolved from userResolverService on every access; used below to scope cache
        /// invalidation to the calling user.
        /// </summary>
        protected ClaimsPrincipal User => this.userResolverService.User;

        public async Task<bool> SubscribeItem(SubscribeRequestDTO subscribeRequest, CancellationToken cancellationToken = default)
        {
            // The null-conditional lets a null request fall into the same 400 response as a
            // missing ItemUri.
            if (String.IsNullOrEmpty(subscribeRequest?.ItemUri))
                throw new ApiException(LoggingEvents.VALIDATION, Microsoft.AspNetCore.Http.StatusCodes.Status400BadRequest, "Invalid Subscribe request", null);

            // A missing display name is filled from the item's WebDAV name, which mutates the
            // caller's DTO.
            if (String.IsNullOrEmpty(subscribeRequest.Name))
                subscribeRequest.Name = await provider.U.GetWebdavName(subscribeRequest.ItemUri);

            var elementLink = await provider.U.ElementLink_AddUserSubscription(subscribeRequest.ItemUri, subscribeRequest.Name);
            // Any non-success result logs a warning and returns false without sending events;
            // "FATAL" stands in when no exception message is available.
            if (elementLink.OperationResult != HierarchyProviderOperationResult.Success)
            {
                logger.LogWarning("SubscribeItem failed for {itemUri} ({reason})", subscribeRequest.ItemUri, elementLink?.Exception?.Message ?? "FATAL");
                return false;
            }

            logger.LogInformation(LoggingEvents.POST, "SubscribeItem {itemUri}", subscribeRequest.ItemUri);

            // Clients are notified only after the link was actually created.
            await this.sendServerEventSubscription(subscribeRequest.ItemUri);

            return true;
        }

        public async Task<SubscribeResponseDTO> IsSubscribedBy(string itemUri, CancellationToken cancellationToken = default)
        {
            var allSubscriptions = await this.getAllSubscriptionsOrDefault();
            // An empty list means either no subscriptions or a failed fetch; both return null.
            if (allSubscriptions.Length <= 0)
            {
                logger.LogWarning("IsSubscribedBy ({no} subscriptions available)", "No");

                return null;
            }

            // An exact URL match is tried first, before walking up the hierarchy.
            var elementLink = allSubscriptions.FirstOrDefault(a => itemUri == a.Url);
            if (elementLink == null)
            {
                // Climbs from the item towards the root so that an item inside a subscribed folder
                // counts as subscribed. For example, for a document in a subscribed folder, the
                // first pass misses on the document's short URL, and the next pass moves to the
                // parent and matches.
                var currentItemUri = new ItemURI(itemUri);
                do
                {
                    elementLink = allSubscriptions.FirstOrDefault(a => currentItemUri.ShortItemUrl == a.Url);

                    // The walk stops when the parent's short URL equals the current one, which is
                    // treated as the top. It also stops if Parent is not an ItemURI, because the
                    // cast then gives null.
                    if (currentItemUri.ShortItemUrl != currentItemUri.Parent.ShortUrl)
                        currentItemUri = currentItemUri.Parent as ItemURI;
                    else
                        currentItemUri = null;

                } while (currentItemUri != null && elementLink == null);
            }

            if (elementLink == null)
            {
                logger.LogWarning("IsSubscribedBy {itemUri} is not subscribed", itemUri);
                return null;
            }                

            logger.LogInformation("IsSubscribedBy {itemUri} is subscribed by {name}", itemUri, elementLink.Name);

            // The returned URI and id belong to the matching subscription, which may be an
            // ancestor of the requested item; the id can be passed to UnsubscribeById.
            return new SubscribeResponseDTO
            {
                id = elementLink.ID,
                name = elementLink.Name,
                itemUri = httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, elementLink.Url)
            };
        }

        /// <summary>
        /// linkID alone selects the link to remove; itemUri is used only to address the
        /// notification.
        /// </summary>
        public async Task<bool> UnsubscribeById(int linkID, string itemUri, CancellationToken cancellationToken = default)
        {
            var elementLink = await this.provider.U.ElementLink_RemoveSubscription(linkID);
            if (elementLink.OperationResult != HierarchyProviderOperationResult.Success)
            {
                logger.LogError("UnsubscribeById failed '{linkID}' ({msg})", linkID, elementLink?.Exception?.Message ?? "FATAL");
                return false;
            }

            await this.sendServerEventSubscription(itemUri);

            return true;
        }

        public async Task<bool> UnsubscribeItem(string itemUri, CancellationToken cancellationToken = default)
        {
            var allSubscriptions = await this.getAllSubscriptionsOrDefault();
            if (allSubscriptions.Length <= 0)
            {
                logger.LogWarning("UnsubscribeItem failed for '{itemUri}' (No subscriptions available)", itemUri);

                return false;
            }

            // Only an exact URL match is removed, unlike IsSubscribedBy; a subscription held on an
            // ancestor folder is left in place. -1 marks no match.
            var subscribedItemID = allSubscriptions.FirstOrDefault(a => a.Url == itemUri)?.ID ?? -1;
            if (subscribedItemID < 0)
            {
                logger.LogWarning("UnsubscribeItem failed for '{itemUri}' (current item is not subscribed)", itemUri);

                return false;
            }

            // UnsubscribeById already logs the failure and sends the notification on success.
            if (!(await this.UnsubscribeById(subscribedItemID, itemUri, cancellationToken)))
                return false;

            logger.LogInformation("UnsubscribeItem {itemUri}", itemUri);

            return true;
        }

        public async Task<NewsFeedDTO> GetNews(CancellationToken cancellationToken = default)
        {
            logger.LogMethodTrace();

            var newsFeed = new NewsFeedDTO();
            // When the base URL renders as empty, the method returns an empty feed without any
            // HTTP call.
            if (!String.IsNullOrEmpty(this.coreUrl?.ToString()))
            {
                // The named client is disposed when the method ends, so the header added below
                // affects only this request.
                using var client = httpClientFactory.CreateClient("WithDefaultCredentials");

                var accessToken = jwtService.GetAccessToken(userResolverService.User);
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + accessToken);

                // GetStreamAsync throws on a non-success status; this call is outside the per-item
                // try, so that exception reaches the caller.
                using var stream = await client.GetStreamAsync($"{this.coreUrl}api/v1/feeds", cancellationToken);
                
                using var xmlReader = XmlReader.Create(stream);
                
                var feed = SyndicationFeed.Load(xmlReader);
                if (feed != null)
                {                
                    foreach (var item in feed.Items)
                    {
                        // Each entry is handled in isolation: a failure is logged and that entry
                        // is skipped, while the rest of the feed is still processed.
                        try
                        {
                            var itemUri = new ItemURI(item.Id);

                            var bcTask = await provider.U.BreadCrumb_GetAsync(itemUri);
                            // A result equal to the enum's default value is treated as failure and
                            // becomes an ApiException, which the catch below logs as a warning.
                            if (bcTask.OperationResult == default(HierarchyProviderOperationResult))
                                throw new ApiException(LoggingEvents.API_ERROR, bcTask.Exception, $"Could not GetFolderBreadcrumb {itemUri}");

                            var itemMetadata = await provider.U.GetFormat(item.Id, true);
                            // The last breadcrumb part supplies Name; an empty Parts list makes
                            // Last() throw, which the general catch handles.
                            var breadcrumb = BreadcrumbParser.ParseBreadcrumb(bcTask.Result, itemUri, itemMetadata.Id, provider.U, false, false);

                            var newsFeedItem = new NewsFeedItemDTO
                            {
                                Category = item.Categories?.FirstOrDefault()?.Name,
                                Title = item.Title.Text,
                                Name = Path.GetFileNameWithoutExtension(breadcrumb.Parts.Last().Text),
                                Date = item.LastUpdatedTime.DateTime,
                                ItemUri = itemUri.ToString(),
                                IsDoc = itemUri.HasEid,
                                Summary = stripHTML(item.Summary.Text),
                                Breadcrumb = breadcrumb
                            };

                            // Entries whose URI has an Eid are documents and take their extension
                            // from the title; other entries get a fixed element type instead.
                            if (itemUri.HasEid)
                                newsFeedItem.Ext = Path.GetExtension(item.Title.Text);
                            else
                                newsFeedItem.ElementType = ((Nornenia.Unify.Common.ElementType)5).ToDto();

                            newsFeed.Items.Add(newsFeedItem);
                        }
                        catch (ApiException ex)
                        {
                            logger.LogWarning(ex, "Cannot add item {itemUri} to NewsFeed: {message}", item.Id, ex.Message);
                        }
                        catch (Exception ex)
                        {
                            // Only the message is logged here, not the exception object, so the
                            // stack trace is lost.
                            logger.LogError("Unexpected error, while adding item {itemUri} to Newsfeed: {message}", item.Id, ex.Message);
                        }
                    }
                }
            }

            // Sorts oldest first; this also runs on the empty feed when no request was made.
            newsFeed.Items = newsFeed.Items.OrderBy(a => a.Date).ToList();

            return newsFeed;
        }

        /// <summary>
        /// ORs one flag per recognised category name and ignores unknown names; "documents" plus
        /// "share" gives IsDocOrFolder | Share, and an empty collection gives 0.
        /// </summary>
        private ItemStatusesDTO getNewsFeedItemStatus(Collection<SyndicationCategory> categories)
        {
            var itemStatus = (ItemStatusesDTO)0;

            foreach (var category in categories)
            {
                switch (category.Name)
                {
                    case "documents":
                    case "folders":
                        itemStatus |= ItemStatusesDTO.IsDocOrFolder;
                        break;
                    case "share":
                        itemStatus |= ItemStatusesDTO.Share;
                        break;
                    case "reminder":
                        itemStatus |= ItemStatusesDTO.Reminder;
                        break;
                };
            }

            return itemStatus;
        }

        private string stripHTML(string inputString)
        {
            // The lazy quantifier removes each tag on its own, so "<b>Hi</b> there" becomes "Hi
            // there"; HTML entities are left encoded.
            var pattern = @"<.*?>";
            // Regex.Replace throws on null input; in GetNews that is caught per item, so the entry
            // is skipped.
            return Regex.Replace(inputString, pattern, string.Empty);
        }

        #region HelperMethods
        protected async Task sendServerEventSubscription(string itemUri)
        {
            var userID = await provider.U.GetCurrentUserId();

            // The document or folder distinction chooses the event's item type and whether a
            // parent URI is sent.
            var isDoc = await this.provider.U.IsDoc(itemUri);
            var data = new ServerEventItemUriDataDTO(userID.Value, this.httpContextAccessor.HttpContext.SecureItemUri(this.secureParamsHandler, itemUri));
            // For documents, cached metadata is dropped and the containing folder's URI is
            // attached, so clients can refresh that folder as well.
            if (isDoc)
            {
                provider.InvalidateDocCache(User, itemUri); // Invalidate cache, so we can refetch metadata
                data.ParentItemUri = itemUri?.GetFolderItemUri();
            }

            // Two messages go in one call: one for the changed item, and a NEWS message so the
            // user's feed is refreshed.
            await notificationService.SendAsync(new[] {
                new ServerEventMessageDTO()
                {
                    Item = isDoc ? ServerEventItemType.document : ServerEventItemType.folder,
                    Action = ServerEventActionType.FAVORITES,
                    Data = data
                },
                new ServerEventMessageDTO()
                {
                    Item = ServerEventItemType.NEWS,
                    Action = ServerEventActionType.FAVORITES,
                    Data = new ServerEventDefaultDataDTO(userID.Value)
                }
            });
        }

        /// <summary>
        /// A failed fetch is logged and returns an empty array, so callers cannot tell an error
        /// from having no subscriptions.
        /// </summary>
        protected async Task<ElementLink[]> getAllSubscriptionsOrDefault()
        {
            var allSubscriptions = await this.provider.U.ElementLink_GetSubscriptions();
            if (allSubscriptions.OperationResult == HierarchyProviderOperationResult.Success)
                return allSubscriptions.Result.ToArray();

            logger.LogError("getAllSubscriptionsOrDefault {reason}.", "Error fetching the list of subscribed items");
            return Array.Empty<ElementLink>();
        }
        #endregion
    }
}
