/*
 * Carries method attribute values as JSON strings through StringEnumConverter. Each member except
 * PrivateScope pairs ReuseSlot with one other attribute. Its wire string keeps the comma and
 * space, as in "ReuseSlot, Public", while the C# name drops them, as in ReuseSlotPublic. The enum
 * has no Flags attribute and numbers its 22 members from 1 to 22 in order. Each value is therefore
 * a single choice, not a combination, and the numbers differ from
 * System.Reflection.MethodAttributes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for MethodAttributes.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MethodAttributes
    {
        [EnumMember(Value = "PrivateScope")]
        PrivateScope = 1,
        /// <summary>
        /// This member is serialized as "ReuseSlot, Private", so code that compares JSON text must
        /// use that string, not the member name.
        /// </summary>
        [EnumMember(Value = "ReuseSlot, Private")]
        ReuseSlotPrivate = 2,
        [EnumMember(Value = "ReuseSlot, FamANDAssem")]
        ReuseSlotFamANDAssem = 3,
        [EnumMember(Value = "ReuseSlot, Assembly")]
        ReuseSlotAssembly = 4,
        [EnumMember(Value = "ReuseSlot, Family")]
        ReuseSlotFamily = 5,
        [EnumMember(Value = "ReuseSlot, FamORAssem")]
        ReuseSlotFamORAssem = 6,
        [EnumMember(Value = "ReuseSlot, Public")]
        ReuseSlotPublic = 7,
        [EnumMember(Value = "ReuseSlot, MemberAccessMask")]
        ReuseSlotMemberAccessMask = 8,
        [EnumMember(Value = "ReuseSlot, UnmanagedExport")]
        ReuseSlotUnmanagedExport = 9,
        [EnumMember(Value = "ReuseSlot, Static")]
        ReuseSlotStatic = 10,
        [EnumMember(Value = "ReuseSlot, Final")]
        ReuseSlotFinal = 11,
        [EnumMember(Value = "ReuseSlot, Virtual")]
        ReuseSlotVirtual = 12,
        [EnumMember(Value = "ReuseSlot, HideBySig")]
        ReuseSlotHideBySig = 13,
        [EnumMember(Value = "ReuseSlot, VtableLayoutMask")]
        ReuseSlotVtableLayoutMask = 14,
        [EnumMember(Value = "ReuseSlot, CheckAccessOnOverride")]
        ReuseSlotCheckAccessOnOverride = 15,
        [EnumMember(Value = "ReuseSlot, Abstract")]
        ReuseSlotAbstract = 16,
        [EnumMember(Value = "ReuseSlot, SpecialName")]
        ReuseSlotSpecialName = 17,
        [EnumMember(Value = "ReuseSlot, RTSpecialName")]
        ReuseSlotRTSpecialName = 18,
        [EnumMember(Value = "ReuseSlot, PinvokeImpl")]
        ReuseSlotPinvokeImpl = 19,
        [EnumMember(Value = "ReuseSlot, HasSecurity")]
        ReuseSlotHasSecurity = 20,
        [EnumMember(Value = "ReuseSlot, RequireSecObject")]
        ReuseSlotRequireSecObject = 21,
        /// <summary>
        /// ReservedMask is 22, the highest value. No member stands for a combination such as a
        /// public static method.
        /// </summary>
        [EnumMember(Value = "ReuseSlot, ReservedMask")]
        ReuseSlotReservedMask = 22
    }
}
