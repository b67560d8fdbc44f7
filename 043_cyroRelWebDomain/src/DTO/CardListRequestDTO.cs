/*
 * Request body listing the card types and card item types a card list should include.
 */
using cyroRel.Web.Domain.ConfigDTO;
using System.Collections.Generic;

namespace cyroRel.Web.Domain.DTO
{
    public class CardListRequestDTO
    {
        public IEnumerable<CardType> CardTypes { get; set; }
        public IEnumerable<CardItemType> CardItemTypes { get; set;}
    }
}
