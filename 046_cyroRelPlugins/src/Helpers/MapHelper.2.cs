/*
 * Extension lookups on string dictionaries that convert the stored value, or return the given
 * default when the map is null or the key is missing.
 */
namespace cyroRel.Plugins.Helpers
{
    public static class MapHelper
    {
        public static T GetValue<T>(this Dictionary<string, string> map,
                                string key, T defaultValue,
                                Func<string, T> converter)
        {
            // The converter is checked first, so a null converter throws even when the map is
            // null.
            if (converter == null)
                throw new ArgumentNullException("converter");
            if (map?.TryGetValue(key, out var ret) ?? false)
            {
                return converter(ret);
            }
            return defaultValue;
        }

        public static string GetValue(this Dictionary<string, string> map,
                                      string key, string defaultValue)
        {
            return map.GetValue(key, defaultValue, a => a);
        }
        public static int GetValue(this Dictionary<string, string> map,
                                   string key, int defaultValue)
        {
            // A present but non-numeric value such as "abc" makes Convert.ToInt32 throw instead of
            // falling back to the default, while "12" gives 12.
            return map.GetValue(key, defaultValue, Convert.ToInt32);
        }
        public static bool GetValue(this Dictionary<string, string> map,
                                    string key, bool defaultValue)
        {
            // Only "true" or "false" (case-insensitive) convert; "yes" throws FormatException.
            return map.GetValue(key, defaultValue, Convert.ToBoolean);
        }
    }
}
