/*
 * Hands out the item fetcher, the relations helper and the used-URI checker for related items.
 */
namespace cyroRel.Forms.Controls.Related.Utils;

public interface IRelatedFactory
{
    IItemFetcher ItemFetcher { get; }
    IRelationsHelper RelationsHelper { get; }
    IUsedItemUriChecker UsedItemUriChecker { get; }
}
