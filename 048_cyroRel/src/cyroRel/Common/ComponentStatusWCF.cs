/*
 * Data contract status of a component; Pending is 0, so it is the value of an unset field.
 */
using System.Runtime.Serialization;

namespace cyroRel.Common
{
    [DataContract]
    public enum ComponentStatusWCF
    {
        [EnumMember]
        Pending = 0,
        [EnumMember]
        Enabled = 1,
        [EnumMember]
        Disabled = 2,
    }
}
