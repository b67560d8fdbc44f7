/*
 * Looks up localized enum names in the resource manager under keys built from the enum type and
 * value name, falls back to the value's own name, and caches each result per value.
 */
using cyroRel.Common.WPF;
using cyroRel.Utils.WPF;
using Serilog;
using System;
using System.Collections.Generic;

namespace cyroRel.Forms.Resources
{
    /// <summary>
    /// Provides localized names of enum values, cached per value.
    /// </summary>
    public class EnumLocalizer : IEnumLocalizer
    {
        private static readonly ILogger _log = Serilog.Log.ForContext<EnumLocalizer>();
        /// <summary>
        /// Static, so the cache is shared by every instance.
        /// </summary>
        private static readonly Dictionary<Enum, string> _map = new Dictionary<Enum, string>();

        public EnumLocalizer() { }

        public string GetLocalizedName(Enum value)
        {
            if (_map.TryGetValue(value, out var name))
            {
                return name;
            }
            // The fallback name is cached as well, so a missing resource is logged only once per
            // value.
            return _map[value] = getLocalizedName(value);
        }

        public string getLocalizedName(Enum value)
        {
            // For a value Red of an enum type Color, the key is "Enum_Color_Red".
            var resourceName = string.Format("Enum_{0}_{1}", value.GetType().Name, value);
            var localized = cyroRel.Resources.Localization.ResourceManager.GetString(resourceName);
            if (localized != null)
            {
                return localized;
            }
            _log.Information("Missing localisation for enum {EnumType}: Resource {ResourceName} not found.", value.GetType(), resourceName);
            return value.ToString();
        }
    }
}
