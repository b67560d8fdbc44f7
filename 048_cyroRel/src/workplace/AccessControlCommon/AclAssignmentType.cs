/*
 * Four ACL assignment kinds, numbered 0 to 3, exposed as a WCF data contract under a fixed
 * namespace. Every member carries EnumMember, so every value can be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace workplace.AccessControlCommon
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/workplace.AccessControlCommon")]
    public enum AclAssignmentType
    {
        [EnumMember]
        Standard = 0,
        [EnumMember]
        ItemRule = 1,
        [EnumMember]
        FormatRule = 2,
        [EnumMember]
        Explicit = 3
    }
}
