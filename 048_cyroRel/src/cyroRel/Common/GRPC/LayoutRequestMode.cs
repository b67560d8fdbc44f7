/*
 * Numbers three layout request modes 1 to 3; zero, the default value, has no name.
 */
using ProtoBuf;

namespace cyroRel.Common.GRPC
{
    public enum LayoutRequestMode
    {
        SaveAsDefault = 1,
        SaveAsDefaultUser = 2,
        CreateOrUpdateUser = 3,
    }
}
