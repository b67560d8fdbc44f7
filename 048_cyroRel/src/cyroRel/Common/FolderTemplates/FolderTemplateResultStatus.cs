/*
 * Outcome of a folder template operation, serialized by data contract. NotFound is the first
 * member, so it is 0 and the default.
 */
using System.Runtime.Serialization;

namespace cyroRel.Common.FolderTemplates
{
    [DataContract]
    public enum FolderTemplateResultStatus
    {
        [EnumMember]
        NotFound,

        [EnumMember]
        Read,

        [EnumMember]
        Created,

        [EnumMember]
        Exists,

        [EnumMember]
        Updated,

        [EnumMember]
        Deleted
    }
}
