/*
 * Holds one object, with optional path segment, for a paged result.
 */
namespace cyroRel.DORMELIA.CMIS.Common
{
    public class CmisObjectPageResultItem
    {
        public CmisObjectWithPath? Object { get; set; }
    }
}
