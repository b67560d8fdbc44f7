using System.Linq;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Deep copies of a cascading setting, every Setting copied. The settings provider clones the shared
    /// SettingsDefaults so later edits cannot alter the shared defaults.
    /// </summary>
    public static class CascadingSettingExtensions
    {
        public static CascadingSetting Clone(this CascadingSetting source)
            => source == null ? null : new CascadingSetting
            {
                Name = source.Name,
                ReadOnly = source.ReadOnly,
                Settings = source.Settings?.Select(Clone).ToList(),
            };

        public static Setting Clone(this Setting s)
            => s == null ? null : new Setting(s.Id)
            {
                Reason = s.Reason,
                Modified = s.Modified,
                ModifiedBy = s.ModifiedBy,
                Name = s.Name,
                Level = s.Level,
                OverrideGroup = s.OverrideGroup,
                Value = s.Value,
                UserId = s.UserId,
                TenantId = s.TenantId,
                SiteId = s.SiteId,
                HierarchyId = s.HierarchyId,
                FormatId = s.FormatId,
                ItemUri = s.ItemUri,
                Enabled = s.Enabled,
            };
    }
}
