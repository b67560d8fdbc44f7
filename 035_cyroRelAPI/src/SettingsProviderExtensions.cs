using System;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
  /// <summary>The string, nullable and short-form settings helpers SettingsProvider.cs and the settings callers use.</summary>
  public static class SettingsProviderExtensions
  {
    /// <summary>True when both are null or both hold the same text (ordinal); the save check of SettingsProvider.</summary>
    public static bool EqualIfBothNullOrSameValue(this string first, string second)
      => first == null ? second == null : string.Equals(first, second, StringComparison.Ordinal);

    /// <summary>The value, or - only when there is none - the value of the function.</summary>
    public static T GetValueOrDefaultFunc<T>(this T? value, Func<T> defaultValue) where T : struct
      => value ?? defaultValue();

    /// <summary>The setting as it applies without hierarchy, site, format and item (the callers' short form).</summary>
    public static Task<HierarchyProviderResult<Setting>> Setting_GetAsync(this ISettingProvider provider, SettingsName name)
      => provider.Setting_GetAsync(name, 0, 0, 0, null);

    public static Task<HierarchyProviderResult<string>> Setting_GetValueAsync(this ISettingProvider provider, SettingsName name)
      => provider.Setting_GetValueAsync(name, 0, 0, 0, null);
  }
}
