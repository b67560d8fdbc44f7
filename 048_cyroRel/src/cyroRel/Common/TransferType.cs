/*
 * Transfer operations as data contract values: folders can be moved or linked, and documents
 * moved, copied or linked.
 */
using System.Runtime.Serialization;

namespace cyroRel.Common
{
    [DataContract]
    //dto
    public enum TransferType
    {
        [EnumMember]
        MoveFolder = 0,
        [EnumMember]
        MoveDocument = 1,
        [EnumMember]
        CopyDocument = 2,
        [EnumMember]
        LinkFolder = 3,
        [EnumMember]
        LinkDocument = 4
    };
}
