/*
 * Provides the same environment loading and bearer-token storage as the IRegistryUtil-based class,
 * but calls Microsoft.Win32.Registry directly. The Obsolete attribute with its error flag set
 * turns any reference to this type into a compile error, and the type is marked Windows-only.
 * LoadOrCreateCyroRelEnvironment reads each subkey of the machine-wide Environment key into an
 * EnvironmentAddress and selects one only when exactly one exists. When that key is missing, it
 * builds a default environment from WebRootUri. Both local-machine keys come from optional
 * delegates supplied to the internal constructor, otherwise from Registry.LocalMachine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using Microsoft.Win32;

using cyroRel.Registry;
using Microsoft.Extensions.Logging;
using cyroRel.API;
using cyroRel.Utils;

namespace cyroRel.API
{
    [Obsolete("Uses Microsoft.Win32.Registry - use Configuration_RegAccessUtils instead!", true)]
    [SupportedOSPlatform("windows7.0")]
    public class ConfigurationRegAccessWin32 : IConfigurationRegAccess
    {
        public ConfigurationRegAccessWin32(ILogger logger)
        {
            Logger = logger;
        }

        /// <summary>
        /// Either delegate may be null; the matching RegOpen method then falls back to
        /// Registry.LocalMachine.
        /// </summary>
        internal ConfigurationRegAccessWin32(ILogger logger, Func<RegistryKey> regOpencyroRelEnvironment, Func<RegistryKey> regOpencyroRelLocalMachine)
            : this(logger)
        {
            TestRegOpencyroRelEnvironment = regOpencyroRelEnvironment;
            TestRegOpencyroRelLocalMachine = regOpencyroRelLocalMachine;
        }

        private ILogger Logger { get; }
        private Func<RegistryKey> TestRegOpencyroRelEnvironment { get; }
        private Func<RegistryKey> TestRegOpencyroRelLocalMachine { get; }

        /// <summary>
        /// The tuple holds the environments, whether one was selected, its name, and a flag that is
        /// true only for the built default and null otherwise.
        /// </summary>
        public (Dictionary<string, EnvironmentAddress>, bool b1WafAuth, string defaultEnvironmentName, bool? disableDataAccess) LoadOrCreateCyroRelEnvironment()
        {
            Dictionary<string, EnvironmentAddress> environments;
            bool envFound;
            string envName;
            bool? saveToFile;

            using (var environmentsBaseKey = RegOpencyroRelEnvironment())
            {
                // A missing key has no Name, so the log shows the attempted HKEY_LOCAL_MACHINE
                // path instead.
                Logger.WithDebug("Reading environments from {environmentsBasePath}").Args(environmentsBaseKey?.Name ?? ($@"HKEY_LOCAL_MACHINE\" + cyroRelEnvironment)).Log();
                if (environmentsBaseKey != null)
                {
                    saveToFile = null;
                    environments = LoadEnvironments(environmentsBaseKey);

                    // Only a single environment is auto-selected; zero or several leave the name
                    // null and the found flag false.
                    if (environments.Count == 1)
                    {
                        envFound = true;
                        envName = environments.First().Value.Name;
                    }
                    else
                    {
                        envFound = false;
                        envName = null;
                    }
                }
                else
                {
                    Logger.WithDebug("No environments found: Creating default environment").Log();

                    saveToFile = true;
                    using (var cyroRelLocalMachine = RegOpencyroRelLocalMachine())
                    {

                        string webUrl = FixWebUrl(GetDefaultWebRootUri(cyroRelLocalMachine));

                        var environment = NewDefaultEnvironment(webUrl, webUrl);

                        environments = new() { { environment.Name, environment } };

                        envFound = true;
                        envName = environment.Name;
                    }
                }
            }

            if (envFound)
            {
                Logger.WithDebug("Selected environment {name}").Args(envName).Log();
            }

            return (environments, envFound, envName, saveToFile);
        }

        private string FixWebUrl(string webUrl)
        {
            if (webUrl != null)
            {
                webUrl = webUrl.Trim();
                if (!string.IsNullOrEmpty(webUrl) && webUrl.EndsWith('/'))
                {
                    return webUrl.Remove(webUrl.Length - 1);
                }
            }
            return webUrl;
        }

        private EnvironmentAddress NewDefaultEnvironment(string webUrl, string serviceUrl)
        {
            return new EnvironmentAddress("default value (no environments)", "default", null)
            {
                IdentityUrl = null,
                CoreUrl = null,
                WebUrl = webUrl,
                ServiceUrl = serviceUrl
            };
        }

        /// <summary>
        /// A supplied delegate replaces the registry open entirely. OpenSubKey opens read-only and
        /// returns null for an absent key, which sends the caller down the default-environment
        /// path.
        /// </summary>
        private RegistryKey RegOpencyroRelEnvironment()
        {
            if (TestRegOpencyroRelEnvironment != null)
            {
                return TestRegOpencyroRelEnvironment();
            }
            else
            {
                return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(cyroRelEnvironment);
            }
        }
        /// <summary>
        /// Pointer size 4 means a 32-bit process, which uses the plain path. A 64-bit process names
        /// Wow6432Node so that it reads the same 32-bit location.
        /// </summary>
        private static string cyroRelEnvironment
        {
            get
            {
                return (IntPtr.Size == 4) ? @"Software\ZenneBex\cyroRel\Environment" : @"Software\Wow6432Node\ZenneBex\cyroRel\Environment";
            }
        }

        /// <summary>
        /// Each readable subkey becomes an environment built from the key path, the subkey name and
        /// the unnamed default value. The URLs pass through FixUrl, and Dictionary.Add throws on a
        /// duplicate Name.
        /// </summary>
        private Dictionary<string, EnvironmentAddress> LoadEnvironments(RegistryKey key)
        {
            Dictionary<string, EnvironmentAddress> environments = new();
            foreach (var envName in key.GetSubKeyNames())
            {
                Logger.WithDebug("Reading environment {envName}").Args(envName).Log();

                using (var envKey = key.OpenSubKey(envName))
                {
                    if (envKey != null)
                    {
                        EnvironmentAddress environment = new EnvironmentAddress(envKey.Name, envName, envKey.GetValue("") as string);

                        environment.ServiceUrl = FixUrl(envKey, nameof(environment.ServiceUrl));
                        environment.WebUrl = FixUrl(envKey, nameof(environment.WebUrl));
                        environment.IdentityUrl = FixUrl(envKey, nameof(environment.IdentityUrl));
                        environment.CoreUrl = FixUrl(envKey, nameof(environment.CoreUrl));
                        environment.ForceClientMode = envKey.GetValue(nameof(environment.ForceClientMode)) as string;

                        environments.Add(environment.Name, environment);
                    }
                }
            }
            return environments;
        }

        private string FixUrl(RegistryKey envKey, string key)
        {
            string input = null;
            string result = null;
            try
            {
                input = envKey.GetValue(key) as string;
                result = input?.Trim();
                if (result?.EndsWith("/", StringComparison.Ordinal) == true)
                {
                    result = result.Remove(result.Length - 1);
                }
                if (string.Compare(input, result, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    Logger.WithInformation(" loaded {envKey}\\{key}={input} and fixed to {result}").Args(envKey.Name, key, input.FormatValue(), result.FormatValue()).Log();
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.WithError("Error fetching value {key} from registry {envKey}. input={input}, result={result}")
                    .Args(key, envKey.Name, input.FormatValue(), result.FormatValue())
                    .Exception(ex)
                    .Log();
                throw;
            }
        }

        private RegistryKey RegOpencyroRelLocalMachine()
        {
            if (TestRegOpencyroRelLocalMachine != null)
            {
                return TestRegOpencyroRelLocalMachine();
            }
            else
            {
                return Microsoft.Win32.Registry.LocalMachine.OpenSubKey((IntPtr.Size == 4) ? @"Software\ZenneBex\cyroRel" : @"Software\Wow6432Node\ZenneBex\cyroRel");
            }
        }
        /// <summary>
        /// A null key gives null; a key without WebRootUri gives an empty string because of the
        /// GetValue default.
        /// </summary>
        private string GetDefaultWebRootUri(RegistryKey cyroRelLocalMachine)
        {
            if (cyroRelLocalMachine == null)
            {
                return null;
            }
            string webRootUri = (string)cyroRelLocalMachine.GetValue("WebRootUri", "");
            Logger.WithDebug("Using [{cyroRelLocalMachine}]WebRootUri={webRootUri}").Args(cyroRelLocalMachine.Name, webRootUri).Log();
            return webRootUri;
        }

        /// <summary>
        /// Returns null when the key or its Software parent is missing, or when the value is not a
        /// string.
        /// </summary>
        public string ReadBearerTokenFromCyroRelEnvironment(string environmentName)
        {
            using (var environmentKey = RegOpencyroRelCurrentEnvironmentCurrentUser(environmentName))
            {
                if (environmentKey == null)
                {
                    return null;
                }

                return environmentKey.GetValue("BearerToken") as string;
            }
        }

        /// <summary>
        /// The ?. makes a missing Software key yield null instead of throwing; both opens are
        /// read-only in the 32-bit view.
        /// </summary>
        private static RegistryKey RegOpencyroRelCurrentEnvironmentCurrentUser(string EnvironmentName)
        {
            return Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry32).OpenSubKey("Software")?.OpenSubKey($@"ZenneBex\cyroRel\Environment\{EnvironmentName}");
        }

        /// <summary>
        /// The key is created before deciding between set and delete, so clearing a token can leave
        /// an empty environment key behind. SetValue with a string stores a string value.
        /// </summary>
        public void SaveBearerTokenInCyroRelEnvironment(string environmentName, string encryptedBearerToken)
        {
            using (var environmentKey = RegCreatecyroRelCurrentEnvironmentCurrentUser(environmentName))
            {
                if (environmentKey != null)
                {
                    if (string.IsNullOrEmpty(encryptedBearerToken))
                    {
                        // This DeleteValue overload does nothing when the value does not exist.
                        environmentKey.DeleteValue("BearerToken", false);
                    }
                    else
                    {
                        environmentKey.SetValue("BearerToken", encryptedBearerToken);
                    }
                }
            }
        }

        /// <summary>
        /// CreateSubKey opens the key for writing, creating any missing path segments, and needs
        /// the writable Software key opened just before it.
        /// </summary>
        private static RegistryKey RegCreatecyroRelCurrentEnvironmentCurrentUser(string EnvironmentName)
        {
            return Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry32).OpenSubKey($@"Software", true)?.CreateSubKey($@"ZenneBex\cyroRel\Environment\{EnvironmentName}", true);
        }
    }
}
