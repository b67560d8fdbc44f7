/*
 * Three-state data contract setting; No is 0, so it is the default.
 */
using System.Runtime.Serialization;

namespace cyroRel.Common
{
    [DataContract]
    public enum FtIndexWCF
    {
        [EnumMember]
        No = 0,
        [EnumMember]
        Yes = 1,
        [EnumMember]
        Prohibited = 2,
    }
}
