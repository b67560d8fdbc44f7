/*
 * Security rule kinds, numbered 0 to 3, serialized as a data contract named SecurityRuleType.
 * Every member carries EnumMember, so NotSet serializes too.
 */
using System;
using System.Runtime.Serialization;

namespace workplace.AccessControlCommon
{
    [Serializable]
    [DataContract(Name = "SecurityRuleType", Namespace = "http://schemas.datacontract.org/2004/07/workplace.AccessControlCommon")]
    public enum SecurityRuleType
    {
        [EnumMember]
        NotSet = 0,
        [EnumMember]
        Folder = 1,
        [EnumMember]
        Document = 2,
        [EnumMember]
        Fallback = 3,
    }
}
