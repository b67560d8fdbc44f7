using System;
using System.Reflection;
using System.Resources;
using Microsoft.Extensions.Logging;

using static cyroRel.Utils.FluentLoggerExtensions;

namespace cyroRel.Utils.Localizations
{
    /// <summary>
    /// Provides extension methods to facilitate resource localization.
    /// </summary>
    public static class LocalizeHelperExtensions
    {
        /// <summary>
        /// Gets or sets an Logger. Feel free to set an Logger for project before any logging.
        /// </summary>
        public static ILogger DefaultLogger { get; set; }

        /// <summary>
        /// Localizes the name of an resource.
        /// </summary>
        /// <param name="resourceType">Class type of resource manager. This class must have an internal static property ResourceManager that returns a ResourceManager. You can use Resources class generated in visual studio by resx.</param>
        /// <param name="resourceName">The name of the resource to get the value for.</param>
        /// <param name="defaultValue">default value if error.</param>
        /// <param name="log">A logger.</param>
        /// <returns>A string containing the localized value.</returns>
        /// <exception cref="ArgumentNullException" accessor="public">Is thrown must never occur.</exception>
        public static string Localize(this Type resourceType, string resourceName, string defaultValue = null, ILogger log = null)
        {
            // An explicit log takes precedence over DefaultLogger.
            ILogger l = log ?? DefaultLogger;

            // Used only in the log text: "" appears as (empty) and null as (null); the lookup
            // still uses resourceName itself.
            string resName = resourceName?.Length == 0 ? "(empty)" : resourceName ?? "(null)";
            string resrTyp = resourceType?.Name ?? "(null)";
            
            try
            {
                // Thrown so the catch below turns a null type into the same warning-and-fallback
                // result as the other failures.
                if (resourceType == null) throw new ArgumentNullException(nameof(resourceType));

                // Public or non-public static, so a designer-generated internal Resources class
                // qualifies.
                var fi = resourceType.GetProperty("ResourceManager", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.Static);

                if (fi == null)
                {
                    var res = l.WithWarning("Error loading {resourceType}::{resourceName}: Type does not have a static getter 'ResourceManager'.")
                        .Args(resrTyp, resName)
                        .Log();

                    // Each failure returns defaultValue when given, otherwise the warning text;
                    // failures inside the try come back as text rather than being thrown.
                    return defaultValue ?? res.Message;
                }

                var val = fi.GetValue(null);

                if (val == null)
                {
                    var res = l.WithWarning("Error loading {resourceType}::{resourceName}: Getter ResourceManager returned null.")
                        .Args(resrTyp, resName)
                        .Log();

                    return defaultValue ?? res.Message;
                }

                if (!(val is ResourceManager rm))
                {
                    var res = l.WithWarning("Error loading {resourceType}::{resourceName}: Getter ResourceManager did not return a System.Resources.ResourceManager. Got: {wrongType}.")
                        .Args(resrTyp, resName, val.GetType())
                        .Log();

                    return defaultValue ?? res.Message;
                }

                // A null name skips the lookup and is reported as missing. GetString uses the
                // current UI culture with the usual resource fallback.
                var ret = resourceName != null ? rm.GetString(resourceName) : null;

                // Only a missing key gives null; a key whose value is an empty string is returned
                // as it is.
                if (ret == null)
                {
                    var res = l.WithWarning("Error loading {resourceType}::{resourceName}: The Property does not exists.")
                        .Args(resrTyp, resName)
                        .Log();

                    return defaultValue ?? res.Message;
                }

                return ret;
            }
            catch (Exception e)
            {
                var res = l.WithWarning("Error loading {resourceType.Name}::{resourceName}.")
                    .Exception(e)
                    .Args(resrTyp, resName)
                    .Log();

                // Here the exception message is appended to the warning text, for example the
                // ArgumentNullException text for a null type.
                return defaultValue ?? res.Message + " " + e.Message;
            }
        }
    }
}
