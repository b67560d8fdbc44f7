using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Versioning;
using System.Timers;
using System.Xml.Serialization;
using cyroRel.API.Events;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Timer = System.Timers.Timer;

namespace cyroRel.API
{
    public class UnifyConfiguration
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.API.UnifyConfiguration");

        /// <summary>
        /// The verbatim names make ToString write "false" and "true", which matches the text of the
        /// older bool element.
        /// </summary>
        public enum AlternateMirrorMode
        {
            @false = 0,
            @true = 1,
            enabled = 2,
            disabled = 3
        }

		public string TempFolder;
        public static string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        /// <summary>
        /// Static initializers run in textual order, so AppDataPath must come before ConfigDirPath,
        /// and ConfigDirPath before ConfigFilePath. Otherwise Path.Combine receives null and the
        /// type initializer throws.
        /// </summary>
        public static string ConfigDirPath = Path.Combine(AppDataPath, OptionalEntropy);
        public const string ConfigFileName = "cyroRel.config";
        public static string ConfigFilePath = Path.Combine(ConfigDirPath, ConfigFileName);

        public const string UnifyServiceX = "/UnifyWCF.svc";
		public const string WebServiceX = "/NorneniaWCF.svc";
        public const string DefaultTempFolder = "%temp%";

        public const int DefaultWebserviceTimeoutSeconds = 300;

        public const string TempFolderName = "cyroRelTemp";

        /// <summary>
        /// Also names the config folder under AppData and is the entropy for Protect and Unprotect.
        /// Changing it moves the config file and leaves previously protected tokens unreadable.
        /// </summary>
        internal const string OptionalEntropy = "cyroRel";

        public const string DefaultLanguage = "de";

        private string _webRootUri;

        private string _environmentName;
        private bool isDefaultRegistryWithoutEnvironment;

        /// <summary>
        /// Key: EnvironmentAddress Name
        /// Value: EnvironmentAddress
        /// </summary>
        private Dictionary<string, EnvironmentAddress> _envAddresses;

        /// <summary>
        /// Realisiert den aktuellen Zugriff auf die Registry
        /// </summary>
        private static IConfigurationRegAccess _regAccess;
        private static Exception _regAccessError;

        public static bool FileWatcherIsStarted;
        public static readonly object FileWatcherLock = new object();

        private static FileSystemWatcher configFileWatcher;
        private static FileSystemWatcher cyroRelFolderWatcher;
        private static Timer configChanged;

        /// <summary>
        /// Static and shared by all instances. It holds the name active before the last
        /// EnvironmentName change, and the watcher compares a freshly loaded file against it.
        /// </summary>
        private static string _staticEnvironmentName;

        [XmlIgnore]
        private EnvironmentAddress _currentEnvironmentForTest;

        [SupportedOSPlatform("windows7.0")]
        static UnifyConfiguration()
        {
            // Assigned once here; the property has no setter.
            TokenInfoSerializerInstance = new TokenInfoSerializer(null);
        }

        private UnifyConfiguration()
        { }

        /// <summary>
        /// Created lazily on first access. If ConfigurationRegAccessUtils fails, the obsolete Win32
        /// access is tried. Once that fallback is in use, the stored error is logged again on every
        /// later access.
        /// </summary>
        private static IConfigurationRegAccess regAccess
        {
            get
            {
                if (_regAccess == null)
                {
                    try
                    {
                        // Cleared before each attempt, so only an error from the latest attempt is
                        // logged.
                        _regAccessError = null;
                        Extensions.EnsureCommonServiceInitialized();
                        var registryUtil = cyroRel.Common.Services.CommonService.RegistryUtil;
                        _regAccess = new ConfigurationRegAccessUtils(new cyroRel.Common.LogWrapper(log4net.LogManager.GetLogger("cyroRel.API.UnifyConfiguration.RegAccessUtils")), registryUtil);
                        _log.Debug("Initialized regAccess with " + _regAccess?.GetType().FormatValue());
                    }
                    catch (Exception ex)
                    {
                        _regAccessError = ex;
                        LogRegAccessError();
                        _regAccess = TryInitOldRegAccess();
                        if (_regAccess == null)
                        {
                            // Rethrows the exception from ConfigurationRegAccessUtils;
                            // TryInitOldRegAccess logs and swallows its own. _regAccess stays
                            // null, so the next access tries again.
                            throw;
                        }
                        _log.Warn("Initialized regAccess with OBSOLETE " + _regAccess.GetType().FormatValue());
                        return _regAccess;
                    }
                }
                LogRegAccessError();
                return _regAccess;
            }
        }

        private static void LogRegAccessError()
        {
            if (_regAccessError != null)
            {
                _log.Exception(_regAccessError, $"Could not initialize ConfigurationRegAccessUtils: {_regAccessError?.Message}");
            }
        }

        /// <summary>
        /// Kann Registry-Einträge chmod ignorieren -> Nicht mehr aktuell.
        /// </summary>
        /// <returns>ConfigurationRegAccessWin32 or null</returns>
        [SupportedOSPlatform("windows7.0")]
        [Obsolete("Uses Microsoft.Win32.Registry - use Configuration_RegAccessUtils instead!")]
        private static IConfigurationRegAccess TryInitOldRegAccess()
        {
            try
            {
                return new ConfigurationRegAccessWin32(new cyroRel.Common.LogWrapper(log4net.LogManager.GetLogger("cyroRel.API.UnifyConfiguration.RegAccessWin32")));
            }
            catch (Exception ex)
            {
                _log.Exception(ex, "Could not initialize obsolete ConfigurationRegAccessWin32: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Erstellt einen flachen Clone von der aktuellen Konfiguration, ohne den EnvironmentAddresses-Rest.
        /// 
        /// Eigentlich müssten auch die aktuellen URLs hier einfliessen, aber für die "uberschreiben" Funktion im CyrorelDialog ist dies unerheblich.
        /// </summary>
        public UnifyConfiguration Clone()
        {
            // Only these settings are copied. EnvironmentName, TempFolder, the URLs and the WCF
            // overrides start empty, and the clone reads its environments from the registry on
            // first use.
            return new UnifyConfiguration
                {
                    AlternateMirrorForLongPathNamesMode = AlternateMirrorForLongPathNamesMode,
                    IgnoreCompatibility = IgnoreCompatibility,
                    IgnoreTerminalSession = IgnoreTerminalSession,
                    Language = Language,
                    PreviewType = PreviewType,
                    WCFTracingEnabled = WCFTracingEnabled,
                    WebServiceTimeoutSeconds = WebServiceTimeoutSeconds
                };
        }

		/// <summary>
		/// Startet den Watcher für die gesamte Unify-Konfiguration und überwacht somit alle Änderungen
		/// </summary>
		public static void StartFileWatcher()
		{
            _log.MyInfo("called");
			// Unlocked pre-check. The re-check inside the lock keeps two callers from both
			// creating watchers.
			if (!FileWatcherIsStarted)
			{
                lock (FileWatcherLock)
                {
                    if (FileWatcherIsStarted)
                    {
                        _log.MyInfo("already watching ...");
                        return;
                    }
                    try
                    {
                        _log.MyInfo("start watching...");

                        //watch Directory first, because it maybe does not exist and should be created
                        if (!Directory.Exists(ConfigDirPath))
                        {
                            // Watches AppData for an entry named exactly like the config folder.
                            // Renaming something to that name also counts as creation.
                            cyroRelFolderWatcher = new FileSystemWatcher(AppDataPath, OptionalEntropy);
                            cyroRelFolderWatcher.Created += CyroRelFolderWatcher_Created;
                            cyroRelFolderWatcher.Renamed += CyroRelFolderWatcher_Created;
                            cyroRelFolderWatcher.EnableRaisingEvents = true;
                        }
                        else
                        {
                            StartConfigFileWatcher();
                        }
                        // Also set when only the folder watcher runs; the config watcher then
                        // starts from its Created or Renamed event. After an exception the flag
                        // stays false, so a later call tries again.
                        FileWatcherIsStarted = true;
                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex, "Initializing the file watchers");
                    }
                }
			}
		}

        private static void StartConfigFileWatcher()
        {
            configFileWatcher = new FileSystemWatcher(ConfigDirPath, ConfigFileName)
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.CreationTime
            };
            configFileWatcher.Changed += OnChanged;
            configFileWatcher.Created += OnChanged;
            // Each change event restarts this 1-second timer. For example, three events 200 ms
            // apart lead to one reload about 1 s after the last one. The timer must exist before
            // events are enabled below, so OnChanged never finds it null.
            configChanged = new Timer(1000);
            configChanged.Elapsed += ConfigChanged_Elapsed;
            configFileWatcher.EnableRaisingEvents = true;
        }

        private static void CyroRelFolderWatcher_Created(object sender, FileSystemEventArgs e)
        {
            // Turned off first, so further Created or Renamed events on the folder do not create
            // additional config-file watchers.
            cyroRelFolderWatcher.EnableRaisingEvents = false;
            try
            {
                StartConfigFileWatcher();
            }
            catch (Exception ex)
            {
                _log.Exception(ex, "Got event that the cyroRel Folder was created, but failed to create the configFileWatcher");
            }
        }

        private static void ConfigChanged_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer repeats by default; stopping it here makes each burst of changes
            // produce one check.
            configChanged?.Stop();
            _log.MyDebug("called");
            try
            {
                if (File.Exists(ConfigFilePath))
                {
                    _log.DebugFunc(() => $"config File Exists _staticEnvironmentName='{_staticEnvironmentName.ToStringEx()}'");
                    // Copied before LoadFromFile because deserializing EnvironmentName into the
                    // fresh instance runs its setter. That setter overwrites
                    // _staticEnvironmentName with the name just read from the file, so a
                    // comparison made afterwards would mostly see the file's own value on both
                    // sides.
                    var staticEnvironmentName = _staticEnvironmentName == null ? null : _staticEnvironmentName;
                    var config = LoadFromFile();
                    if (config != null && !string.Equals(staticEnvironmentName, config.EnvironmentName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _log.Debug("current Environment differs from the new one => publish FileWatcherChanged");
                        EventAggregatorService.Instance.EventAggregator.GetEvent<FileWatcherChanged>().Publish(config.EnvironmentName);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Exception(ex, "ConfigChanged_Elapsed");
            }
        }

        private static void OnChanged(object source, FileSystemEventArgs e)
        {
            _log.Debug("Reset wait timer, before fire ConfigChanged_Elapsed to check if the Environment was changed");
            configChanged.Stop();
            configChanged.Start();
        }

        /// <summary>
        /// Nur für cyroRel.UnifyTest.UnifyConfigurationTest, um einen Test zu vereinfachen.
        /// </summary>
        /// <param name="env">aktuelle Environment</param>
        internal void SetCurrentEnvironmentForTest(EnvironmentAddress env)
        {
            EnvironmentName = env?.Name;
            _currentEnvironmentForTest = env;
        }

        [XmlIgnore]
        public EnvironmentAddress CurrentEnvironment
        {
            get
            {
                if (_currentEnvironmentForTest != null)
                {
                    return _currentEnvironmentForTest;
                }
                // The EnvironmentName getter substitutes "default" for null or empty, so only an
                // unknown name reaches this fallback. Assigning the fallback goes through the
                // setter, which also updates _staticEnvironmentName.
                if (EnvironmentName == null || !EnvironmentAddresses.ContainsKey(EnvironmentName))
                {
                    _log.WarnFunc(() => "Configured EnvironmentName='" + EnvironmentName.ToStringEx() + "' was not found in the Registry! Will use the 'default' Environment!");
                    EnvironmentName = "default";
                    if (!EnvironmentAddresses.ContainsKey(EnvironmentName))
                    {
                        _log.Error("Missing 'default' Environment in the Registry!! One Environment must be named as 'default'!");
                    }
                }
                if (EnvironmentName != null && EnvironmentAddresses.TryGetValue(EnvironmentName, out EnvironmentAddress address))
                {
                    return address;
                }
                // Reached when "default" is missing as well. UnifyServiceUrl, WebServiceUrl and
                // ToString let this exception through.
                throw new ArgumentException($"Cannot find the EnvironmentName='{EnvironmentName.ToStringEx()}'" +
                    $" in all configured EnvironmentAddresses: {string.Join(", ", EnvironmentAddresses.Keys)}");
            }
        }

        /// <summary>
        /// Gibt eine Collection von allen vorhandenen EnvironmentAddresses zurück.
        /// 
        /// WICHTIG: Nur hier wird eine Initialisierung aktuell aufgerufen (wenn "noch nichts drin".
        /// Darum ist diese Methode auch etwas "eigensinnig" und sollte NIEMALS zum reinen LOGGEN von
        /// diesen Addressen dienen!!!
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, EnvironmentAddress> EnvironmentAddresses
        {
            get
            {
                // An empty dictionary counts as not loaded, so an empty registry result makes
                // every access read the registry again. Registry errors are logged and leave an
                // empty dictionary. This getter can also change EnvironmentName and the legacy
                // flag.
                if (_envAddresses == null || _envAddresses.Count == 0)
                {
                    _envAddresses = new Dictionary<string, EnvironmentAddress>();
                    try
                    {
                        var result = regAccess.LoadOrCreateCyroRelEnvironment();
                        _envAddresses = result.Item1;
                        // Item3 replaces EnvironmentName only when Item2 is true. Item4, when
                        // present, sets the flag that the WebRootUri setter checks.
                        if (result.Item2)
                        {
                            EnvironmentName = result.Item3;
                        }
                        if (result.Item4.HasValue)
                        {
                            isDefaultRegistryWithoutEnvironment = result.Item4.Value;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex);
                    }
                }
                return _envAddresses;
            }
        }

        /// <summary>
        /// Store the JWT bearer token in the registry as clear text JSON string.
        /// </summary>
        /// <param name="tokenInfo">tokenInfo containing the JWT bearer token and the expiration date</param>
        /// <returns>true if the the token was successfully saved in registry</returns>
        public bool SaveTokenInfo(TokenInfo tokenInfo)
        {
            try
            {
                var jsonString = TokenInfoSerializerInstance.ToJson(tokenInfo, true);
                regAccess.SaveBearerTokenInCyroRelEnvironment(EnvironmentName ?? "", jsonString);
                return true;
            }
            catch (Exception ex)
            {
                _log.Exception(ex, $"Failed to save {tokenInfo.ToString()}");
            }
            return false;
        }

        /// <summary>
        /// Reads the TokenInfo from the cyroRel registry
        /// </summary>
        /// <returns>Stored TokenInfo or <see cref="TokenInfo.Empty"/></returns>
        public TokenInfo ReadTokenInfo()
        {
            try
            {
                var tokenInfo = regAccess.ReadBearerTokenFromCyroRelEnvironment(EnvironmentName ?? "");
                // No stored value yields TokenInfo.Empty, and so does any read or parse exception.
                return tokenInfo == null ? TokenInfo.Empty : TokenInfoSerializerInstance.FromJson(tokenInfo);
            }
            catch (Exception ex)
            {
                _log.Exception(ex, "Failed to read the BearerToken");
            }
            return TokenInfo.Empty;
        }

        private static ITokenInfoSerializer TokenInfoSerializerInstance { get; }

        /// <summary>
        /// Speichert einen verschlüsselten bearerToken in der Registry (macht Windows-User-limitiertes encrypt mit dem "cyroRel"-Salt)
        /// </summary>
        /// <remarks>
        /// Moved 2025.2.11 to <see cref="TokenInfoSerializer.Protect"/>
        /// </remarks>
        /// <param name="bearerToken">Plaintext Bearer-JWT-Token</param>
        [SupportedOSPlatform("windows7.0")]
        [Obsolete("Will be removed 2026.3! Use SaveTokenInfo(TokenInfo)")]
        public bool SaveBearerToken(string bearerToken)
        {
            try
            {
                // A null or empty token stores null instead of protected text.
                string encryptedToken = string.IsNullOrEmpty(bearerToken) ? null : TokenInfoSerializer.Protect(bearerToken, OptionalEntropy, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                regAccess?.SaveBearerTokenInCyroRelEnvironment(EnvironmentName ?? "", encryptedToken);
                return true;
            }
            catch (Exception ex)
            {
                _log.Exception(ex, "Failed to save the bearerToken");
            }
            return false;
        }

        /// <summary>
        /// Liest einen verschlüsselten BearerToken aus der Registry.
        /// 
        /// WICHTIG: Drin bleiben in Encrypted-Form!!
        /// </summary>
        [SupportedOSPlatform("windows7.0")]
        [Obsolete("Will be removed 2026.3! Use ReadTokenInfo()")]
        public string ReadBearerToken()
        {
            var tokenInfo = ReadTokenInfo();
            // An empty token is returned as null.
            return string.IsNullOrEmpty(tokenInfo.Token) ? null : tokenInfo.Token;
        }

        /// <summary>
        /// Verschlüsselt einen String (auch für andere Anwendungen gedacht, Auflistung dort muss synchron sein!)
        /// </summary>
        /// <param name="stringToEncrypt">String der Verschlüsselt wird.</param>
        /// <param name="optionalEntropy">Was hier drin steht, muss auch beim entschlüsseln angegeben werden.</param>
        /// <param name="scope">Anwendungsbereich für die Verschlüsselung (ungenutzt)</param>
        [SupportedOSPlatform("windows7.0")]
        [Obsolete("Will be removed 2026.3! Moved to TokenInfoSerializer.Protect()")]
        internal static string Protect(string stringToEncrypt, string optionalEntropy, System.Security.Cryptography.DataProtectionScope scope)
        {
            return TokenInfoSerializer.Protect(stringToEncrypt, optionalEntropy, scope);
        }

        /// <summary>
        /// Entschlüsselt einen String (auch für andere Anwendungen gedacht, Auflistung dort muss synchron sein!)
        /// </summary>
        /// <param name="encryptedString">String der Entschlüsselt wird.</param>
        /// <param name="optionalEntropy">Was hier drin steht, muss auch beim verschlüsseln angegeben worden sein.</param>
        /// <param name="scope">Anwendungsbereich für die Verschlüsselung (ungenutzt)</param>
        [SupportedOSPlatform("windows7.0")]
        [Obsolete("Will be removed 2026.3! Moved to TokenInfoSerializer.Unprotect()")]
        internal static string Unprotect(string encryptedString, string optionalEntropy, System.Security.Cryptography.DataProtectionScope scope)
        {
            try
            {
                return TokenInfoSerializer.Unprotect(encryptedString, optionalEntropy, scope);
            }
            catch (Exception ex)
            {
                // A failure comes back as the exception type and message in place of the
                // plaintext, so the result is a string either way.
                return $"{ex.GetType()}: {ex.Message}";
            }
        }

        /// <summary>
        /// Returns The path from where files are cached during the session. Created if not exists yet.
        /// </summary>
        [XmlIgnore]
        public string CacheFolder
        {
            get
            {
                // Recomputed on every access and created if missing. Creation errors are logged
                // and the path is still returned. With TempFolder empty, "%temp%\cyroRelTemp"
                // expands to the user's temp folder plus "cyroRelTemp".
                var res = string.IsNullOrEmpty(TempFolder)
                    ? Environment.ExpandEnvironmentVariables(Path.Combine(DefaultTempFolder, TempFolderName))
                    : Environment.ExpandEnvironmentVariables(Path.Combine(TempFolder, TempFolderName));
                if (!Directory.Exists(res))
                {
                    try
                    {
                        Directory.CreateDirectory(res);
                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex, $"Create cacheFolder='{res}'");
                    }
                }
                return res;
            }
        }

		public string WebRootUri
		{
			get
			{
				return _webRootUri;
			}
			set
			{
				if (value != null && value.EndsWith("/"))
				{
					_webRootUri = value.Remove(value.Length - 1);
				}
				else
				{
					_webRootUri = value;
				}

                // update ServiceUrl and WebUrl even in legacy mode, where config in registry HKLM using Environment "cyroRel" without trailing "Addresses" 
				if (isDefaultRegistryWithoutEnvironment && EnvironmentAddresses.Count > 0 && !string.IsNullOrEmpty(_webRootUri))
				{
					try
					{
						EnvironmentAddresses["default"].WebUrl = _webRootUri;
						EnvironmentAddresses["default"].ServiceUrl = _webRootUri;
					}
					catch (Exception)
					{
					}
				}
			}
		}

        /// <summary>
        /// ServiceUrl of cyroRel.config is only for c# serialisation. Later it is represented between Environment-Tags
        /// </summary>
        [XmlElement("ServiceUrl")]
        public string ServiceUrlXml
        {
            // Always null, so XmlSerializer writes no ServiceUrl element. A value only flows in on
            // load, into the "CyrorelConfig" environment.
            get { return null; }
            set
            {
                if (value != null)
                {
                    // Reading EnvironmentAddresses here loads the registry first. Adding
                    // "CyrorelConfig" then makes the dictionary non-empty, so it is not reloaded
                    // later. The field is assigned directly, so _staticEnvironmentName stays
                    // unchanged.
                    if (!EnvironmentAddresses.ContainsKey("CyrorelConfig"))
                    {
                        var env = new EnvironmentAddress("default value (missing environment)", "CyrorelConfig", null);
                        env.ServiceUrl = value;
                        EnvironmentAddresses.Add(env.Name, env);
                        _environmentName = "CyrorelConfig";
                    }
                    else
                    {
                        EnvironmentAddresses["CyrorelConfig"].ServiceUrl = value;
                    }
                }
            }
        }

        /// <summary>
        /// WebUrl of cyroRel.config is only for c# serialisation. Later it is represented between Environment-Tags
        /// </summary>
        [XmlElement("WebUrl")]
        public string WebUrlXml
        {
            get { return null; }
            set
            {
                if (value != null)
                {
                    // Shares the "CyrorelConfig" entry with ServiceUrlXml; whichever element is
                    // read first creates it.
                    if (!EnvironmentAddresses.ContainsKey("CyrorelConfig"))
                    {
                        var env = new EnvironmentAddress("default value (missing environment)", "CyrorelConfig", null);
                        env.WebUrl = value;
                        EnvironmentAddresses.Add(env.Name, env);
                        _environmentName = "CyrorelConfig";
                    }
                    else
                    {
                        EnvironmentAddresses["CyrorelConfig"].WebUrl = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the UnifyServiceUrl based on the current Environment.
        /// </summary>
        [XmlIgnore]
        public string UnifyServiceUrl
        {
            get
            {
                // A non-empty UnifyWcf overrides the environment. Reading CurrentEnvironment below
                // may load the registry or throw.
                if (!string.IsNullOrEmpty(UnifyWcf))
                {
                    return UnifyWcf;
                }
                if (string.IsNullOrEmpty(CurrentEnvironment.ServiceUrl))
                {
                    return string.Empty;
                }

                return BuildUrl(CurrentEnvironment.ServiceUrl, UnifyServiceX);
            }
        }

        private string BuildUrl(string textUrl, string serviceName)
        {
            return textUrl + serviceName;
        }

        /// <summary>
        /// Gets the WebServiceUrl based on the current Environment.
        /// </summary>
        [XmlIgnore]
        public string WebServiceUrl
        {
            get
            {
                // A non-empty NorneniaWcf overrides the environment. Otherwise the address is built
                // from ServiceUrl, not from WebUrl.
                if (!string.IsNullOrEmpty(NorneniaWcf))
                {
                    return NorneniaWcf;
                }
                if (string.IsNullOrEmpty(CurrentEnvironment.ServiceUrl))
                {
                    return string.Empty;
                }

                return BuildUrl(CurrentEnvironment.ServiceUrl, WebServiceX);
            }
        }

        /// <summary>
        /// Needed, since serializer can not create a Dictionary&lt;string, WcfEndpoint&gt;.
        /// </summary>
        public string NorneniaWcf { get; set; }

        /// <summary>
        /// Needed, since serializer can not create a Dictionary&lt;string, WcfEndpoint&gt;.
        /// </summary>
        public string UnifyWcf { get; set; }

        public bool WCFTracingEnabled { get; set; }

        public bool IgnoreCompatibility { get; set; }

        public int WebServiceTimeoutSeconds { get; set; }

        public bool IgnoreTerminalSession { get; set; }

        public PreviewType PreviewType { get; set; }

        [XmlIgnore]
        [Obsolete("Replaced by AlternateMirrorForLongPathNamesMode. Will be removed after 2024.1!")]
        public bool AlternateMirrorForLongPathNames
        {
            get
            {
                switch (AlternateMirrorForLongPathNamesMode)
                {
                    case AlternateMirrorMode.@true:
                    case AlternateMirrorMode.enabled:
                        return true;

                    case AlternateMirrorMode.@false:
                    case AlternateMirrorMode.disabled:
                        return false;

                    default:
                        return false;
                }
            }
            set
            {
                AlternateMirrorForLongPathNamesMode = value ? AlternateMirrorMode.@true : AlternateMirrorMode.@false;
            }
        }

        /// <summary>
        /// Serialized under the old element name, so files written through the bool property load
        /// into the enum.
        /// </summary>
        [XmlElement(nameof(AlternateMirrorForLongPathNames))]
        public string AlternateMirrorForLongPathNamesModeXml
        {
            get { return AlternateMirrorForLongPathNamesMode.ToString(); }
            set
            {
                // Parsing ignores case, so "True" from an older file maps to @true. Numeric text
                // also parses, even an undefined value such as "7", which the bool getter reports
                // as false. Any other text becomes @false.
                if (Enum.TryParse<AlternateMirrorMode>(value, true, out AlternateMirrorMode mode))
                {
                    AlternateMirrorForLongPathNamesMode = mode;
                }
                else
                {
                    AlternateMirrorForLongPathNamesMode = AlternateMirrorMode.@false;
                }
            }
        }

        [XmlIgnore]
        public AlternateMirrorMode AlternateMirrorForLongPathNamesMode { get; set; }

        /// <summary>
        /// The current active EnvironmentName or "default" initially.
        /// </summary>
        public string EnvironmentName
        {
            get
            {
                // Empty is replaced by "default" and stored, so after the first read the setter
                // takes its else branch.
                if (String.IsNullOrEmpty(_environmentName))
                    _environmentName = "default";
                _log.MyDebug($"auto selected: {_environmentName.FormatValue()}");
                return _environmentName;
            }
            set
            {
                if (string.IsNullOrEmpty(_environmentName))
                {
                    // The first assignment on an instance records the new value; later assignments
                    // record the name that was active before. This field is static, so every
                    // instance updates it, including the ones built by LoadFromFile.
                    _staticEnvironmentName = value;
                }
                else
                {
                    _staticEnvironmentName = _environmentName;
                }
                _environmentName = value;
                _log.MyDebug($"selected: {_environmentName.FormatValue()}");
            }
        }

        public string SkypeFolderName { get; set; }

        public string Language { get; set; }

        #region XML Serialisierung

        /// <summary>
        /// Speichert die Konfigurationsdatei in den typischen Pfad.
        /// </summary>
        /// <returns>true wenn diese gespeichert werden konnte.</returns>
        public bool SaveSettings()
        {
            return Save(ConfigFilePath);
        }

        public void Save()
        {
            Save(ConfigFilePath);
        }

        /// <summary>
        /// Speichert die Konfigurationsdatei in den gewünschten Pfad.
        /// </summary>
        /// <param name="filepath">gewünschter Speicherpfad</param>
        /// <returns>true wenn erfolgreich</returns>
        public bool Save(string filepath)
        {
            _log.DebugFunc(() => $"Save filepath='{filepath.ToStringEx()}'");
            // Defaults are stripped before writing and restored only after a successful write; on
            // failure the stripped values stay in place. Saving to ConfigFilePath also fires the
            // file watcher.
            ClearDefaultValues();
            try
            {
                var directoryName = Path.GetDirectoryName(filepath);
                if (directoryName != null)
                {
                    Directory.CreateDirectory(directoryName);
                }

                var serializer = new XmlSerializer(typeof(UnifyConfiguration));
                // FileMode.Create truncates an existing file. FileShare.Read here, together with
                // the loader's FileShare.Write, lets the watcher's LoadFromFile read the file
                // while this handle is still open.
                using (var wr = new FileStream(filepath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                {
                    serializer.Serialize(wr, this);
                }
            }
            catch (Exception ex)
            {
                _log.Exception(ex, $"Save filepath='{filepath}'");
                return false;
            }
            LoadDefaultValues();
            _log.DebugFunc(() => "Save finished");
            return true;
        }

        /// <summary>
        /// Lädt die Konfigurationsdatei aus dem typischen Pfad
        /// </summary>
        /// <returns>Konfigurationsdatei</returns>
        public static UnifyConfiguration LoadFromFile()
        {
            return LoadFromFile(ConfigFilePath);
        }

        /// <summary>
        /// Lädt eine Konfigurationsdatei aus einem gewünschten Pfad
        /// </summary>
        /// <param name="filepath">typischer Dateipfad</param>
        /// <returns>Konfigurationsdatei</returns>
        public static UnifyConfiguration LoadFromFile(string filepath)
        {
            _log.DebugFunc(() => $"LoadFromFile filepath='{filepath.ToStringEx()}'");
            var config = new UnifyConfiguration();
            var loadError = false;
            try
            {
                // A missing file is not an error; the new instance then only receives the defaults
                // below.
                if (File.Exists(filepath))
                {
                    var serializer = new XmlSerializer(typeof(UnifyConfiguration));

                    // Sharing Write and Delete lets this read succeed while Save or another
                    // process holds the file open for writing.
                    using (var wr = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete))
                    {
                        // Deserialization runs the property setters, so it can load the registry
                        // through EnvironmentAddresses and change _staticEnvironmentName.
                        config = ((UnifyConfiguration)serializer.Deserialize(wr)) ?? new UnifyConfiguration();
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Exception(ex);
                loadError = true;
            }

            // An upgraded value is written back only when deserialization did not throw, so an
            // unreadable file is not replaced by a fresh configuration.
            if (UpgradeObsoleteValues(config) && !loadError)
            {
                // Save after upgrading
                config.Save(filepath);
            }

            config.LoadDefaultValues();
            _log.DebugFunc(() => $"LoadFromFile returning config='{config.ToStringEx()}'");
            return config;
        }

        private static bool UpgradeObsoleteValues(UnifyConfiguration config)
        {
            if (config?.PreviewType == PreviewType.Legacy)
            {
                _log.InfoFunc(() => $"LoadFromFile: Obsolete PreviewType={PreviewType.Legacy} upgraded to {PreviewType.WebBrowser}");
                config.PreviewType = PreviewType.WebBrowser;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Löscht Default-Werte um sie nicht in die Konfigurationsdatei zu speichern, um die Einträge
        /// möglichst kurz zu halten.
        /// </summary>
        private void ClearDefaultValues()
        {
            _log.DebugFunc(() => $"ClearDefaultValues called");
            // The timeout is not removed but raised to at least 300: 120 is written as 300, and
            // 600 stays. Language is compared case-sensitively, so only exactly "de" is written as
            // empty.
            if (WebServiceTimeoutSeconds < DefaultWebserviceTimeoutSeconds)
            {
                WebServiceTimeoutSeconds = DefaultWebserviceTimeoutSeconds;
            }
            if (string.Equals(Language, DefaultLanguage))
            {
                Language = string.Empty;
            }
            _log.DebugFunc(() => $"ClearDefaultValues finished");
        }

        /// <summary>
        /// Belegt Default-Werte
        /// </summary>
        private void LoadDefaultValues()
        {
            _log.DebugFunc(() => $"LoadDefaultValues called");
            // Values below 300 become 300, including 0 from a file without the element.
            if (WebServiceTimeoutSeconds < DefaultWebserviceTimeoutSeconds)
            {
                WebServiceTimeoutSeconds = DefaultWebserviceTimeoutSeconds;
            }
            if (string.IsNullOrEmpty(Language))
            {
                Language = DefaultLanguage;
            }
            _log.DebugFunc(() => $"LoadDefaultValues finished");
        }

        #endregion

        /// <summary>
        /// Reading these properties has side effects. CacheFolder may create a directory, and the
        /// URL properties may load the registry, switch EnvironmentName to "default" or throw
        /// ArgumentException.
        /// </summary>
        public override string ToString()
		{
			return $"{nameof(UnifyConfiguration)}" +
                $": CacheFolder='{CacheFolder.ToStringEx()}'" +
				$", WebRootUri='{WebRootUri.ToStringEx()}'" +
				$", UnifyServiceUrl='{UnifyServiceUrl.ToStringEx()}'" +
				$", WebServiceUrl='{WebServiceUrl.ToStringEx()}'" +
				$", NorneniaWcf='{NorneniaWcf.ToStringEx()}'" +
                $", UnifyWcf='{UnifyWcf.ToStringEx()}'" +
				$", WCFTracingEnabled='{WCFTracingEnabled}'" +
				$", IgnoreCompatibility='{IgnoreCompatibility}'" +
				$", WebServiceTimeoutSeconds='{WebServiceTimeoutSeconds}'" +
				$", WebUrlXml='{WebUrlXml.ToStringEx()}'" +
				$", SkypeFolderName='{SkypeFolderName.ToStringEx()}'" +
				$", Language='{Language.ToStringEx()}'" +
				", OverwriteDownloadFiles=''" +
				$", TempFolder='{TempFolder.ToStringEx()}'" +
				$", EnvironmentName='{EnvironmentName}'" +
				$", ServiceUrlXml='{ServiceUrlXml}'" +
				$", IgnoreTerminalSession='{IgnoreTerminalSession}'" +
				$", AlternateMirrorForLongPathNames='{AlternateMirrorForLongPathNamesMode}'" +
				"";
		}
	}
}
