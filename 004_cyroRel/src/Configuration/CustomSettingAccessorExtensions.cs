/*
 * Turns setting values into strings and back in two forms: semicolon-separated key=value pairs,
 * and JSON from DataContractJsonSerializer. PackCustomSetting and ExtractCustomSetting round-trip
 * entries whose keys and values contain neither '=' nor ';'; packing drops other entries. The JSON
 * pair uses UTF-8 and returns an empty string or default(T) for null input. Every logger parameter
 * is optional, and problems are reported only when one is passed.
 */
namespace cyroRel.Configuration
{
    using Serilog;
    using System.Linq;
    using System.IO;
    using System.Runtime.Serialization.Json;
    using System;
    using System.Text;

    public static class CustomSettingAccessorExtensions
    {
        /// <summary>
        /// Entries with '=' or ';' in the key or value are left out, so {a:1, "b=":2} packs to
        /// "a=1". A null value packs as "key=", and a null dictionary packs as an empty string.
        /// </summary>
        public static string PackCustomSetting(this System.Collections.Generic.Dictionary<string, string?> values, ILogger log = null)
        {
            if (values == null)
            {
                return "";
            }
            else
            {
                var invalidKeys = values.Where(a => a.Key.Contains("=") || a.Key.Contains(";")).ToArray();
                if (invalidKeys.Any() && log != null)
                {
                    log.Error("The following settings have invalid keys: {Invalid}", string.Join(", ", invalidKeys.Select(a => "'" + a.Key + "'='" + a.Value + "'")));
                }

                var invalidValues = values.Where(a => (a.Value?.Contains("=") ?? false) || (a.Value?.Contains(";") ?? false)).ToArray();
                if (invalidValues.Any() && log != null)
                {
                    log.Error("The following settings have invalid values: {Invalid}", string.Join(", ", invalidValues.Select(a => "'" + a.Key + "'='" + a.Value + "'")));
                }

                var stripped = values.Where(p => !invalidKeys.Select(i => i.Key).Contains(p.Key)).Where(p => !invalidValues.Select(i => i.Key).Contains(p.Key));
                return string.Join(";", stripped.Select(a => a.Key + "=" + a.Value));
            }
        }

        public static System.Collections.Generic.Dictionary<string, string> ExtractCustomSetting(this string? customSetting, ILogger log = null)
        {
            var customSettings = new System.Collections.Generic.Dictionary<string, string>();
            // Segments that do not split into exactly two parts are skipped, so "a=1;;b" yields
            // only a=1. An empty input string yields an empty dictionary, with one warning if a
            // logger is given.
            foreach (var s in customSetting?.Split(';') ?? Array.Empty<string>())
            {
                var kvp = s.Split('=');
                if (kvp?.Length != 2)
                {
                    if (log != null)
                    {
                        log.Warning("Ignoring unknown setting: {CustomSetting}", s);
                    }
                    continue;
                }
                var (name, value) = (kvp[0], kvp[1]);
                // For a repeated name, the later value wins: "a=1;a=2" gives a=2.
                if (customSettings.ContainsKey(name))
                {
                    if (log != null)
                    {
                        log.Warning("Read duplicate setting {Name}: Ignoring previous value {OldValue}", name, customSettings[name]);
                    }
                }
                customSettings[name] = value;
            }
            return customSettings;
        }

        public static string PackCustomSettingJson<T>(this T values)
        {
            if (values == null)
            {
                return "";
            }

            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream())
            {
                serializer.WriteObject(ms, values);
                // The bytes are decoded as UTF-8, the encoding the serializer writes by default.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static T? ExtractCustomSettingJson<T>(this string customSetting, ILogger log = null)
        {
            if (customSetting == null)
            {
                return default(T);
            }

            var serializer = new DataContractJsonSerializer(typeof(T));
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(customSetting)))
            {
                // Any exception from ReadObject, such as malformed text, is logged when possible
                // and turned into default(T).
                try
                {
                    return (T?)serializer.ReadObject(stream);
                }
                catch (Exception e)
                {
                    log?.Error(e, "Unable to deserialize setting {CustomSetting} as {CustomSettingType}", customSetting, typeof(T));
                    return default(T);
                }
            }
        }


    }
}
