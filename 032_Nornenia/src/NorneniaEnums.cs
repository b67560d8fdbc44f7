/*
 * Status and API enumerations; the two in Nornenia.API carry DataContract and EnumMember so they
 * serialize by member name.
 */
using System.Runtime.Serialization;

namespace Nornenia
{
    /// <summary>
    /// Active and Online have the same value as Enabled, which is 1.
    /// </summary>
    public enum ComponentStatus
    {
        Pending,
        Enabled,
        Disabled,
        // other names of Enabled that 062 (Nornenia.Archive) uses
        Active = Enabled,
        Online = Enabled
    }
}
namespace Nornenia.API
{
    /// <summary>
    /// NOTSET is 0, the default value of a FieldOperator field.
    /// </summary>
    [DataContract]
    public enum FieldOperator
    {
        [EnumMember]
        NOTSET,
        [EnumMember]
        BITOR,
        [EnumMember]
        BITAND,
        [EnumMember]
        APPEND
    }

    /// <summary>
    /// NoError is 0, so a default RecycleBinDeleteError reads as NoError.
    /// </summary>
    [DataContract]
    public enum RecycleBinDeleteError
    {
        [EnumMember]
        NoError,
        [EnumMember]
        Unknown,
        [EnumMember]
        RetentionProtection,
        [EnumMember]
        RetentionProtectionOnChild
    }
}
