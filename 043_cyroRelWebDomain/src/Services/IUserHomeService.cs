/*
 * Card lists for the home and review views, plus cards chosen by card types and card item types.
 */
using cyroRel.Web.Domain.ConfigDTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IUserHomeService
    {
        /// <summary>
        /// Results are nullable sequences, so a call may yield null rather than an empty list.
        /// </summary>
        Task<IEnumerable<CardItemResultDTO>?> GetHomeCards(CancellationToken cancellationToken = default);
        Task<IEnumerable<CardItemResultDTO>?> GetReviewCards(CancellationToken cancellationToken = default);
        Task<IEnumerable<CardItemResultDTO>?> GetCards(
            IEnumerable<CardType> cardTypes,
            IEnumerable<CardItemType> cardItemTypes,
            CancellationToken cancellationToken = default);
    }
}
