/*
 * Severity of a parser message, serialized by data contract with implicit values 0 to 2.
 */
using System.Runtime.Serialization;

namespace cyroRel.Common.DocTemplates
{
    [DataContract]
    public enum ParserMessageType
    {
        [EnumMember]
        Error,
        [EnumMember]
        Warning,
        [EnumMember]
        Info,
    }
}
