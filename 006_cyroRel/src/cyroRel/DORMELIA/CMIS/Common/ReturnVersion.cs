/*
 * Which version to return; @this is 0 and escapes a keyword.
 */
namespace cyroRel.DORMELIA.CMIS.Common;

public enum ReturnVersion
{
    @this,

    latest,

    latestmajor
}
