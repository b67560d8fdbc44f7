/*
 * Maps element types, item statuses and site types to icon or overlay paths; each result may be
 * null.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Common
{
    public interface IIconPathFetcher
    {
        string? IconPathFromElementType(ElementType elementType);
        string? IconOverlayPathFromStatus(ItemStatuses itemStatus);
        string? IconPathFromHierarchySiteType(HierarchySiteType siteType);
    }
}
