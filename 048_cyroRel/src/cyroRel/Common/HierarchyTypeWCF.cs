/*
 * Hierarchy kinds as data contract values with explicit numbers 0 to 5; NotSet is the default.
 */
using System.Runtime.Serialization;

namespace cyroRel.Common
{
    [DataContract]
    public enum HierarchyTypeWCF
    {
        [EnumMember]
        NotSet = 0,
        [EnumMember]
        Standard = 1,
        [EnumMember]
        Classification = 2,
        [EnumMember]
        XML = 3,
        [EnumMember]
        AUView = 4,
        [EnumMember]
        Share = 5,
    }
}
