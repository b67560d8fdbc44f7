using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Resources.Extensions;
using System.Threading;

namespace cyroRel.Utils {
    /// <summary>
    /// Maps enum values to localized text from string entries in embedded .resources files. Per
    /// culture it keeps two caches: resolved names in _nameMap and loaded resource tables in
    /// _typeMap. Both are keyed by culture name, with "en" used for the invariant culture.
    /// </summary>
    public class EnumToStringConverterUtil : IEnumToStringConverterUtil {
        //============================ Class ==============================//
        public delegate void LogAction(Func<string> message);
        public delegate void LogActionEx(Func<string> message, Exception ex);
        /// <summary>
        /// Returned by Convert when no resource entry matches, so callers can tell "not found"
        /// apart from a null input, which returns null.
        /// </summary>
        public static readonly object UnsetValue = new object();
        //============================ Member =============================//
        private readonly LogAction _logInfo;
        private readonly LogActionEx _logError;
        /// <summary>
        /// Culture name -&gt; ("Full.Enum.Type::Name" -&gt; localized text). Only successful
        /// lookups are stored, so a missing key is searched again on every call.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _nameMap = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Culture name -&gt; ("assembly full name, Resource=base name" -&gt; string entries of
        /// that resource). A null value marks a resource that failed to load.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, Dictionary<string, object>>> _typeMap = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
        //============================ Actor ==============================//
        public EnumToStringConverterUtil(LogAction logInfo, LogActionEx logError) {
            _logInfo = logInfo;
            _logError = logError;
        }
        //============================ Method =============================//
        public object Convert(object value) {
            if (value == null) {
                return null;
            }

            //
            // Step 1: convert the enum value to its enum name

            var valueType = value.GetType();
            string enumName;
            try {
                // Enum.GetName throws for non-enum types, which becomes the
                // InvalidOperationException below. For an undefined numeric value it returns null,
                // so the number itself is used, e.g. (Color)42 gives key "…Color::42".
                enumName = Enum.GetName(valueType, value);
                if (enumName == null) {
                    enumName = $"{value}";
                }
            } catch (Exception ex) {
                throw new InvalidOperationException($"{GetType().Name} got value {value.FormatValue()} of type {valueType.Name.FormatValue()} which is not a enum type.", ex);
            }

            //
            // Step 2: search the cached names of the current thread's UI culture

            var culture = Thread.CurrentThread.CurrentUICulture;
            var localizedNameMap = GetOrCreateNameMap(culture);
            // Resource entries must be named like "MyApp.Color::Red", the full type name, two
            // colons, then the member name.
            var resourceKey = value.GetType().FullName + "::" + enumName;

            string name;
            lock (localizedNameMap) {
                if (localizedNameMap.TryGetValue(resourceKey, out name)) {
                    return name;
                }
            }

            //
            // Step 3: look into the resources of the loaded assemblies matching the
            //         current thread's culture and its parent cultures.

            foreach (var localizedResourceTypeMap in EnumerateTypes(valueType, culture)) {
                // The inner recheck covers another thread adding the same key between the first
                // TryGetValue above and this lock.
                lock (localizedNameMap) {
                    if (!localizedNameMap.TryGetValue(resourceKey, out name)) {
                        name = GetResourceString(localizedResourceTypeMap, resourceKey);
                        if (name != null) {
                            localizedNameMap.Add(resourceKey, name);
                        }
                    }
                }

                // The first table holding the key wins. Assemblies for the exact culture come
                // first, then those for each parent culture, ending with the invariant ones.
                if (name != null) {
                    return name;
                }
            }

            //
            // Otherwise, fail gracefully, and log the error

            _logError?.Invoke(() => $"{GetType().Name} no resource named {resourceKey.FormatValue()} found in assembly {valueType.Assembly.FullName.FormatValue()} or any other currently loaded assembly.", null);

            return UnsetValue;
        }
        /// <summary>
        /// Reset the cache storing localized resources.
        /// </summary>
        public void ResetCache() {
            // Each cache is cleared under its own lock. Readers that already hold a per-culture
            // dictionary keep using it after the clear.
            lock (_nameMap) {
                _nameMap.Clear();
            }

            lock (_typeMap) {
                _typeMap.Clear();
            }
        }
        //------------------------------ Name Map -------------------------------//
        private Dictionary<string, string> GetOrCreateNameMap(CultureInfo culture) {
            // Use the current culture, with hardcoded default to "en" when the thread is setup in an invariant culture
            var cultureKey = string.IsNullOrEmpty(culture?.Name) ? "en" : (culture?.Name ?? string.Empty);
            lock (_nameMap) {
                if (!_nameMap.TryGetValue(cultureKey, out var localizedNameMap)) {
                    localizedNameMap = new Dictionary<string, string>();
                    _nameMap[cultureKey] = localizedNameMap;
                }
                return localizedNameMap;
            }
        }
        //------------------------------ Type Map -------------------------------//
        private IEnumerable<Dictionary<string, object>> EnumerateTypes(Type valueType, CultureInfo culture) {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            var allOrderedAssemblies = new List<Assembly>();
            var cultureJumper = culture;

            // Walks the culture chain, e.g. de-AT -> de -> invariant, collecting assemblies whose
            // own culture equals each step. Within a step they are sorted by simple name so the
            // order is fixed. The loop ends because every Parent chain ends at the invariant
            // culture.
            while (true) {
                allOrderedAssemblies.AddRange(
                    assemblies
                        .Where(a => cultureJumper.Equals(a.GetName().CultureInfo))
                        .OrderBy(a => a.GetName().Name));

                if (CultureInfo.InvariantCulture.Equals(cultureJumper)) {
                    break;
                }

                cultureJumper = cultureJumper.Parent;
            }

            //
            // Ordered search of the current thread's CurrentUICulture
            // and continue searching for dependent CultureInfo if available.

            foreach (var assembly in allOrderedAssemblies) {
                // All tables are cached under the thread's culture, not the assembly's culture, so
                // the same invariant assembly is loaded once per UI culture.
                foreach (var localizedResourceTypeMap in EnumerateTypesForAssembly(assembly, culture)) {
                    yield return localizedResourceTypeMap;
                }
            }
        }

        private Dictionary<string, Dictionary<string, object>> GetOrCreateTypeMap(CultureInfo culture) {
            //
            // Step 1: search the current thread's locale for already loaded resources

            // Use the current culture, with hardcoded default to "en" when the thread is setup in an invariant culture
            var cultureKey = string.IsNullOrEmpty(culture?.Name) ? "en" : (culture?.Name ?? "en");
            lock (_typeMap) {
                if (!_typeMap.TryGetValue(cultureKey, out var localizedResourceMap)) {
                    localizedResourceMap = new Dictionary<string, Dictionary<string, object>>();
                    _typeMap[cultureKey] = localizedResourceMap;
                }

                return localizedResourceMap;
            }
        }

        private IEnumerable<Dictionary<string, object>> EnumerateTypesForAssembly(Assembly assembly, CultureInfo culture) {
            string[] resourceNames;
            try {
                resourceNames = assembly.GetManifestResourceNames();
            } catch (NotSupportedException) {
                yield break;
            }

            foreach (var resourceName in resourceNames) {
                if (!resourceName.EndsWith(".resources", StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }
                // The assembly contains a compiled resource file. Look for the type name that we found in the FQN
                var realResourceName = resourceName.Substring(
                    0,
                    resourceName.Length - ".resources".Length);
                // The key includes the assembly full name so resources with the same name in
                // different assemblies stay separate.
                var resourceFileKey = string.Format(
                    "{0}, Resource={1}", assembly.FullName, realResourceName);
                var localizedTypeMap = GetOrCreateTypeMap(culture);

                Dictionary<string, object> localizedResourceMap;
                bool cached;
                // When the cache holds this table, it is yielded here and the code falls through
                // to the locked block, which yields it a second time. A cached null skips this
                // yield, and an empty map is yielded after the lock instead.
                lock (localizedTypeMap) {
                    cached = localizedTypeMap.TryGetValue(resourceFileKey, out localizedResourceMap) && localizedResourceMap != null;
                }
                if (cached) {
                    // Got it from the cache
                    yield return localizedResourceMap;
                }

                lock (localizedTypeMap) {
                    if (!localizedTypeMap.TryGetValue(resourceFileKey, out localizedResourceMap)) {
                        // Read the resource
                        try {
                            // ResourceReader is tried first. Only a NotSupportedException leads to
                            // the DeserializingResourceReader retry. Any other failure is logged,
                            // and no cache entry is added, so loading is retried on the next
                            // lookup.
                            localizedResourceMap = LoadResourceWithResouceReader(assembly, realResourceName, culture);
                            localizedTypeMap.Add(resourceFileKey, localizedResourceMap);
                            _logInfo?.Invoke(() => $"Loaded {resourceFileKey.FormatValue()}: {(localizedResourceMap?.Count ?? 0)} elements using {typeof(ResourceReader)}.");
                        } catch (NotSupportedException notSupportedEx) {
                            try {
                                localizedResourceMap = LoadResourceWithDeserializingResourceReader(assembly, realResourceName, culture);
                                localizedTypeMap.Add(resourceFileKey, localizedResourceMap);
                                _logInfo?.Invoke(() => $"Loaded {resourceFileKey.FormatValue()}: {(localizedResourceMap?.Count ?? 0)} elements using {typeof(DeserializingResourceReader)}.");
                            } catch (Exception ex) {
                                _logError?.Invoke(() => "Error loading " + resourceFileKey.FormatValue() + ".", ex);
                                // Both the fallback error and the original failure are logged, so
                                // the cause from each reader is kept.
                                _logError?.Invoke(() => "Error loading " + resourceFileKey.FormatValue() + ".", notSupportedEx);
                            }
                        } catch (Exception ex) {
                            _logError?.Invoke(() => "Error loading " + resourceFileKey.FormatValue() + ".", ex);
                        }
                    }
                }

                // An empty map stands in for a table that failed to load, so callers never receive
                // null.
                yield return localizedResourceMap ?? new Dictionary<string, object>();
            }
        }

        //
        // Loads the resource contents with a ResourceReader (this may fail for .restext compiled resource files)
        private static Dictionary<string, object> LoadResourceWithResouceReader(Assembly assembly, string resourceName, CultureInfo culture) {
            using (var stream = assembly.GetManifestResourceStream(resourceName + ".resources")) { // Note: stream is never null, due to each enumeration of the for loop
                if (stream != null) {
                    using (var reader = new ResourceReader(stream)) {
                        var resourceEntries = reader.Cast<DictionaryEntry>();
                        var localizedResourceMap =
                            resourceEntries.Where(a => a.Value is string).ToDictionary(a => (string)a.Key, a => a.Value);
                        if (localizedResourceMap.Count > 0) {
                            return localizedResourceMap;
                        }
                    }
                }
            }

            return new Dictionary<string, object>();
        }

        //
        // Loads the resource contents with a DeserializingResourceReader (this works for .restext compiled resource files,
        // but may fail for any .resources file using types other than simple strings)
        private static Dictionary<string, object> LoadResourceWithDeserializingResourceReader(Assembly assembly, string resourceName, CultureInfo culture) {
            using (var stream = assembly.GetManifestResourceStream(resourceName + ".resources")) // Note: stream is never null, due to each enumeration of the for loop
            {
                if (stream != null) {
                    using (var reader = new DeserializingResourceReader(stream)) {
                        var resourceEntries = reader.Cast<DictionaryEntry>();
                        var localizedResourceMap =
                            resourceEntries.Where(a => a.Value is string).ToDictionary(a => (string)a.Key, a => a.Value);
                        if (localizedResourceMap.Count > 0) {
                            return localizedResourceMap;
                        }
                    }
                }
            }

            return new Dictionary<string, object>();
        }

        private static string GetResourceString(Dictionary<string, object> localizedResourceMap, string resourceName) {
            if (localizedResourceMap == null) {
                return null;
            }

            return localizedResourceMap.TryGetValue(resourceName, out var resourceValue)
                ? (resourceValue as string)
                : null;
        }
    }
}
