/*
 * Static helpers shared by the plugins. LoadWpf finds and initializes a WPF companion for a
 * classification plugin through the plugin manager, caching it in fields the caller owns.
 * GetStuffPlugin looks up the plugin named StuffPlugin.PluginName once and keeps it in static
 * fields, so that Error can log a message and then hand it to that plugin's UI. The rest reads and
 * writes document status attributes, tests the selected hierarchy item's URI, and replaces
 * substrings under a chosen StringComparison.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using cyroRel.API;
using cyroRel.API.Plugins;
using log4net;
using Nornenia.Unify.Common;
using static Nornenia.Unify.Common.Extensions;

namespace cyroRel.Plugins.Helpers
{
    public static class Stuff
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Stuff));
        /// <summary>
        /// Process-wide cache filled by GetStuffPlugin. Once the flag is set, the lookup is never
        /// repeated, even if it found nothing.
        /// </summary>
        private static IStuffPlugin _stuffPlugin;
        private static bool _stuffPluginLoaded;



        /// <summary>
        /// The caller owns the cache through refWpf and refWpfLoaded. If the plugin manager is not
        /// yet available, nothing is searched and the flag stays false, so a later call tries
        /// again. After one real search, every call returns the cached refWpf, even when it is
        /// null.
        /// </summary>
        public static IClassificationWpf LoadWpf(this ClassificationBase me, ref IClassificationWpf refWpf, ref bool refWpfLoaded, ILog log)
        {
            if (me == null)
                throw new ArgumentNullException(nameof(me));

            var PluginManager = me.UIStateInstance?.PluginManagerInstance;
            if (!refWpfLoaded && PluginManager != null)
            {
                // Matches only companions whose Base is exactly the runtime type of me, not a base
                // class of it. With several matches, the first is taken.
                var wpfs = PluginManager.classificationWpfPlugins.GetPluginsBy(a => me.GetType().Equals(a.Base)).ToArray();
                if (wpfs.Length == 1)
                {
                    refWpf = wpfs[0];
                    log.DebugFunc(() => $"Using WPF implementations {wpfs[0].GetType()} for plugin {me.GetType()}");
                }
                else if (wpfs.Length > 1)
                {
                    refWpf = wpfs[0];
                    log.DebugFunc(() => $"Found multiple WPF implementations for plugin {me.GetType()}: {string.Join(", ", wpfs.Select(a => a.GetType().ToString()))}. Using {wpfs[0].GetType()}");
                }
                else
                {
                    log.DebugFunc(() => $"No WPF implementations found for plugin {me.GetType()}");
                }
                // The flag and refWpf are set before Initialize runs, so if Initialize throws,
                // later calls still return this instance and do not initialize it again.
                refWpfLoaded = true;
                _log.DebugFunc(() => $"Initializing {me.GetType()}...");
                refWpf?.Initialize(me.Provider, me.UIStateInstance, me.EventAggregator);
                _log.DebugFunc(() => $"Successfully initialized {me.GetType()}");
            }
            return refWpf;
        }

        /// <summary>
        /// Generic form. When several companions match, it prefers the first that is a T. It
        /// initializes the chosen one even if it is not a T, but stores it in refWpf only if it is.
        /// Otherwise refWpf keeps its prior value.
        /// </summary>
        public static T LoadWpf<T>(this ClassificationBase me, ref T refWpf, ref bool refWpfLoaded, ILog log)
        {
            if (me == null)
                throw new ArgumentNullException(nameof(me));

            var PluginManager = me.UIStateInstance?.PluginManagerInstance;
            if (!refWpfLoaded && PluginManager != null)
            {
                IClassificationWpf result = null;
                var wpf = PluginManager.classificationWpfPlugins.GetPluginsBy(a => me.GetType().Equals(a.Base)).ToArray();
                if (wpf.Length == 1)
                {
                    result = wpf[0];
                    _log.DebugFunc(() => $"Using WPF implementations {wpf[0].GetType()} for plugin {me.GetType()}");
                }
                else if (wpf.Length > 1)
                {
                    // Array.Find returns null when no candidate is a T, and then the first
                    // candidate is used.
                    result = Array.Find(wpf, a => a is T) ?? wpf[0];
                    _log.DebugFunc(() => $"Found multiple WPF implementations for plugin {me.GetType()}: {string.Join(", ", wpf.Select(a => a.GetType().ToString()))}. Using {result.GetType()}");
                }
                else
                {
                    _log.DebugFunc(() => $"No WPF implementations found for plugin {me.GetType()}");
                }

                _log.DebugFunc(() => $"Initializing {me.GetType()}...");
                result?.Initialize(me.Provider, me.UIStateInstance, me.EventAggregator);
                _log.DebugFunc(() => $"Successfully initialized {me.GetType()}");
                // Set only after Initialize, unlike the non-generic overload, so an exception from
                // Initialize leaves the flag false and the next call searches again.
                refWpfLoaded = true;
                if (result != null)
                {
                    if (result is T casted)
                        refWpf = casted;
                    else
                        _log.DebugFunc(() => $"Wrong WPF implementations found for plugin {me.GetType()}: {result.GetType()} but expected implementation of {typeof(T)}");
                }
            }
            return refWpf;
        }

        /// <summary>
        /// A lookup with a null service or no plugin manager returns the cached value without
        /// setting the flag. The first successful lookup initializes the plugin with that call's
        /// service. Later callers get the same instance whatever service they pass.
        /// </summary>
        private static IStuffPlugin GetStuffPlugin(IUIStateService UIStateInstance)
        {
            var PluginManager = UIStateInstance?.PluginManagerInstance;
            if (!_stuffPluginLoaded && PluginManager != null)
            {
                IOtherPlugin result = null;
                var plugin = PluginManager.otherPlugins.GetPluginByName(StuffPlugin.PluginName);
                if (plugin != null)
                {
                    result = plugin;
                    _log.DebugFunc(() => $"Using implementations {result.GetType()} for plugin '{StuffPlugin.PluginName}'");
                }
                else
                {
                    _log.DebugFunc(() => $"Implementation for plugin '{StuffPlugin.PluginName}' not found");
                }
                // Set before the type check, so a plugin of the wrong type leaves _stuffPlugin
                // null for good.
                _stuffPluginLoaded = true;
                if (result != null)
                {
                    if (result is IStuffPlugin casted)
                    {
                        _stuffPlugin = casted;
                        _stuffPlugin.Initialize(UIStateInstance);
                    }
                    else
                    {
                        _log.DebugFunc(() => $"Wrong implementations found for plugin '{StuffPlugin.PluginName}': {result.GetType()} but expected implementatino of {typeof(IStuffPlugin)}");
                    }
                }
            }
            return _stuffPlugin;
        }

        /// <summary>
        /// Marked as an error, so any call fails to compile. It returns each distinct text between
        /// braces: "{a} x {b}{a}" gives ["a", "b"].
        /// </summary>
        [Obsolete("Replaced by cyroRel.Common.Tokenizer.GetTokens(), Will be removed 2024!", true)]
        public static List<string> GetTokens(string str)
        {
            Regex r = new Regex(@"(?<=\{)[^}]*(?=\})", RegexOptions.IgnoreCase);
            List<string> list = r.Matches(str).Cast<Match>().Select(m => m.Value).Distinct().ToList();
            return list;
        }

        public static string GetPluginCorePath(IHierarchyProvider hierarchyProvider)
        {
            // Plugin_GetActivePath must return non-null, or Path.Combine throws.
            string pluginDir = hierarchyProvider.Plugin_GetActivePath();
            return Path.Combine(pluginDir, "Core");
        }

        public static bool IsValidFolderItemUri(IUIStateService uiStateService)
        {
            return uiStateService.SelectedHierarchyElement != null && uiStateService.SelectedHierarchyElement.ElementType != ElementType.Invalid &&
                   ((HierarchyItem)uiStateService.SelectedHierarchyElement).ItemUri.StartsWith("nornenia-item://") &&
                   !((HierarchyItem)uiStateService.SelectedHierarchyElement).ItemUri.StartsWith("nornenia-item://hierarchy=0@sf=");
        }

        public static bool IsGlobalSiteFolderItemUri(IUIStateService uiStateService, IHierarchyProvider hierarchyProvider)
        {
            // True when a URI is selected and the provider does not report it among the
            // GlobalSites items.
            return !string.IsNullOrEmpty(uiStateService.SelectedHierarchyElementStringItemUri) &&
                   !hierarchyProvider.HasSiteItemSync(HierarchySiteType.GlobalSites, uiStateService.SelectedHierarchyElementStringItemUri);
        }

        public static string GetStatusAttribute(HierarchyDocument doc, ElementFormat elementFormat, string attributeName)
        {
            // Tries the display-format attribute first. Only when that gives null or empty does it
            // fall back to the DocumentField whose enum name matches attributeName (Enum.TryParse,
            // case-sensitive, numeric strings also parse).
            string result = doc[attributeName, elementFormat] as string;
            if (string.IsNullOrEmpty(result) && Enum.TryParse(attributeName, out DocumentField documentField))
                result = doc[documentField] as string;
            return result;
        }

        public static void SetStatusAttribute(HierarchyDocument doc, ElementFormat elementFormat, string attributeName, string attributeValue)
        {
            // The field view settings map the name to a field first. If no setting exists and the
            // name is not a DocumentField, the value is silently dropped.
            var displaySetting = elementFormat.DocumentFieldViewSettings.GetFirstFieldViewSettings<DocumentFieldViewSettings>(attributeName);
            if (displaySetting == null)
            {
                if (Enum.TryParse(attributeName, out DocumentField documentField))
                    doc[documentField] = attributeValue;
            }
            else
            {
                doc[displaySetting.Field] = attributeValue;
            }
        }

        /// <summary>
        /// Marked as an error, so callers must pass an IUIStateService.
        /// </summary>
        [Obsolete("Migrate to IMessageBoxHelper or call Error(string, IUIStateService)", true)]
        public static void Error(string msg)
        {
            Error(msg, null, null);
        }

        public static void Error(string msg, IUIStateService uiStateService)
        {
            Error(msg, null, uiStateService);
        }

        [Obsolete("Migrate to IMessageBoxHelper or call Error(string, Exception, IUIStateService)", true)]
        public static void Error(string msg, Exception ex)
        {
            Error(msg, ex, null);
        }

        /// <summary>
        /// Logs every time, even when ex is null. It shows a UI error only if the StuffPlugin
        /// resolves and reports WPF, so with a null service before the plugin has loaded, the
        /// message is only logged.
        /// </summary>
        public static void Error(string msg, Exception ex, IUIStateService uiStateService)
        {
            _log.Exception(ex, msg);
            var plugin = GetStuffPlugin(uiStateService);
            // Comparing with true turns a null from a missing plugin into false.
            if (true == plugin?.IsWpf())
            {
                plugin.Error(msg, ex);
            }
        }

        /// <summary>
        /// Extension overload of string.Replace that takes a StringComparison. A null or empty
        /// newValue removes every match. Example: "aXbx" with oldValue "x" and OrdinalIgnoreCase
        /// gives "a", "-", "b", "-", which is "a-b-". An empty str returns before oldValue is
        /// checked, so ("", null) gives "" instead of throwing.
        /// </summary>
        [DebuggerStepThrough]
        public static string Replace(this string str, string oldValue, string newValue, StringComparison comparisonType)
        {
            // Check inputs.
            if (str == null)
            {
                // Same as original .NET C# string.Replace behavior.
                throw new ArgumentNullException(nameof(str));
            }
            if (str.Length == 0)
            {
                // Same as original .NET C# string.Replace behavior.
                return str;
            }
            if (oldValue == null)
            {
                // Same as original .NET C# string.Replace behavior.
                throw new ArgumentNullException(nameof(oldValue));
            }
            if (oldValue.Length == 0)
            {
                // Same as original .NET C# string.Replace behavior.
                throw new ArgumentException("String cannot be of zero length.");
            }

            // Capacity starts at the input length, which suits removal or same-length replacement.
            StringBuilder resultStringBuilder = new StringBuilder(str.Length);

            // Analyze the replacement: replace or remove.
            bool isReplacementNullOrEmpty = string.IsNullOrEmpty(newValue);

            // Replace all values.
            const int valueNotFound = -1;
            int foundAt;
            int startSearchFromIndex = 0;
            // Matches are found left to right without overlap: replacing "aa" in "aaa" matches
            // only at index 0, and the trailing "a" is copied unchanged.
            while ((foundAt = str.IndexOf(oldValue, startSearchFromIndex, comparisonType)) != valueNotFound)
            {
                // Append all characters until the found replacement.
                int charsUntilReplacment = foundAt - startSearchFromIndex;
                if (charsUntilReplacment != 0)
                {
                    resultStringBuilder.Append(str, startSearchFromIndex, charsUntilReplacment);
                }

                if (!isReplacementNullOrEmpty)
                {
                    // Process the replacement.
                    resultStringBuilder.Append(newValue);
                }

                // Continue searching behind the replaced value to prevent an infinite loop.
                startSearchFromIndex = foundAt + oldValue.Length;
                // Ending here skips a final IndexOf and the append of an empty tail.
                if (startSearchFromIndex == str.Length)
                {
                    // The input string ends with a value that has already been replaced.
                    return resultStringBuilder.ToString();
                }
            }

            // Append the last part to the result.
            int charsUntilStringEnd = str.Length - startSearchFromIndex;
            // Also copies the whole input when nothing matched.
            resultStringBuilder.Append(str, startSearchFromIndex, charsUntilStringEnd);

            return resultStringBuilder.ToString();
        }
    }
}
