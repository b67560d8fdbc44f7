/*
 * Picks the DefaultsDTO entry for an item URI from the general configuration's Defaults list. It
 * prefers an exact URI match, then the first prefix or format match in list order, and finally the
 * last entry that has neither ItemUri nor FormatIds.
 */
using System;
using System.Linq;

using cyroRel.Web.Common.Config;

namespace cyroRel.Web.Domain.ConfigDTO
{
  public static class GeneralConfigDefaults
  {
    // some defaults that apply to all modules
    public static string HubBaseUrl => "/notifications";

    public static DefaultsDTO GetDefaultForItemUri(this GeneralConfigWithExtras generalConfig, string itemUri, int formatId = -1)
    {
      // A null or empty itemUri, or a missing or empty Defaults list, yields null.
      if (string.IsNullOrEmpty(itemUri) || !(generalConfig?.Defaults?.Any()).GetValueOrDefault())
      {
        return null;
      }

      DefaultsDTO fallback = null;

      // The exact, case-insensitive match runs before the loop, so it wins even over earlier
      // prefix entries.
      var exact = generalConfig.Defaults.FirstOrDefault(a => a.ExactItemUri && (a.ItemUri?.Equals(itemUri, StringComparison.OrdinalIgnoreCase) ?? false));
      if (exact != null)
      {
        return exact;
      }

      foreach (var d in generalConfig.Defaults)
      {
        // a filterless config is the default fallback
        if (d.ItemUri == null && d.FormatIds == null)
        {
          fallback = d;
          continue;
        }

        if (!d.ExactItemUri)
        {
          // A null ItemUri is compared as a fixed placeholder string instead of null. For example,
          // an entry with ItemUri "docs/" and ExactItemUri false matches "DOCS/42".
          if (itemUri.StartsWith(d.ItemUri ?? "NO_MATCH", StringComparison.OrdinalIgnoreCase))
          {
            return d;
          }
        }

        // With the default formatId of -1, format matching is skipped.
        if (formatId != -1)
        {
          if (d.FormatIds?.Contains(formatId) == true)
          {
            return d;
          }
        }
      }

      return fallback;
    }
  }
}
