/*
 * Resolves strings that begin with "$" against embedded resource tables, as extension methods on
 * string. The type-based TryLocalize derives a resource base name from the type's module, looks
 * the key up there, and for one plugin module falls back to the resources of the loaded
 * "cyroRel.Plugins" assembly. Both paths hand the actual lookup to the ResourceManager overload,
 * which strips the "$" and reads the current culture.
 */
using cyroRel.Utils;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace cyroRel.Common.WPF.Services.ContextMenuManager
{
    [Obsolete("Replaced by Localizer.Instance. Will be removed 2024!", true)]
    public static class LocalizerExtension
    {
        [Obsolete("Replaced by Localizer.Instance. Will be removed 2024!", true)]
        public static bool NeedsLocalization(this string message) => message?.StartsWith("$") == true;

        [Obsolete("Replaced by Localizer.Instance. Will be removed 2024!", true)]
        public static string TryLocalize(this string message, Type type, string logMessagePrefix)
        {
            // Returning null for plain text lets callers keep the original message unchanged.
            if (!message.NeedsLocalization())
                return null;

            // Derives the base name from the module file, e.g. "cyroRel.Plugins.WPF.dll" becomes
            // "cyroRel.Plugins.WPF.Localization".
            var resourcesName = type.Module.ScopeName.Replace(".dll", ".Localization");
            var resourceAssembly = type.Assembly;
            resourceAssembly.GetManifestResourceNames();
            Exception ex1 = null;
            Exception ex2 = null;
            try
            {
                // Construction and lookup sit inside the try, so a failure is kept in ex1 instead
                // of thrown, and the fallback below still gets a chance.
                var resourceManager = new ResourceManager(resourcesName, resourceAssembly);
                var localizedMessage = message.TryLocalize(resourceManager);
                if (localizedMessage != null)
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug(
                            $"{logMessagePrefix}{message}={localizedMessage.FormatValue()} was found in satellite resource {resourcesName} of assembly {resourceAssembly.GetName().Name}");
                    return localizedMessage;
                }
            }
            catch (Exception ex)
            {
                ex1 = ex;
            }

            // The fallback runs only when the derived base name is exactly this plugin name.
            if (resourcesName == "cyroRel.Plugins.WPF.Localization")
                try
                {
                    var pluginsBaseResource = "cyroRel.Plugins.Localization";
                    var pluginsAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "cyroRel.Plugins");
                    // When that assembly isn't loaded in the current domain, the fallback is
                    // skipped without error.
                    if (pluginsAssembly != null)
                    {
                        pluginsAssembly.GetManifestResourceNames();
                        var resourceManager = new ResourceManager("cyroRel.Plugins.Localization", pluginsAssembly);
                        string localizedMessage = message.TryLocalize(resourceManager);
                        if (localizedMessage != null)
                        {
                            if (_log.IsDebugEnabled)
                                _log.Warn(
                                    $"{logMessagePrefix}{message}={localizedMessage.FormatValue()} was found in satellite resource " +
                                    $"{pluginsBaseResource} of assembly {pluginsAssembly.GetName().Name} but should be in {resourceAssembly.GetName().Name}");
                            return localizedMessage;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex2 = ex;
                }

            // A hit in either source has already returned; plain misses give null, otherwise the
            // fallback's exception wins over the first one.
            if (ex1 == null && ex2 == null)
                return null;
            if (ex2 != null)
                throw ex2;
            if (ex1 != null)
                throw ex1;
            return null;
        }

        [Obsolete("Replaced by Localizer.Instance. Will be removed 2024!", true)]
        public static string TryLocalize(this string message, ResourceManager resourceManager)
        {
            if (!message.NeedsLocalization())
                return null;
            if (resourceManager == null)
                throw new ArgumentNullException(nameof(resourceManager));

            // The key is the message without its "$", so "$Save" reads entry "Save" for the
            // current UI-independent culture.
            string localizedMessage = resourceManager.GetString(message.Substring(1), CultureInfo.CurrentCulture);
            // An empty resource value counts as missing, so callers get null, not "".
            if (!string.IsNullOrEmpty(localizedMessage))
                return localizedMessage;
            return null;
        }

        /// <summary>
        /// One logger is shared by all these static methods.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(LocalizerExtension));
    }
}
