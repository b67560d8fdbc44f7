/*
 * Represents method implementation attributes as one of fourteen JSON strings. The names follow
 * System.Reflection.MethodImplAttributes, where several names share a value or act as masks. Here
 * each member has its own number from 1 to 14, and no two members can be combined.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for MethodImplAttributes.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MethodImplAttributes
    {
        [EnumMember(Value = "Managed")]
        Managed = 1,
        [EnumMember(Value = "Native")]
        Native = 2,
        [EnumMember(Value = "OPTIL")]
        OPTIL = 3,
        [EnumMember(Value = "Runtime")]
        Runtime = 4,
        [EnumMember(Value = "ManagedMask")]
        ManagedMask = 5,
        [EnumMember(Value = "NoInlining")]
        NoInlining = 6,
        [EnumMember(Value = "ForwardRef")]
        ForwardRef = 7,
        [EnumMember(Value = "Synchronized")]
        Synchronized = 8,
        [EnumMember(Value = "NoOptimization")]
        NoOptimization = 9,
        [EnumMember(Value = "PreserveSig")]
        PreserveSig = 10,
        [EnumMember(Value = "AggressiveInlining")]
        AggressiveInlining = 11,
        [EnumMember(Value = "AggressiveOptimization")]
        AggressiveOptimization = 12,
        [EnumMember(Value = "InternalCall")]
        InternalCall = 13,
        /// <summary>
        /// MaxMethodImplVal is just the last member, 14. It is not a bound computed from the other
        /// members.
        /// </summary>
        [EnumMember(Value = "MaxMethodImplVal")]
        MaxMethodImplVal = 14
    }
}
