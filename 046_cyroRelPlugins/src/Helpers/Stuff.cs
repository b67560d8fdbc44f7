/*
 * Gathers static helpers for plugins. They cover lazy lookup and initialization of WPF companions
 * for classification plugins and of a plugin named StuffPlugin, checks on the selected hierarchy
 * element, reading and writing document status attributes, error reporting and a comparison-aware
 * string Replace. Each lookup records a loaded flag after the first attempt made with a plugin
 * manager, so a missing plugin is not searched for again. The WPF variants keep that flag and
 * their result in caller fields passed by ref, while the StuffPlugin cache lives in static fields
 * shared by all callers. Error always logs and, when that cached plugin reports WPF, also passes
 * the message to it.
 */
using Serilog;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace cyroRel.Plugins.Helpers
{
    /// <summary>
    /// Various helper methods without any specific purpose
    /// </summary>
    public static class Stuff
    {
        static readonly ILogger _log = Log.ForContext(typeof(Stuff));
        
        /// <summary>
        /// Candidates are classification WPF plugins whose Base is exactly me's runtime type, and
        /// when there are several the first is used. The flag is set even when none is found, so
        /// the search is not repeated. When PluginManager is null nothing changes and a later call
        /// tries again. Once the flag is set, the current refWpf is returned without any lookup.
        /// </summary>
        public static IClassificationWpf LoadWpf(this ClassificationBase me, ref IClassificationWpf refWpf, ref bool refWpfLoaded, ILogger log)
        {
            if (me == null)
            {
                throw new ArgumentNullException("me");
            }

            var wpf = refWpf;
            var pluginManager = me.PluginManager;
            if (refWpfLoaded == false && pluginManager != null)
            {
                var wpfPlugins = pluginManager.classificationWpfPlugins.GetPluginsBy(a => me.GetType().Equals(a.Base)).ToArray();
                if (wpfPlugins.Length == 1)
                {
                    refWpf = wpfPlugins[0];
                    log.Debug($"Using WPF implementations {wpfPlugins[0].GetType()} for plugin {me.GetType()}");
                }
                else if (wpfPlugins.Length > 1)
                {
                    refWpf = wpfPlugins[0];
                    log.Debug($"Found multiple WPF implementations for plugin {me.GetType()}: {string.Join(", ", wpfPlugins.Select(a => a.GetType().ToString()))}. Using {wpf?.GetType()}");
                }
                else
                {
                    log.Debug($"No WPF implementations found for plugin {me.GetType()}");
                }
                refWpfLoaded = true;

                _log.Debug("Initializing {Type}...", me.GetType());
                // The event aggregator is passed only when me reports having one; otherwise null
                // is passed.
                refWpf?.Initialize(me.Provider, me.UIStateInstance, me.HasEventAggregator ? me.EventAggregator : null);
                _log.Debug("Successfully initialized {Type}", me.GetType());
            }
            return refWpf;
        }

        /// <summary>
        /// With several candidates this variant prefers the first one that is a T and falls back to
        /// the first overall. The chosen plugin is initialized before its type is checked, and
        /// refWpf is assigned only if it is a T. Otherwise refWpf keeps its earlier value while the
        /// loaded flag still ends up true.
        /// </summary>
        public static T LoadWpf<T>(this ClassificationBase me, ref T refWpf, ref bool refWpfLoaded, ILogger log)
        {
            if (me == null)
            {
                throw new ArgumentNullException("me");
            }

            var pluginManager = me.PluginManager;
            if (refWpfLoaded == false && pluginManager != null)
            {
                IClassificationWpf usedWpf = null;
                var wpfPlugins = pluginManager.classificationWpfPlugins.GetPluginsBy(a => me.GetType().Equals(a.Base)).ToArray();
                if (wpfPlugins.Length == 1)
                {
                    usedWpf = wpfPlugins[0];
                    _log.Debug("Using WPF implementations {WpfType} for plugin {Type}", usedWpf.GetType(), me.GetType());
                }
                else if (wpfPlugins.Length > 1)
                {
                    usedWpf = Array.Find(wpfPlugins, a => a is T) ?? wpfPlugins[0];
                    _log.Debug("Found multiple WPF implementations for plugin {Type}: {WpfTypes}. Using {UsedType}", me.GetType(), string.Join(", ", wpfPlugins.Select(a => a.GetType().ToString())), usedWpf.GetType());
                }
                else
                {
                    _log.Debug("No WPF implementations found for plugin {Type}", me.GetType());
                }

                _log.Debug("Initializing {Type}...", me.GetType());
                usedWpf?.Initialize(me.Provider, me.UIStateInstance, me.HasEventAggregator ? me.EventAggregator : null);
                _log.Debug("Successfully initialized {Type}", me.GetType());
                refWpfLoaded = true;

                if(usedWpf != null)
                {
                    if (usedWpf is T correctUsedWpf)
                    {
                        refWpf = correctUsedWpf;
                    }
                    else
                    {
                        _log.Debug("Wrong WPF implementations found for plugin {Tyep}: {WpfType} but expected implementation of {ExpectedType}", me.GetType(), usedWpf.GetType(), typeof(T));
                    }
                }
            }
            return refWpf;
        }

        /// <summary>
        /// Static cache for GetStuffPlugin, shared by every caller in the process; once the flag is
        /// set, the lookup is never retried.
        /// </summary>
        private static IStuffPlugin _stuffPlugin;
        private static bool _stuffPluginLoaded;
        /// <summary>
        /// Looks up the plugin registered as StuffPlugin and initializes it with the UI state if it
        /// implements IStuffPlugin. With a null UI state or plugin manager, it returns whatever is
        /// cached, which is null until a lookup has found the plugin.
        /// </summary>
        private static IStuffPlugin GetStuffPlugin(IUIStateService UIStateInstance)
        {
            var pluginManager = UIStateInstance?.PluginManagerInstance;
            if (_stuffPluginLoaded == false && pluginManager != null)
            {
                IOtherPlugin usedOtherPlugin = null;
                var otherPlugin = pluginManager.otherPlugins.GetPluginByName("StuffPlugin");
                if (otherPlugin != null)
                {
                    usedOtherPlugin = otherPlugin;
                    _log.Debug("Using implementations {PluginType} for plugin {PluginName}", usedOtherPlugin.GetType(), "StuffPlugin");
                }
                else
                {
                    _log.Debug("Implementation for plugin {PluginName} not found", "StuffPlugin");
                }

                _stuffPluginLoaded = true;
                if (usedOtherPlugin != null)
                {
                    if (usedOtherPlugin is IStuffPlugin usedWpf)
                    {
                        _stuffPlugin = usedWpf;
                        _stuffPlugin.Initialize(UIStateInstance);
                    }
                    else
                    {
                        _log.Debug("Wrong implementations found for plugin {PluginName}: {PluginType} but expected implementation of {ExpectedType}", "StuffPlugin", usedOtherPlugin.GetType(), typeof(IStuffPlugin));
                    }
                }
            }
            return _stuffPlugin;
        }

        /// <summary>
        /// Returns the distinct texts found between braces, in first-seen order: "{a}x{b}{a}" gives
        /// ["a", "b"]. Calls fail to compile because the Obsolete attribute is marked as an error.
        /// </summary>
        [Obsolete("Replaced by cyroRel.Common.Tokenizer.GetTokens(), Will be removed 2024!", true) ]
        public static List<string> GetTokens(string str)
        {
            var regex = new Regex(@"(?<=\{)[^}]*(?=\})", RegexOptions.IgnoreCase);
            return regex.Matches(str).Cast<Match>().Select(m => m.Value).Distinct().ToList();
        }

        /// <summary>
        /// Returns core cyrorel plugins path
        /// </summary>
        /// <returns>Path to mounted core plugins folder</returns>
        public static string GetPluginCorePath(IHierarchyProvider hierarchyProvider)
        {
            return Path.Combine(hierarchyProvider.Plugin_GetActivePath(), "Core");
        }

        public static bool IsValidFolderItemUri(IUIStateService uiStateService)
        {
            return uiStateService.SelectedHierarchyElement != null && uiStateService.SelectedHierarchyElement.ElementType != ElementType.Undefined && uiStateService.SelectedHierarchyElement.ItemUri != null && uiStateService.SelectedHierarchyElement.ItemUri.StartsWith("nornenia-item://") && !uiStateService.SelectedHierarchyElement.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf=");
        }

        public static bool IsGlobalSiteFolderItemUri(IUIStateService uiStateService, IHierarchyProvider hierarchyProvider)
        {
            // True when a non-empty URI is selected and the provider does not report it as a
            // GlobalSites site item.
            return !string.IsNullOrEmpty(uiStateService.SelectedHierarchyElementStringItemUri) && !hierarchyProvider.HasSiteItemSync(HierarchySiteType.GlobalSites, uiStateService.SelectedHierarchyElementStringItemUri);
        }

        /// <summary>
        /// Reads the attribute by name through the element format first. Only when that gives null,
        /// an empty string or a non-string value does it fall back to the DocumentField of the same
        /// name. Enum.TryParse also accepts numeric strings, so a name such as "3" reaches a field
        /// by its value.
        /// </summary>
        public static string GetStatusAttribute(HierarchyDocument doc, ElementFormat elementFormat, string attributeName)
        {
            var statusAttributeString = doc[attributeName, elementFormat] as string;
            if(string.IsNullOrEmpty(statusAttributeString) && Enum.TryParse<DocumentField>(attributeName, out DocumentField statusAttribute))
            {
                return doc[statusAttribute] as string;
            }
            return statusAttributeString;
        }

        /// <summary>
        /// Writes to the field mapped by the element format's first view settings for this name.
        /// Without such settings it falls back to the DocumentField of the same name, and if the
        /// name is neither, nothing is written.
        /// </summary>
        public static void SetStatusAttribute(HierarchyDocument doc, ElementFormat elementFormat, string attributeName, string attributeValue)
        {
            var statusAttributeFieldsInElement = elementFormat.DocumentFieldViewSettings.GetFirstFieldViewSettings<DocumentFieldViewSettings>(attributeName);

            if (statusAttributeFieldsInElement == null)
            {
                if (Enum.TryParse<DocumentField>(attributeName, out DocumentField statusAttr))
                {
                    doc[statusAttr] = attributeValue;
                }
            }
            else
            {
                doc[statusAttributeFieldsInElement.Field] = attributeValue;
            }
        }

        #region Error

        [Obsolete("Migrate to IMessageBoxHelper or call Error(string, IUIStateService)", true)]
        public static void Error(string msg)
        {
            // No UI state is passed, so the message only reaches the log.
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
        /// Always logs the message and exception. The plugin is shown the message only when
        /// StuffPlugin has been resolved and IsWpf() returns true, and resolving it needs a UI
        /// state with a plugin manager.
        /// </summary>
        public static void Error(string msg, Exception ex, IUIStateService uiStateService)
        {
            _log.Error(ex, msg);
            var stuffPlugin = GetStuffPlugin(uiStateService);
            if (stuffPlugin?.IsWpf() == true)
            {
                stuffPlugin.Error(msg, ex);
            }
        }
        #endregion

        
        /// <summary>
        /// Returns a new string in which all occurrences of a specified string are replaced
        /// with another specified string, using the specified rules for the search.
        /// </summary>
        /// <param name="str">Source string</param>
        /// <param name="oldValue">A specified string</param>
        /// <param name="newValue">A specified string</param>
        /// <param name="comparisonType">One of the enumeration values that specifies the rules for the search.</param>
        /// <returns>Returns a System.String equivalent to the current string but with all
        /// specified substrings replaced with the corresponding string provided</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public static string Replace(this string str, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }

            // An empty str returns before oldValue is checked, so ("", null) returns "" instead of
            // throwing.
            if (str.Length == 0)
            {
                return str;
            }

            if (oldValue == null)
            {
                throw new ArgumentNullException(nameof(oldValue));
            }

            // An empty oldValue would be found at the search start every time, so
            // startSearchFromIndex would never advance.
            if (oldValue.Length == 0)
            {
                throw new ArgumentException("String cannot be of zero length.");
            }

            // Prepare string builder for storing the processed string.
            // Note that StringBuilder has a better performance on strings of arbitrary length.
            // System.String is more efficient on strings of known character count.
            var resultStringBuilder = new System.Text.StringBuilder(str.Length);

            bool isReplacementNullOrEmpty = string.IsNullOrEmpty(newValue);

            const int valueNotFound = -1;
            int foundAt;
            int startSearchFromIndex = 0;
            // Each pass copies the text between the previous match and this one, then appends
            // newValue; a null or empty newValue deletes the matches. Matches never overlap
            // because the search resumes after each one. With OrdinalIgnoreCase, oldValue "x" and
            // newValue "-", "aXbxc" finds index 1, then 3, and yields "a-b-c".
            while ((foundAt = str.IndexOf(oldValue, startSearchFromIndex, comparisonType)) != valueNotFound)
            {
                int charsUntilReplacment = foundAt - startSearchFromIndex;
                bool isNothingToAppend = charsUntilReplacment == 0;
                if (!isNothingToAppend)
                    resultStringBuilder.Append(str, startSearchFromIndex, charsUntilReplacment);

                if (!isReplacementNullOrEmpty)
                    resultStringBuilder.Append(newValue);

                startSearchFromIndex = foundAt + oldValue.Length;
                // For example, "abab" with oldValue "ab" and newValue "" ends its second match at
                // index 4, which equals the length, so "" is returned here.
                if (startSearchFromIndex == str.Length)
                {
                    // It is at the end of the string, so we don't have to worry about copying the remaining characters.
                    return resultStringBuilder.ToString();
                }
            }

            // Append the remaining characters.
            int charsUntilStringEnd = str.Length - startSearchFromIndex;
            resultStringBuilder.Append(str, startSearchFromIndex, charsUntilStringEnd);

            return resultStringBuilder.ToString();
        }
    }
}
