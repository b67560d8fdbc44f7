/*
 * Two icon sizes with implicit values: Large is 0 and the default, Small is 1.
 */
using ProtoBuf;

namespace cyroRel.Common.IconCreator
{
    public enum IconSize
    {
        Large,
        Small,
    }
}
