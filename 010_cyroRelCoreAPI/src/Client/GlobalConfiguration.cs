/*
 * Keeps one process-wide configuration in a static property. The static constructor seeds it with
 * an instance made by the private parameterless constructor, so Instance is non-null before first
 * use unless a caller later assigns null.
 */
using System.Collections.Generic;

namespace cyroRel.Core.API.Client
{
    /// <summary>
    /// The process-wide configuration that every Api instance is merged over.
    /// </summary>
    public partial class GlobalConfiguration : Configuration
    {
        private static readonly object GlobalConfigSync = new { };
        private static IReadableConfiguration _globalConfiguration;

        private GlobalConfiguration()
        {
        }

        public GlobalConfiguration(IDictionary<string, string> defaultHeader, IDictionary<string, string> apiKey, IDictionary<string, string> apiKeyPrefix, string basePath = "http://localhost:3000/api") : base(defaultHeader, apiKey, apiKeyPrefix, basePath)
        {
        }

        static GlobalConfiguration()
        {
            Instance = new GlobalConfiguration();
        }

        /// <summary>
        /// Gets or sets the default Configuration.
        /// </summary>
        public static IReadableConfiguration Instance
        {
            get { return _globalConfiguration; }
            set
            {
                // Writes are serialized on a private lock object, while the getter reads the field
                // without taking that lock.
                lock (GlobalConfigSync)
                {
                    _globalConfiguration = value;
                }
            }
        }
    }
}
