/*
 * Names the kinds of service job class and sends them in JSON as the EnumMember strings through
 * StringEnumConverter. The values run without gaps from GenericBinary (1) to Generic64 (15). The
 * generic variants are split: GenericBinary and GenericString come first, and Generic32 and
 * Generic64 come last.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for ServiceJobClassType.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceJobClassType
    {
        /// <summary>
        /// GenericBinary is 1, so a field left at 0 holds no class type.
        /// </summary>
        [EnumMember(Value = "GenericBinary")]
        GenericBinary = 1,
        [EnumMember(Value = "GenericString")]
        GenericString = 2,
        [EnumMember(Value = "AdSync")]
        AdSync = 3,
        [EnumMember(Value = "AutoUnlock")]
        AutoUnlock = 4,
        [EnumMember(Value = "CleanUp")]
        CleanUp = 5,
        [EnumMember(Value = "Delete")]
        Delete = 6,
        [EnumMember(Value = "JobsQueueHandler")]
        JobsQueueHandler = 7,
        [EnumMember(Value = "Notification")]
        Notification = 8,
        [EnumMember(Value = "Purge")]
        Purge = 9,
        [EnumMember(Value = "Relocation")]
        Relocation = 10,
        [EnumMember(Value = "ReminderCustomAction")]
        ReminderCustomAction = 11,
        [EnumMember(Value = "VersionCleanUp")]
        VersionCleanUp = 12,
        [EnumMember(Value = "AdminLoader")]
        AdminLoader = 13,
        // Names the Admin API extensions (038) use.
        [EnumMember(Value = "Generic32")]
        Generic32 = 14,
        [EnumMember(Value = "Generic64")]
        Generic64 = 15
    }
}
