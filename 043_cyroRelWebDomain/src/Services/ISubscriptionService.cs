/*
 * Item subscriptions: check, subscribe, unsubscribe by item or by link id plus item URI, and fetch
 * a news feed.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface ISubscriptionService
    {
        Task<SubscribeResponseDTO> IsSubscribedBy(
            string itemUri,
            CancellationToken cancellationToken = default);
        Task<bool> SubscribeItem(
            SubscribeRequestDTO subscribeRequest,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// Unsubscribing by link id still needs the item URI passed beside it.
        /// </summary>
        Task<bool> UnsubscribeById(
            int linkID,
            string itemUri,
            CancellationToken cancellationToken = default);
        Task<bool> UnsubscribeItem(
            string itemUri,
            CancellationToken cancellationToken = default);
        Task<NewsFeedDTO> GetNews(
            CancellationToken cancellationToken = default);
    }
}
