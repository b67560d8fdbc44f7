namespace Nornenia.Config {
    using Nornenia.Archive;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using cyroRel.Archive.API.Utils;

    /// <summary>
    /// Generic class to load app.config.
    ///   Config elements, they syntax is:
    ///   element.name.attribute.attribute: value
    ///   Internally [] is used instead of "."
    ///   Syntax:
    ///     element[name][val][attribute]=[value]
    ///   Example:
    ///     element[first][sec][something]=xxx
    ///   xml:
    ///   <element name = "first" val="sec" somethimg="xxx">
    ///   Element value: it is a gettext to the xml element from element down to the end.
    ///   Example:
    ///   element.xxx.yyy.zzz.text: Text for zzz elemement
    /// </summary>
    public partial class NorneniaConfigLoader<ConfigSection> where ConfigSection : NorneniaConfigSectionBase, new() {
        private FileSystemWatcher configFileWatcher;
        private string _fileName = null;
        private Configuration config = null;
        private static bool disableConfigFileWatch = false;
        [ThreadStatic]
        private static bool resolvingOhSqlServer;
        public delegate void ConfigChangedEvt();
        private ConfigChangedEvt configChanged = null;
        private readonly ILogger log = Serilog.Log.ForContext(Serilog.Core.Constants.SourceContextPropertyName, "NorneniaConfigLoader", false);

        /// <summary>
        /// The shared resolver is attached once per closed generic type and is never removed.
        /// </summary>
        static NorneniaConfigLoader() {
            //  ensure assembly has been resolved.
            AppDomain.CurrentDomain.AssemblyResolve += LegacyAssemblyResolver.AssemblyResolve;
        }

        public NorneniaConfigLoader() { }

        /// <summary>
        /// Overloaded constructor which sets the AppSettingsJsonPath property at create time
        /// </summary>
        /// <param name="appSettingsJsonPath"></param>
        /// <added>06/03/2019</added>
        public NorneniaConfigLoader(string appSettingsJsonPath) { this.AppSettingsJsonPath = appSettingsJsonPath; }

        /// <summary>
        /// Notify change on file.
        /// </summary>
        public event ConfigChangedEvt ConfigChanged {
            // Lock-free add: the combined delegate is published only if no other thread changed
            // the field in the meantime. Otherwise the loop retries with the newer value, so
            // concurrent subscribers are never lost.
            add {
                ConfigChangedEvt a = this.configChanged;
                ConfigChangedEvt b;
                do {
                    b = a;
                    ConfigChangedEvt combined = (ConfigChangedEvt) System.Delegate.Combine(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.configChanged, combined, b);
                } while (a != b);
            }
            // This mirrors add. Removing a handler that is not subscribed leaves the list
            // unchanged, and removing the last one sets the field to null.
            remove {
                ConfigChangedEvt a = this.configChanged;
                ConfigChangedEvt b;
                do {
                    b = a;
                    ConfigChangedEvt remaining = (ConfigChangedEvt) System.Delegate.Remove(b, value);
                    a = System.Threading.Interlocked.CompareExchange(ref this.configChanged, remaining, b);
                } while (a != b);
            }
        }

        /// <summary>
        /// Load nornenia configuration.
        /// </summary>
        /// <param name="configFile">Config file (config) lookup format.</param>
        /// <returns>ConfigSection.</returns>
        public ConfigSection Load(string configFile) { return this.LoadIntern(configFile, false, false); }

        /// <summary>
        /// Gets a optional path to the AppSettingJsonPath, used for resolving macros
        /// </summary>
        /// <added>06/03/2019</added>
        public string AppSettingsJsonPath { get; private set; } = null;

        /// <summary>
        /// Load nornenia configuration from a given file
        /// </summary>
        /// <param name="configFile">Full path to the config file, can contain env variables like %DARWIN_ROOT%</param>
        /// <returns>Loaded setttings</returns>
        public static ConfigSection LoadFromFile(string configFile) {
            NorneniaConfigLoader<ConfigSection> confLoader = new NorneniaConfigLoader<ConfigSection>();
            confLoader.Load(configFile);
            ConfigSection section = confLoader.NorneniaSection;
            // This loader never adds a section, so a file without the section is reported to the
            // caller instead of returning null.
            if (section == null) {
                var sectionName = NorneniaConfigSectionName.GetSectionNameForClass(typeof(ConfigSection));
                throw new ArgumentException($"Config file found at '{configFile}', but doesn't contain requested section '{sectionName}'", nameof(configFile));
            }
            return section;
        }

        /// <summary>
        /// Load nornenia configuration.
        /// </summary>
        /// <param name="configFile">Configuration file.</param>
        /// <param name="addIfNotFound">Add new section if not found, see NorneniaSection property. Main caller should set this to false.</param>
        /// <returns>ConfigSection.</returns>
        public ConfigSection Load(string configFile, bool addIfNotFound) {
            return this.LoadIntern(configFile, addIfNotFound, false);
        }

        /// <summary>
        /// Load nornenia configuration and watch if file changed.
        /// </summary>
        /// <param name="configFile">Config file (config) lookup format.</param>
        /// <returns>ConfigSection.</returns>
        public ConfigSection LoadAndWatch(string configFile) { return this.LoadIntern(configFile, false, true); }

        /// <summary>
        /// Load nornenia configuration and wathc if file changed.
        /// </summary>
        /// <param name="configFile">Config file (config) lookup format.</param>
        /// <param name="addIfNotFound">Add section if not found.</param>
        /// <returns>ConfigSection.</returns>
        public ConfigSection LoadAndWatch(string configFile, bool addIfNotFound) { return this.LoadIntern(configFile, addIfNotFound, true); }

        //  fix assembly on legacy issue
        private static Assembly AssemblyResolve(object sender, ResolveEventArgs args) {
            AssemblyName asmName = new AssemblyName(args.Name);
            byte[] publicKeyToken = asmName.GetPublicKeyToken();
            // Only requests without a public key token are redirected. Strong-named requests fall
            // through to null and are left to normal binding.
            bool isNotStrongNamed =
                (null == publicKeyToken) || (0 == publicKeyToken.Length);

            if ((string.Equals(asmName.Name, "nornenia.utils", StringComparison.InvariantCultureIgnoreCase) ||
             string.Equals(asmName.Name, "pamutils", StringComparison.InvariantCultureIgnoreCase)) &&
                isNotStrongNamed) {

                return typeof(cyroRel.Archive.API.Utils.LegacyAssemblyResolver).Assembly;
            }
            else
                if (string.Equals(asmName.Name, "subsonic.common", StringComparison.InvariantCultureIgnoreCase) &&
                    isNotStrongNamed) {

                // Both of these names are answered with the same assembly.
                return Assembly.Load("ohsqlserver");
            }
            else
                        if (string.Equals(asmName.Name, "ohsqlserver", StringComparison.InvariantCultureIgnoreCase) &&
                            isNotStrongNamed && !resolvingOhSqlServer) {

                resolvingOhSqlServer = true;
                try {
                    return Assembly.Load("ohsqlserver");
                } finally {
                    resolvingOhSqlServer = false;
                }
            }
            // Returning null lets other AssemblyResolve handlers, or normal failure, take over.
            return null;
        }

        /// <summary>
        /// Combine absolut paths.
        /// If a relative path is given, the absolut path is calculated from baseConfigFile (configFile is relative to baseConfigFile)
        /// </summary>
        public static string MakePathAbsolut(string configFile, string baseConfigFile) {
            if (!string.IsNullOrEmpty(configFile)) {
                // Environment variables are expanded only when a '%' is present, for example
                // %DARWIN_ROOT%\app.config.
                if (configFile.Contains("%")) { configFile = Environment.ExpandEnvironmentVariables(configFile); }
                if (!Path.IsPathRooted(configFile)) {
                    if (string.IsNullOrEmpty(baseConfigFile)) {
                        // A relative path with no base file is resolved against the application's
                        // own configuration file directory.
#if NETFRAMEWORK
                        baseConfigFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
#else
                        baseConfigFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
#endif
                    }
                    configFile = Path.Combine(Path.GetDirectoryName(baseConfigFile), configFile);
                    // GetFullPath collapses segments such as "..\", so equal files give equal
                    // strings for the loop check.
                    configFile = Path.GetFullPath(configFile);
                }
                return configFile;
            }
            // A null or empty path is returned unchanged, and the caller then opens the default
            // exe configuration.
            return configFile; // if string is null or empty, return the original
        }

        /// <summary>
        /// Retrieve node (xpath) from json file.
        /// </summary>
        /// <param name="jsonFile">Full file path to json file.</param>
        /// <param name="key">Key or keys separated by |, will return first found key (order will be config key order, not files)</param>
        /// <returns>Key value or null if key is not found.</returns>
        private string FromJson(string jsonFile, string key) {
            try {
                string json = File.ReadAllText(jsonFile);
                using (
                    var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {

                    // DataContractJsonSerializer's reader exposes the JSON as XML under an element
                    // named root; each property becomes an element of its name, or an item element
                    // whose item attribute holds a name that is no valid XML name. That lets XPath
                    // select the entries of the appSettings object by their key.
                    var reader = JsonReaderWriterFactory.CreateJsonReader(stream, new XmlDictionaryReaderQuotas());
                    var root = new XmlDocument();
                    root.Load(reader);

                    // Keys are tried in the order given in the key string, and the first match
                    // wins. Empty pieces, such as those from "a||b", are skipped.
                    foreach (var p in key.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)) {
                        var node = root.SelectSingleNode("/root/appSettings/*[local-name() = '" + p + "' or @item = '" + p + "']");
                        if (node != null) {
                            return node.InnerText;
                        }
                    }
                    return null;
                }
            } catch (Exception e) {
                log?.Warn(jsonFile + " [" + key + "]", e);
                return null;
            }
        }

        /// <summary>
        /// Internal load.
        /// </summary>
        /// <param name="configFile">Config file (config) lookup format.</param>
        /// <param name="addIfNotFound">Add section if not found.</param>
        /// <param name="watch">Add file watcher</param>
        /// <param name="alreadyParsedConfigFiles">List of already parsed files</param>
        /// <returns>ConfigSection.</returns>
        private ConfigSection LoadIntern(string configFile, bool addIfNotFound, bool watch, List<string> alreadyParsedConfigFiles = null) {
            log?.Info(string.Format("ConfigLoader ({0}), Loading and parsing the section '{1}'. AddIfNotFound={2} Watch={3}",
                                this.GetHashCode(), configFile, addIfNotFound, watch));
            // handle macros
            if (!string.IsNullOrEmpty(configFile)) {
                // The JSON swap happens only when both a path key is set and the file ends in
                // .json. If the key is missing or the read fails, FromJson returns null and the
                // JSON file name is used as given.
                if (!string.IsNullOrEmpty(AppSettingsJsonPath)) {
                    if (configFile.EndsWith(".json", StringComparison.InvariantCultureIgnoreCase)) {
                        var test = FromJson(configFile, AppSettingsJsonPath);
                        if (!string.IsNullOrEmpty(test)) {
                            if (!Path.IsPathRooted(test)) {
                                // A relative path found in the JSON file is taken relative to the
                                // JSON file's directory.
                                test = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(configFile), test));
                            }
                            log?.Info(
                                string.Format(
                                "ConfigLoader ({0}), Replacing json file '{1}' with file '{2}'.",
                                this.GetHashCode(),
                                configFile,
                                test));
                            configFile = test;
                        }
                    }
                }
            }

            // These fields are reset before the open, so after a failed load Loaded reports false.
            // The file name is first set to the requested name and later replaced by
            // config.FilePath.
            _fileName = configFile;
            config = null;

            // catch assembly resolving issues
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
            try {
                if (!string.IsNullOrEmpty(configFile)) {
                    ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                    configFile = MakePathAbsolut(configFile, null);
                    map.ExeConfigFilename = configFile;
                    // The open is retried through GetReaderWriterLock with the arguments 5 and
                    // 100, so a brief lock on the file from another writer does not fail the load
                    // at once.
                    this.config = GetReaderWriterLock(() => ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None), 5, 100);
                } else {
                    this.config = GetReaderWriterLock(() => ConfigurationManager.OpenExeConfiguration(""), 5, 100);
                }
                ConfigSection section = (ConfigSection) config.GetSection(GetSectionName());
                if (section == null) {
                    if (addIfNotFound) {
                        section = new ConfigSection();
                        config.Sections.Add(GetSectionName(), section);
                    }
                } else
                {
                    if (string.IsNullOrEmpty(configFile))
                    {
                        // With no file given, the default exe configuration was opened. The
                        // section's own source file becomes the base for resolving relative links
                        // and the first entry in the loop check.
                        configFile = section.ElementInformation.Source;
                    }
                    // The first call starts the chain with the current file. Recursive calls pass
                    // the same list on, so every file visited along one chain of links is checked.
                    var previouslyLoadedConfigSource = (alreadyParsedConfigFiles == null)
                        ? new List<string>() { configFile }
                        : alreadyParsedConfigFiles;

                    if (!string.IsNullOrEmpty(section.ExternalFile))
                    {
                        // A relative ExternalFile is resolved against the directory of the file
                        // that names it, not against the application's configuration file.
                        string nextConfigFileToLoadFrom = NorneniaConfigLoader<ConfigSection>.MakePathAbsolut(section.ExternalFile, configFile);
                        // Paths are compared without regard to case, so a link back to any file
                        // already in the chain, in any casing, counts as a loop and raises
                        // ConfigurationErrorsException instead of recursing without end.
                        if (previouslyLoadedConfigSource.FindIndex(ce => string.Equals(ce, nextConfigFileToLoadFrom, System.StringComparison.OrdinalIgnoreCase)) >= 0)
                        {
                            log?.Info(string.Format(
                                "ConfigLoader ({0}), Cyclic external config file loading. First file: '{1}'. Current file '{2}'. Already parsed/processed files: {3}.",
                                              this.GetHashCode(),
                                              configFile,
                                              nextConfigFileToLoadFrom,
                                              string.Join(",", previouslyLoadedConfigSource)));

                            throw new ConfigurationErrorsException("Cyclic external config file loading. First file: "+ string.Join(",", previouslyLoadedConfigSource));
                        }
                        // The target is recorded before recursing, so a chain A -> B -> A fails
                        // when B names A.
                        previouslyLoadedConfigSource.Add(nextConfigFileToLoadFrom);
                        // The recursive call always passes watch as true, whatever the caller
                        // asked for, so a section reached through ExternalFile is always watched.
                        // Its result is returned as is, so the fields end up describing the last
                        // file in the chain.
                        return LoadIntern(nextConfigFileToLoadFrom, addIfNotFound, true, previouslyLoadedConfigSource);
                    }
                }
                // From here on, FilePath and the watcher follow the path the Configuration object
                // actually opened.
                this._fileName = config.FilePath;
                if (watch) {
                    ActivateFileWatch();
                } else {
                    DeActivateFileWatch();
                }
                var s = section as NorneniaConfigSectionBase;
                if (s != null) {
                    log?.Info(string.Format(
                        "ConfigLoader ({0}), Section of file '{1}' parsed and loaded, (Hash: {2}).",
                        this.GetHashCode(),
                        configFile,
                        s.GetConfigHash()));
                } else {
                    log?.Info(string.Format(
                        "ConfigLoader ({0}), Section of file '{1}' parsed and loaded.",
                        this.GetHashCode(),
                        configFile));
                }
                return section;
            } catch (Exception e) {
                log?.Error(string.Format(
                                  "ConfigLoader ({0}), Fatal Error while loading section of file '{1}', Error: {2}",
                                  this.GetHashCode(),
                                  configFile,
                                  e.Message), e);
                throw;
            } finally {
                AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolve;
            }
        }

        /// <summary>
        /// Save changes.
        /// </summary>
        public void Save() {
            // Without a loaded configuration the save is skipped and only logged. It does not
            // throw.
            if (this.config != null) {
                // Clean runs on the section before writing, so only cleaned content reaches the
                // file.
                this.CleanConfig();
                log?.Info(string.Format("ConfigLoader ({0}), Configuration file '{1}' saved.",
                                    this.GetHashCode(),
                                    this._fileName));
                this.config.Save();
            } else {
                log?.Info(string.Format("ConfigLoader ({0}), Confoguration class is NULL. Settings were not saved!",
                                    this.GetHashCode()));
            }
        }

        public void Unload() {
            log?.Info(string.Format("ConfigLoader ({0}), Configuration file '{1}' unloaded.",
                                this.GetHashCode(),
                                this._fileName));
            // The watcher is stopped and dropped before the configuration is cleared, so no
            // listener fires for an unloaded file.
            if (this.configFileWatcher != null) {
                this.configFileWatcher.EnableRaisingEvents = false;
                this.configFileWatcher = null;
            }
            this.config = null;
        }

        /// <summary>
        /// Test if loaded.
        /// </summary>
        public bool Loaded { get { return this.config != null; } }

        /// <summary>
        /// Get config file path.
        /// </summary>
        public string FilePath { get { return this._fileName; } }

        /// <summary>
        /// Get Configuration.
        /// </summary>
        public Configuration Config { get { return this.config; } }

        /// <summary>
        /// Create section in configuration file if the nornenia config section doesn't exist in configuration.
        /// Call this if LoadAndWatch has been loaded without the addIfNotFound flag.
        /// And the app is closing (see cleanConfig()).
        /// </summary>
        public void CreateSection() {
            // This needs a prior load. NorneniaSection reads config, which is null before Load and
            // after Unload.
            if (NorneniaSection == null) {
                this.config.Sections.Add(GetSectionName(), new ConfigSection());
            }
        }

        /// <summary>
        /// Get NorneniaSection.
        /// </summary>
        public ConfigSection NorneniaSection {
            get {
                // The section is fetched again from config on each read, so it reflects the
                // currently loaded file.
                return config.GetSection(this.GetSectionName()) as ConfigSection;
            }
        }

        /// <summary>
        /// Get section name from class.
        /// </summary>
        public string GetSectionName() { return NorneniaConfigSectionName.GetSectionNameForClass(typeof(ConfigSection)); }

        /// <summary>
        /// Clean the loaded section before it is saved.
        /// </summary>
        private void CleanConfig() {
            ConfigSection section = this.NorneniaSection;
            if (section != null) {
                section.Clean();
            }
        }

        /// <summary>
        /// Config file has changed.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event args.</param>
        private void configFileWatcher_Changed(object sender, FileSystemEventArgs e) {
            // The static flag covers every loader that shares this generic type argument. While it
            // is set, changes are only logged and listeners are not called.
            if (configChanged != null && !disableConfigFileWatch) {
                log?.Info(string.Format(
                    "ConfigLoader ({0}), Configuration file '{1}' changed, type = {2}, call '{2}' Changed listener.",
                    this.GetHashCode(),
                    this._fileName,
                    e.ChangeType));
                // This runs on the watcher's thread pool thread. A single save can raise several
                // events, so listeners may be called more than once for one edit.
                this.configChanged();
            } else {
                log?.Info(string.Format(
                    "ConfigLoader ({0}), Configuration file '{1}' changed, type = {2}, but config file watching is disabled or no config changed listener is set.",
                    this.GetHashCode(),
                    this._fileName,
                    e.ChangeType));
            }
        }

        /// <summary>
        /// Deactivate file watch.
        /// </summary>
        private void DeActivateFileWatch() {
            if (configFileWatcher != null) {
                configFileWatcher.EnableRaisingEvents = false;
                configFileWatcher.Dispose();
                log?.Info("ConfigLoader: Configuration file watch deactivated for " + _fileName);
            }
        }

        /// <summary>
        /// Activate file watch.
        /// </summary>
        private void ActivateFileWatch() {
            // An empty file name leaves the watcher untouched, so nothing is watched.
            if (!string.IsNullOrEmpty(_fileName)) {
                FileInfo file = new FileInfo(_fileName);
                // Any earlier watcher is stopped first, so loading again with watch enabled leaves
                // only one active watcher for this loader.
                DeActivateFileWatch();
                configFileWatcher = new FileSystemWatcher();
                configFileWatcher.Path = file.DirectoryName;
                configFileWatcher.Filter = file.Name;
                // Because the filter is the bare file name, creating, deleting or renaming that
                // one file also raises the change listener, not just writes to it.
                configFileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.CreationTime;
                configFileWatcher.Changed += new FileSystemEventHandler(this.configFileWatcher_Changed);
                configFileWatcher.Created += new FileSystemEventHandler(this.configFileWatcher_Changed);
                configFileWatcher.Deleted += new FileSystemEventHandler(this.configFileWatcher_Changed);
                configFileWatcher.Renamed += new RenamedEventHandler(this.configFileWatcher_Changed);
                configFileWatcher.EnableRaisingEvents = true;
                log?.Info(string.Format(
                   "ConfigLoader ({0}), Configuration file watch activated for '{1}'.",
                   this.GetHashCode(),
                   _fileName));
            }
        }

        /// <summary>
        /// Disable file watch.
        /// </summary>
        public static void DisableConfigFileChangeEvents() {
            disableConfigFileWatch = true;
        }

        /// <summary>
        /// Enable file watch.
        /// </summary>
        public static void EnableConfigFileChangeEvents() {
            disableConfigFileWatch = false;
        }

        internal static bool IsAccessViolationException(System.Exception ex) {
            var ioEx = ex as System.IO.IOException;

            // A wrapped IOException is still recognised through its innermost exception.
            if (ioEx == null)
                ioEx = ex.GetBaseException() as IOException;

            if (ioEx != null) {
                if ((ioEx.HResult == -2147024864) || // 80070020 - The process cannot access the file 
                    (ioEx.HResult == 20))
                    return true;
            }
            return false;
        }
    }
}
