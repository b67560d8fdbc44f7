/*
 * Reads the application's environment list from the local-machine registry and stores a per-user
 * bearer token for each environment. All registry access goes through the injected IRegistryUtil
 * and IRegistryKey abstractions. LoadOrCreateCyroRelEnvironment turns each subkey of the
 * machine-wide Environment key into an EnvironmentAddress with normalized URLs, and selects one
 * only when exactly one exists. If that key is absent, it builds a single default environment from
 * the WebRootUri value instead. The bearer-token methods address a current-user key named after
 * the environment in the 32-bit view, and an empty token means delete.
 */
using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Linq;

using cyroRel.Registry;
using cyroRel.Utils;

namespace cyroRel.API
{
    public class ConfigurationRegAccessUtils : IConfigurationRegAccess
    {
        public ConfigurationRegAccessUtils(ILogger logger, IRegistryUtil registryUtil)
        {
            Logger = logger;
            RegistryUtil = registryUtil;
        }

        private ILogger Logger { get; }
        private IRegistryUtil RegistryUtil { get; }

        /// <summary>
        /// The tuple carries, in order: the environments keyed by Name, whether one environment was
        /// selected, that environment's name, and a flag. The flag is true only when the default
        /// environment was built, and null when environments were read from the registry.
        /// </summary>
        public (Dictionary<string, EnvironmentAddress>, bool b1WafAuth, string defaultEnvironmentName, bool? disableDataAccess) LoadOrCreateCyroRelEnvironment()
        {
            Dictionary<string, EnvironmentAddress> environments;
            bool envFound;
            string envName;
            bool? saveToFile;

            var environmentsBasePath = GetCyroRelEnvironmentBasePath();
            Logger.WithDebug("Reading environments from {environmentsBasePath}").Args(environmentsBasePath.GetRegEditPath(false)).Log();

            // The key is opened read-only, and a null result means the Environment key does not
            // exist; only that case creates a default environment. An existing but empty key
            // yields zero environments and no selection.
            using (var environmentsBaseKey = RegistryUtil.OpenExistingKey(environmentsBasePath, RegistryView.Default, false))
            {
                if (environmentsBaseKey != null)
                {
                    saveToFile = null;
                    environments = LoadEnvironments(environmentsBaseKey);

                    // Exactly one environment is auto-selected; with none or several, the caller
                    // gets the full dictionary, no selection and a null name.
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

                    // If this machine key is missing, GetDefaultWebRootUri receives null and the
                    // default environment's web and service URLs become null.
                    var cyroRelLocalMachinePath = RegOpencyroRelLocalMachine();
                    using (var cyroRelLocalMachineKey = RegistryUtil.OpenExistingKey(cyroRelLocalMachinePath, RegistryView.Default, false))
                    {

                        string webUrl = FixWebUrl(GetDefaultWebRootUri(cyroRelLocalMachineKey));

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

        /// <summary>
        /// Builds one EnvironmentAddress per subkey from the full key path, the subkey name and the
        /// key's unnamed default value. It then fills the four URLs through FixUrl and reads
        /// ForceClientMode as a raw string. Subkeys that fail to open are skipped, and non-string
        /// values become null. Dictionary.Add throws if two environments share a Name.
        /// </summary>
        private Dictionary<string, EnvironmentAddress> LoadEnvironments(IRegistryKey key)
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

        private string FixUrl(IRegistryKey envKey, string key)
        {
            string input = null;
            string result = null;
            try
            {
                input = envKey.GetValue(key) as string;
                result = input?.Trim();
                if (result?.EndsWith('/') == true)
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

        /// <summary>
        /// Returns null when the machine key is missing and an empty string when it has no
        /// WebRootUri value.
        /// </summary>
        private string GetDefaultWebRootUri(IRegistryKey cyroRelLocalMachine)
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
        /// Same trim and single trailing-slash removal as FixUrl; null and empty input come back
        /// unchanged.
        /// </summary>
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
        /// A 32-bit process (pointer size 4) uses the plain Software path, while a 64-bit process
        /// names Wow6432Node explicitly. On 64-bit Windows, both therefore reach the 32-bit
        /// registry location.
        /// </summary>
        private static RegistryPath RegOpencyroRelLocalMachine()
        {
            if (IntPtr.Size == 4)
            {
                return new RegistryPath(RegistryHive.LocalMachine, @"Software\ZenneBex\cyroRel");
            }
            else
            {
                return new RegistryPath(RegistryHive.LocalMachine, @"Software\Wow6432Node\ZenneBex\cyroRel");
            }
        }

        private static RegistryPath GetCyroRelEnvironmentBasePath()
        {
            if (IntPtr.Size == 4)
            {
                return new RegistryPath(RegistryHive.LocalMachine, @"Software\ZenneBex\cyroRel\Environment");
            }
            else
            {
                return new RegistryPath(RegistryHive.LocalMachine, @"Software\Wow6432Node\ZenneBex\cyroRel\Environment");
            }
        }

        /// <summary>
        /// The path is built before the null check, so a null or empty environmentName throws
        /// ArgumentNullException even when RegistryUtil is null.
        /// </summary>
        public string ReadBearerTokenFromCyroRelEnvironment(string environmentName)
        {
            var relativeBearerTokenPath = GetCyroRelEnvironmentPath(environmentName);
            var bearerTokenValue = BearerTokenValueName;

            if (RegistryUtil == null)
            {
                Logger.WithWarning("Cannot read bearer token from {path}/{valueName}: No registry getter available!")
                    .Args(relativeBearerTokenPath.GetRegEditPath(true), bearerTokenValue)
                    .Log();
                return null;
            }

            return RegistryUtil.GetStringValue(Logger, relativeBearerTokenPath, bearerTokenValue, RegistryView.Registry32);
        }

        /// <summary>
        /// A null or empty token removes the BearerToken value, doing nothing if the environment
        /// key is absent. Any other token opens or creates the key for writing and stores it as a
        /// string value. Each branch logs a warning and returns when RegistryUtil is null.
        /// </summary>
        public void SaveBearerTokenInCyroRelEnvironment(string environmentName, string encryptedBearerToken)
        {
            var relativeBearerTokenPath = GetCyroRelEnvironmentPath(environmentName);
            var bearerTokenValue = BearerTokenValueName;

            if (string.IsNullOrEmpty(encryptedBearerToken))
            {
                if (RegistryUtil == null)
                {
                    Logger.WithWarning("Cannot delete bearer token in {path}/{valueName}: No registry setter available!")
                        .Args(relativeBearerTokenPath.GetRegEditPath(true), bearerTokenValue)
                        .Log();
                    return;
                }

                using (var environmentKey = RegistryUtil.OpenExistingKey(relativeBearerTokenPath, RegistryView.Registry32, true))
                {
                    if (environmentKey != null)
                    {
                        environmentKey.DeleteValue(bearerTokenValue, false);
                    }
                }
            }
            else
            {
                if (RegistryUtil == null)
                {
                    Logger.WithWarning("Cannot save bearer token in {path}/{valueName}: No registry setter available!")
                        .Args(relativeBearerTokenPath.GetRegEditPath(true), bearerTokenValue)
                        .Log();
                    return;
                }

                using (var environmentKey = RegistryUtil.OpenOrCreateKey(relativeBearerTokenPath, RegistryView.Registry32, true))
                {
                    if (environmentKey == null)
                    {
                        return;
                    }

                    environmentKey.SetValue(bearerTokenValue, encryptedBearerToken, RegistryValueKind.String);
                }
            }
        }

        /// <summary>
        /// The per-user layout mirrors the machine-wide one but has no Wow6432Node segment; callers
        /// select the 32-bit view with RegistryView.Registry32 instead.
        /// </summary>
        private RegistryPath GetCyroRelEnvironmentPath(string environmentName)
        {
            if (string.IsNullOrEmpty(environmentName))
            {
                throw new ArgumentNullException(nameof(environmentName));
            }
            return new RegistryPath(RegistryHive.CurrentUser, $@"Software\ZenneBex\cyroRel\Environment\{environmentName}");
        }

        private string BearerTokenValueName { get { return "BearerToken"; } }

    }
}
