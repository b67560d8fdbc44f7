/*
 * Pairs an object with the path segment relative to it.
 */
namespace cyroRel.DORMELIA.CMIS.Common
{
    public class CmisObjectParentResultItem
    {
        public CmisObject? Object { get; set; }

        public string? RelativePathSegment { get; set; }
    }
}
