/*
 * Defines a serializable setting record whose scope is set by its Level, and a static check that
 * the setting's scope fields fit that level. VerifySetting switches on Level and calls small
 * helpers that throw ArgumentOutOfRangeException when a field that must be absent is nonzero or
 * non-empty, or a required one is zero or empty; the first failing check ends the call.
 * CascadingSetting groups a name, a read-only flag and a list of Setting, and SettingInfoAttribute
 * attaches a description, level and full-text flag to fields. Separately, an extension method on
 * ServerSettings replaces null with a new instance and fills undefined properties before returning
 * it.
 */
using Serilog;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Nornenia.Unify.Common
{
    public static class ServerSettingsExtensions
    {
        /// <summary>
        /// The logger's context is ServerSettings, not this extension class, so its entries are
        /// tagged with the settings type.
        /// </summary>
        internal static readonly ILogger _log = Log.ForContext<ServerSettings>();

        /// <summary>
        /// A null argument cannot be replaced in the caller's variable, so callers must use the
        /// returned reference, which is a new instance when the input was null.
        /// </summary>
        public static ServerSettings InitAndFixServerSettings(this ServerSettings serverSettings)
        {
            if (serverSettings == null)
            {
                _log.Debug("ServerSettings are null => initialize it with default values");
                serverSettings = new ServerSettings();
            }
            // Runs for both a freshly constructed instance and one passed in, so every returned
            // object has been through the same defaulting step.
            serverSettings.SetUndefinedPropertiesToDefaults();
            return serverSettings;
        }
    }

    /// <summary>
    /// The class carries both DataContract and XML attributes; DataMember includes every property
    /// below, while XmlIgnore drops Id, ModifiedBy, UserId and ItemUri from XML output.
    /// </summary>
    [Serializable, DataContract]
    public class Setting
    {
        internal static readonly ILogger log = Log.ForContext<Setting>();

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances.
        /// </summary>
        public Setting()
        {
        }

        public Setting(int incId)
        {
            Id = incId;
        }

        /// <summary>
        /// The setter is private, so in code Id is set only by the int constructor; since it is
        /// also XmlIgnore, an XML round trip leaves it at 0.
        /// </summary>
        [XmlIgnore, DataMember]
        public int Id { get; private set; }

        [DataMember]
        public string Reason { get; set; }

        /// <summary>
        /// Properties marked XmlAttribute are written as attributes of the element, the rest as
        /// child elements.
        /// </summary>
        [DataMember, XmlAttribute]
        public DateTime Modified { get; set; }

        [DataMember, XmlIgnore]
        public int ModifiedBy { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Level decides which of the scope fields below VerifySetting requires and which it
        /// forbids.
        /// </summary>
        [DataMember, XmlAttribute]
        public SettingsLevel Level { get; set; }

        [DataMember, XmlAttribute]
        public int OverrideGroup { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember, XmlIgnore]
        public int UserId { get; set; }

        [DataMember, XmlAttribute]
        public int TenantId { get; set; }

        [DataMember, XmlAttribute]
        public int SiteId { get; set; }

        [DataMember, XmlAttribute]
        public int HierarchyId { get; set; }

        [DataMember, XmlAttribute]
        public int FormatId { get; set; }

        [DataMember, XmlIgnore]
        public string ItemUri { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        public override string ToString()
        {
            // String fields go through ToStringEx, while numbers, dates, enums and bools are
            // interpolated directly.
            return $"{nameof(Setting)}: {nameof(Id)}='{Id}', {nameof(Reason)}='{Reason.ToStringEx()}', {nameof(Modified)}='{Modified}', {nameof(ModifiedBy)}='{ModifiedBy}', {nameof(Name)}='{Name.ToStringEx()}', {nameof(Level)}='{Level}', {nameof(OverrideGroup)}='{OverrideGroup}', {nameof(Value)}='{Value.ToStringEx()}', {nameof(UserId)}='{UserId}', {nameof(TenantId)}='{TenantId}', {nameof(SiteId)}='{SiteId}', {nameof(HierarchyId)}='{HierarchyId}', {nameof(FormatId)}='{FormatId}', {nameof(ItemUri)}='{ItemUri.ToStringEx()}', {nameof(Enabled)}='{Enabled}'";
        }

        /// <summary>
        /// Zero means unset for the int scope fields; for example TenantId 5 on an Admin setting
        /// throws with "(found: 5)" and the given name as ParamName.
        /// </summary>
        private static void ErrorIfSet(int value, string name, SettingsLevel level)
        {
            if (value != 0)
                throw new ArgumentOutOfRangeException(name, $"A setting for a level '{level}' must not have a value for '{name}' (found: {value})");
        }

        private static void ErrorIfZero(int value, string name, SettingsLevel level)
        {
            if (value == 0)
                throw new ArgumentOutOfRangeException(name, $"A setting for a level '{level}' must have a value for '{name}'");
        }

        /// <summary>
        /// Null and "" both count as unset, so an empty ItemUri passes where a value is forbidden.
        /// </summary>
        private static void ErrorIfSet(string value, string name, SettingsLevel level)
        {
            if (!string.IsNullOrEmpty(value))
                throw new ArgumentOutOfRangeException(name, $"A setting for a level '{level}' must not have a value for '{name}' (found: {value})");
        }

        /// <summary>
        /// Here null and "" both fail, so a required ItemUri must have at least one character.
        /// </summary>
        private static void ErrorIfEmpty(string value, string name, SettingsLevel level)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentOutOfRangeException(name, $"A setting for a level '{level}' must have a value for '{name}'");
        }

        /// <summary>
        /// Verifies a setting for its correct setup and throws an exception (ArgumentOutOfRangeException), if the setting is invalid
        /// </summary>
        public static void VerifySetting(Setting set)
        {
            // A null argument throws NullReferenceException here, and a Level that matches no case
            // passes with no checks at all. Within each case tenant is checked first, so the
            // exception names the first bad field in that order.
            switch (set.Level)
            {
                // Default and Admin are global: every scope field must be zero or empty.
                case SettingsLevel.Default:
                case SettingsLevel.Admin:
                    ErrorIfSet(set.TenantId, "tenant id", set.Level);
                    ErrorIfSet(set.HierarchyId, "hierarchyId id", set.Level);
                    ErrorIfSet(set.SiteId, "site id", set.Level);
                    ErrorIfSet(set.FormatId, "format id", set.Level);
                    ErrorIfSet(set.ItemUri, "itemUri", set.Level);
                    ErrorIfSet(set.UserId, "user id", set.Level);
                    break;

                // Only TenantId is required; all narrower scope fields must stay unset.
                case SettingsLevel.Tenant:
                    ErrorIfZero(set.TenantId, "tenant id", set.Level);
                    ErrorIfSet(set.HierarchyId, "hierarchyId id", set.Level);
                    ErrorIfSet(set.SiteId, "site id", set.Level);
                    ErrorIfSet(set.FormatId, "format id", set.Level);
                    ErrorIfSet(set.ItemUri, "itemUri", set.Level);
                    ErrorIfSet(set.UserId, "user id", set.Level);
                    break;

                // Site requires the full tenant, hierarchy and site chain, not just SiteId.
                case SettingsLevel.Site:
                    ErrorIfZero(set.TenantId, "tenant id", set.Level);
                    ErrorIfZero(set.HierarchyId, "hierarchyId id", set.Level);
                    ErrorIfZero(set.SiteId, "site id", set.Level);
                    ErrorIfSet(set.FormatId, "format id", set.Level);
                    ErrorIfSet(set.ItemUri, "itemUri", set.Level);
                    ErrorIfSet(set.UserId, "user id", set.Level);
                    break;

                // Format adds FormatId on top of the Site chain.
                case SettingsLevel.Format:
                    ErrorIfZero(set.TenantId, "tenant id", set.Level);
                    ErrorIfZero(set.HierarchyId, "hierarchyId id", set.Level);
                    ErrorIfZero(set.SiteId, "site id", set.Level);
                    ErrorIfZero(set.FormatId, "format id", set.Level);
                    ErrorIfSet(set.ItemUri, "itemUri", set.Level);
                    ErrorIfSet(set.UserId, "user id", set.Level);
                    break;

                // Folder uses ItemUri instead of FormatId, so a folder setting never carries a
                // format id.
                case SettingsLevel.Folder:
                    ErrorIfZero(set.TenantId, "tenant id", set.Level);
                    ErrorIfZero(set.HierarchyId, "hierarchyId id", set.Level);
                    ErrorIfZero(set.SiteId, "site id", set.Level);
                    ErrorIfSet(set.FormatId, "format id", set.Level);
                    ErrorIfEmpty(set.ItemUri, "itemUri", set.Level);
                    ErrorIfSet(set.UserId, "user id", set.Level);
                    break;

                // User requires only TenantId and UserId; hierarchy and site must be unset, unlike
                // the other user levels.
                case SettingsLevel.User:
                    ErrorIfZero(set.TenantId, "tenant id", set.Level);
                    ErrorIfSet(set.HierarchyId, "hierarchyId id", set.Level);
                    ErrorIfSet(set.SiteId, "site id", set.Level);
                    ErrorIfSet(set.FormatId, "format id", set.Level);
                    ErrorIfSet(set.ItemUri, "itemUri", set.Level);
                    ErrorIfZero(set.UserId, "user id", set.Level);
                    break;

                // UserSite, UserFormat and UserFolder mirror Site, Format and Folder and also
                // require UserId.
                case SettingsLevel.UserSite:
                    ErrorIfZero(set.TenantId, "tenant id", set.Level);
                    ErrorIfZero(set.HierarchyId, "hierarchyId id", set.Level);
                    ErrorIfZero(set.SiteId, "site id", set.Level);
                    ErrorIfSet(set.FormatId, "format id", set.Level);
                    ErrorIfSet(set.ItemUri, "itemUri", set.Level);
                    ErrorIfZero(set.UserId, "user id", set.Level);
                    break;

                case SettingsLevel.UserFormat:
                    ErrorIfZero(set.TenantId, "tenant id", set.Level);
                    ErrorIfZero(set.HierarchyId, "hierarchyId id", set.Level);
                    ErrorIfZero(set.SiteId, "site id", set.Level);
                    ErrorIfZero(set.FormatId, "format id", set.Level);
                    ErrorIfSet(set.ItemUri, "itemUri", set.Level);
                    ErrorIfZero(set.UserId, "user id", set.Level);
                    break;

                // For example TenantId 1, HierarchyId 2, SiteId 3, FormatId 0, ItemUri "x" and
                // UserId 0 passes the first five checks and throws at the user id check.
                case SettingsLevel.UserFolder:
                    ErrorIfZero(set.TenantId, "tenant id", set.Level);
                    ErrorIfZero(set.HierarchyId, "hierarchyId id", set.Level);
                    ErrorIfZero(set.SiteId, "site id", set.Level);
                    ErrorIfSet(set.FormatId, "format id", set.Level);
                    ErrorIfEmpty(set.ItemUri, "itemUri", set.Level);
                    ErrorIfZero(set.UserId, "user id", set.Level);
                    break;
            }
        }
    }

    [DataContract]
    public class CascadingSetting
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// The list is not checked here, and its settings are not run through VerifySetting by this
        /// class.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.List<Setting> Settings { get; set; }

        public override string ToString()
        {
            return $"{nameof(CascadingSetting)}: {nameof(Name)}='{Name}', {nameof(ReadOnly)}='{ReadOnly}', {nameof(Settings)}='{Settings.ToStringEx()}'";
        }
    }

    /// <summary>
    /// AttributeUsage limits this attribute to fields, such as enum members, and not types or
    /// properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SettingInfoAttribute : Attribute
    {
        /// <summary>
        /// Unless given, a field is described as Default level with full-text triggering off.
        /// </summary>
        public SettingInfoAttribute(string description, SettingsLevel settingsLevels = SettingsLevel.Default, bool triggerFulltext = false)
        {
            Description = description;
            SettingsLevels = settingsLevels;
            TriggerFulltext = triggerFulltext;
        }

        public string Description { get; private set; }

        public SettingsLevel SettingsLevels { get; private set; }

        public bool TriggerFulltext { get; private set; }
    }
}
