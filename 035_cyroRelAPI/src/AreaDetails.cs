/*
 * Pairs the item an area was opened from with the root item and site type actually shown for it.
 */
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public class AreaDetails
    {
        /// <summary>
        /// Single-location form: the visible root equals the original, so HasSameVisual is true.
        /// </summary>
        public AreaDetails(string originalItemUri, HierarchySiteType originalSiteType) : this(originalItemUri, originalSiteType, originalItemUri, originalSiteType)
        { }

        public AreaDetails(string originalItemUri, HierarchySiteType originalSiteType, string visibleRootItemUri, HierarchySiteType visibleSiteType)
        {
            OriginalItemUri = originalItemUri;
            OriginalSiteType = originalSiteType;
            VisibleRootItemUri = visibleRootItemUri;
            VisibleSiteType = visibleSiteType;
        }

        /// <summary>
        /// True only when both the URI (ordinal string equality) and the site type match.
        /// </summary>
        public bool HasSameVisual => OriginalItemUri == VisibleRootItemUri && OriginalSiteType == VisibleSiteType;
        public string OriginalItemUri { get; }
        public HierarchySiteType OriginalSiteType { get; }
        public HierarchySiteType VisibleSiteType { get; }
        public string VisibleRootItemUri { get; }
    }
}
