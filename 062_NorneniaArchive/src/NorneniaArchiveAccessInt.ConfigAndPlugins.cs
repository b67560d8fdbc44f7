/*
 * Loads the archive configuration and manages the plug-ins that run against it, all through static
 * members shared by every NorneniaArchiveConnection. Reload builds a new configuration with Load,
 * publishes it in sharedConfig and, depending on the single-db flag and on whether the database
 * connection settings changed, calls Reset. Reset stops the running plug-ins and clears the
 * plug-in state, then calls InitPlugins, which builds a PluginContext, uses LoadPlugins and
 * GetData to instantiate each active plug-in and starts the instances. Reset and the plug-in stop
 * handlers take the writer side of readerWriterLock, and Reload holds its own lock while it swaps
 * the configuration.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Xsl;

using log4net;

using cyroRel.Archive.API.Utils;
using Nornenia.Archive.API;
using Nornenia.Config;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using Nornenia.Plugins;

namespace Nornenia.Archive
{
    public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
    {

        /// <summary>
        /// I needed my own class inherited from MarshalByRefObject.
        /// </summary>
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            /// <summary>
            /// Replaces the shared configuration with one read from fileName. With watch set, the
            /// loader also raises ConfigChanged, which calls OnConfigModified, when the file
            /// changes.
            /// </summary>
            internal static void Reload(string fileName, bool watch, bool useSingleDb, bool isBackendNoDb, NorneniaDBConnection conn = null, IDbTransaction transaction = null)
            {
                log.Info("Start of archive reloading configuration with hash code: " + (sharedConfig == null ? null : sharedConfig.ConfigHashCode) + ".");

                using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "Reload"))
                {
                    NorneniaArchiveConfigSection.DBConnectionSettings currDBConnection = null;
                    // The current connection settings are captured before the configuration is
                    // replaced, so they can be compared with the new ones below. On the first
                    // load there is no configuration yet, currDBConnection stays null and the
                    // comparison at the end runs against null.
                    if (sharedConfig != null)
                        currDBConnection = sharedConfig.NewDBConnection();

                    // Must be locked to prevent threads inside RECAPTURE overlapping PLUG INs
                    lock (ced2a660c411e1b1ca731f851746f93d6)
                    {
                        // Any earlier loader is unloaded before a new load starts, so an old
                        // loader and a new one are never active at the same time.
                        if (configLoader != null)
                            configLoader.Unload();

                        NorneniaConfigSection newNorneniaConfigSection;
                        if (watch)
                        {
                            // The loader is created only once, so repeated watched reloads reuse it.
                            // The ConfigChanged handler is removed before it is attached, so the
                            // loader holds it once, also one left by a reload without watching.
                            if (configLoader == null)
                            {
                                // Create new ConfigLoader
                                configLoader = new NorneniaConfigLoader();
                            }
                            // Register an event so I can reload the configuration when the config file changes
                            configLoader.ConfigChanged -= OnConfigModified;
                            configLoader.ConfigChanged += OnConfigModified;
                            newNorneniaConfigSection = configLoader.LoadAndWatch(fileName);
                        }
                        else
                        {
                            // Without watching, a fresh loader replaces the one unloaded above on
                            // every call, and LoadAndWatch is not used.
                            configLoader = new NorneniaConfigLoader();
                            newNorneniaConfigSection = configLoader.Load(fileName);
                        }

                        // Load reads the file again and also initializes the database with conn
                        // and transaction, so the configuration is fully prepared before it is
                        // published in sharedConfig.
                        var NewConfig = Load(fileName, isBackendNoDb, conn, transaction);
                        var newDBConnection = NewConfig.NewDBConnection();
                        // The new configuration is published before Reset runs, because
                        // InitPlugins builds the plug-in context from sharedConfig.
                        sharedConfig = NewConfig;

                        // Create new empty fields
                        c9402e4e639be96a0659fd1177ed21dc6 = new Dictionary<string, XslCompiledTransform>();
                        // Both flags are stored before Reset, because InitPlugins inside Reset
                        // reads the flag set from useSingleDb and returns at once when it is true.
                        c77d5375b3d3331bd11503f4ea1ef4ce6 = useSingleDb;
                        cef13647107e12ccfb5f28b4c6e79d907 = isBackendNoDb;

                        // In single-db mode Reset always runs, so the running plug-ins are stopped
                        // on every reload. Because InitPlugins then returns early, no plug-ins are
                        // loaded again.
                        if (c77d5375b3d3331bd11503f4ea1ef4ce6)
                            Reset();
                        else
                        {
                            // When the new configuration yields no connection settings, the
                            // running plug-ins are kept as they are.
                            if (newDBConnection != null)
                            {
                                // Plug-ins are rebuilt only when the connection settings differ
                                // from the ones captured before the reload. Reloading a file that
                                // changed only in other settings leaves them running.
                                if (!newDBConnection.IsEqual(currDBConnection))
                                    Reset();
                            }
                        }
                    }
                }

                log.Info("End of archive reloading configuration with hash code: " + sharedConfig?.ConfigHashCode + ".");
            }

            /// <summary>
            /// Handles AssemblyResolve while LoadPlugins runs. It maps requests for old assembly
            /// names to files in the directory of the plug-in currently being loaded. Returning
            /// null lets the runtime go on with its normal failure.
            /// </summary>
            private static Assembly ResolveHandler
            (
                object sender,
                ResolveEventArgs args
            )
            {
                AssemblyName requestedName = new AssemblyName(args.Name);
                byte[] publicKeyToken = requestedName.GetPublicKeyToken();
                // A request carrying a public key token is not redirected here, so strongly named
                // references to these assemblies keep their normal binding.
                bool missingOrNullPublicKeyToken = (publicKeyToken == null) || (publicKeyToken.Length == 0);

                // A request for cyroRel.Match or cyroRel.Audit without a token is answered by
                // loading the assembly by simple name, whatever version the request named.
                if (string.Equals(requestedName.Name, "cyroRel.Match", StringComparison.InvariantCultureIgnoreCase) && missingOrNullPublicKeyToken)
                    return Assembly.Load("cyroRel.Match");

                if (string.Equals(requestedName.Name, "cyroRel.Audit", StringComparison.InvariantCultureIgnoreCase) && missingOrNullPublicKeyToken)
                    return Assembly.Load("cyroRel.Audit");

                // Try to resolve legacy plugins if there are any
                if (pluginContext != null)
                {
                    if (!string.IsNullOrEmpty(pluginContext.PluginDirectory))
                    {
                        // bridgePath is set by LoadPlugins to the path of the plug-in being loaded
                        // and is null at every other time, so this branch only applies during
                        // plug-in loading.
                        if (!string.IsNullOrEmpty(bridgePath))
                        {
                            // A relative plug-in path is taken under the plug-in directory. For
                            // example "Foo_plugin7" becomes PluginDirectory\Foo_plugin7, while a
                            // rooted path is used unchanged.
                            string baseDir = Path.IsPathRooted(bridgePath)
                                ? bridgePath
                                : Path.Combine(pluginContext.PluginDirectory, bridgePath);

                            // GetNewAssemblyName maps the requested simple name to the file name
                            // to look for. The file is loaded with LoadFrom only if it exists in
                            // that directory.
                            string dllName = LegacyAssemblyResolver.GetNewAssemblyName(requestedName.Name);
                            string fullName = Path.Combine(baseDir, dllName + ".dll");

                            if (File.Exists(fullName))
                                return Assembly.LoadFrom(fullName);
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Fills the plug-in dictionary with one Plugin_plugin_copy per active,
            /// runtime-compatible plug-in returned by PluginManager for conn and pluginContext.
            /// Inactive plug-ins are skipped without a log entry.
            /// </summary>
            private static void LoadPlugins(NorneniaDBConnection conn)
            {
                // The resolver is attached only for the duration of this method and removed in the
                // finally block, even when loading fails.
                AppDomain.CurrentDomain.AssemblyResolve += ResolveHandler;

                try
                {
                    FrameworkRuntime currRuntime = PluginManager.GetCurrentRuntime();

                    foreach (Plugin plugin_plugin_current in PluginManager.GetPluginsNoDbChange(conn, pluginContext).Values)
                    {
                        log.DebugFormat("GetPlugins: searching plugins with given ID {0} / {1}, active: {2}, {3}", plugin_plugin_current.Name, plugin_plugin_current.ID, plugin_plugin_current.Active, plugin_plugin_current.Runtime);

                        if (!plugin_plugin_current.IsRuntimeCompatible(currRuntime))
                            log.DebugFormat("Plugin cannot be loaded into runtime {3}: {0} / {1}, active: {2}, {3}", plugin_plugin_current.Name, plugin_plugin_current.ID, plugin_plugin_current.Active, plugin_plugin_current.Runtime, currRuntime);

                        else if (plugin_plugin_current.Active)
                        {
                            // A plug-in without a stored path gets
                            // PluginDirectory\<Name>_plugin<ID>; with Name "Foo" and ID 7 this is
                            // ...\plugin\Foo_plugin7.
                            if (string.IsNullOrEmpty(plugin_plugin_current.Path))
                                plugin_plugin_current.Path = Path.Combine(pluginContext.PluginDirectory, plugin_plugin_current.Name + "_plugin" + plugin_plugin_current.ID);

                            // Published for ResolveHandler, so assemblies referenced by this
                            // plug-in are searched for in its own directory.
                            bridgePath = plugin_plugin_current.Path;

                            Plugin_plugin_copy newPluginCopy = new Plugin_plugin_copy();
                            newPluginCopy._plugin = plugin_plugin_current;
                            newPluginCopy._objPlugins = new List<Nornenia.Archive.API.IPlugIn>();

                            // The first attempt lets a missing plug-in object fail. If any part
                            // fails, the plug-in is loaded again with
                            // doNotFailOnMissingPlugInObject set. An exception from that second
                            // attempt ends the whole loop through the outer catch.
                            try
                            {
                                GetData(conn, null, plugin_plugin_current, newPluginCopy, false);
                            }
                            catch (Exception ex)
                            {
                                log.Error(string.Format("Plugin {0} / {1} is not compatible with this version of application => discarding it.", plugin_plugin_current.Name, plugin_plugin_current.ID), ex);
                                GetData(conn, null, plugin_plugin_current, newPluginCopy, true);
                            }

                            // A plug-in that yields no IPlugIn instances is still registered and
                            // kept; only an error is logged.
                            if (newPluginCopy._objPlugins.Count == 0)
                                log.Error(string.Format("There are no instances of plugin {0}", plugin_plugin_current.Name));

                            log.DebugFormat("GetPlugins: Setting HotRefreshFilePath for plug-in with given Name {0}, Id {1} to {2}", plugin_plugin_current.Name, plugin_plugin_current.ID, plugin_plugin_current.ConfigFile);
                            // This file path and the list below are handed to IPlugIn2 instances
                            // when InitPlugins starts them.
                            newPluginCopy._HotRefreshFilePath = plugin_plugin_current.ConfigFile;

                            newPluginCopy._otherFilesOnly = new List<string>();
                            foreach (PluginFile p_plugin in plugin_plugin_current.OtherFilesOnly)
                            {
                                log.DebugFormat("GetPlugins: Adding file that will not be hot-refreshed for plug-in with given Name {0}, Id {1}: {2}", plugin_plugin_current.Name, plugin_plugin_current.ID, p_plugin.FileFullname);
                                newPluginCopy._otherFilesOnly.Add(p_plugin.FileFullname);
                            }

                            plugin_plugin_current.Watch = true;
                            // Dictionary.Add throws on a plug-in ID that is already present. That
                            // exception is wrapped by the catch below like any other loading
                            // failure.
                            c932babf816e8d5d671ba953dfd43c976.Add(plugin_plugin_current.ID, newPluginCopy);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every failure is rethrown with the original exception as inner exception.
                    // InitPlugins catches this to update the plug-in tables and try once more.
                    throw new Exception(
                        "[CyroRel Error] Unable to load plug-ins. " +
                        ex.Message + ".", ex);
                }
                finally
                {
                    // bridgePath is cleared first, so the resolver stops redirecting before it is
                    // detached.
                    bridgePath = null;
                    AppDomain.CurrentDomain.AssemblyResolve -= ResolveHandler;
                }
            }

            /// <summary>
            /// Loads one plug-in and adds an instance of each available type implementing IPlugIn
            /// to newPluginCopy._objPlugins. Instances created before a failure stay in that list.
            /// </summary>
            private static void GetData(NorneniaDBConnection conn, IDbTransaction transaction, Plugin plugin_plugin_current, Plugin_plugin_copy newPluginCopy, bool doNotFailOnMissingPlugInObject)
            {
                try
                {
                    // doNotFailOnMissingPlugInObject is passed through to Plugin.Load; LoadPlugins
                    // sets it only on its second attempt.
                    plugin_plugin_current.Load(conn, transaction, pluginContext, doNotFailOnMissingPlugInObject);

                    foreach (string pluginClass in plugin_plugin_current.GetAvailableTypes(conn, pluginContext, true, typeof(Nornenia.Archive.API.IPlugIn)))
                        newPluginCopy._objPlugins.Add(plugin_plugin_current.GetObject<Nornenia.Archive.API.IPlugIn>(pluginClass));

                }
                catch (Exception ex)
                {
                    log.Warn("[CyroRel Error] Unable to get data from the plug-in " + plugin_plugin_current.Name + ", Path: " + plugin_plugin_current.Path, ex);
                    // The failure is logged with the plug-in path and rethrown, so the caller
                    // decides whether to retry.
                    throw;
                }
            }

            /// <summary>
            /// Loads and starts all plug-ins when no plug-in context exists. Once Reset has cleared
            /// pluginContext, the next call builds everything again; otherwise the call does
            /// nothing.
            /// </summary>
            private static void InitPlugins()
            {
                //
                // Initializes database and loads plug-ins for the first time it is being used.
                //
                if (c77d5375b3d3331bd11503f4ea1ef4ce6)
                    return;

                // The plugin context might already be initialized in case Reload() has been called before this method
                if (pluginContext == null)
                {
                    // Determine the plugin directory: it is the parent of the current archive directory
                    string pluginDirectory = "Unknown";
                    try
                    {
                        // The plug-in directory is derived from the location of this assembly. If
                        // the directory part ends in \app\bin, the four characters "\bin" are cut
                        // off and "plugin" is appended, giving \app\plugin.
                        pluginDirectory = MethodBase.GetCurrentMethod().DeclaringType.Assembly.CodeBase;
                        pluginDirectory = Path.GetDirectoryName(pluginDirectory);
                        pluginDirectory = pluginDirectory.TrimEnd('\\');
                        if (pluginDirectory.EndsWith(@"\bin", StringComparison.InvariantCultureIgnoreCase))
                            pluginDirectory = pluginDirectory.Substring(0, pluginDirectory.Length - 4); // Remove '\bin' part at the end
                        pluginDirectory = Path.Combine(pluginDirectory, "plugin");

                        log.Info("[CyroRel] Using plug-in directory: " + pluginDirectory);
                        // The context is set before loading, so LoadPlugins and ResolveHandler can
                        // read PluginDirectory from it.
                        pluginContext = new PluginContext(sharedConfig.NewDBConnection().Name, string.Empty, pluginDirectory);
                        // A new empty dictionary is created here; it is filled by LoadPlugins and
                        // read by GetLoadedPlugInInfo, Reset and the stop handlers.
                        c932babf816e8d5d671ba953dfd43c976 = new Dictionary<int, Plugin_plugin_copy>();

                        using (DBConnectionLogger dbConnectionLogger = sharedConfig.NewDBConnection().CreateConnectionLogger(SetupType.DataBackend, sharedConfig.NewDBConnection()))
                        {
                            // The first time we only need to select the plugins from the db, no need to create a new connection and transaction.
                            try
                            {
                                // The first attempt only reads the plug-in list through the
                                // logging connection.
                                LoadPlugins(dbConnectionLogger);
                            }
                            catch (Exception)
                            {
                                // If loading fails, the plug-in tables are updated through a
                                // context logger and loading is tried once more. A second failure
                                // reaches the outer catch, where it is logged with the directory
                                // and rethrown.
                                using (var norneniaContextLogger = dbConnectionLogger.CreateContextLogger())
                                {
                                    PluginManager.UpdateTables(norneniaContextLogger, pluginContext);
                                    LoadPlugins(dbConnectionLogger);
                                }
                            }
                        }

                        // Plug-ins are started only after all of them are loaded, in the order of
                        // the dictionary values.
                        foreach (Plugin_plugin_copy newPluginCopy in c932babf816e8d5d671ba953dfd43c976.Values)
                        {
                            foreach (var newObjPlugin in newPluginCopy._objPlugins)
                            {
                                // Instances that implement IPlugIn2 get the hot-refresh file and
                                // the list of other files; the rest are started with Single only.
                                var newObjPluginV2 = newObjPlugin as IPlugIn2;
                                if (newObjPluginV2 != null)
                                {
                                    log.DebugFormat("Auto-starting plug-in implementing {0} - Name:{1}, ID:{2}", typeof(Nornenia.Archive.API.IPlugIn2).Name, newPluginCopy?._plugin.Name, newPluginCopy?._plugin.ID);
                                    newObjPluginV2.Start(Single, newPluginCopy._HotRefreshFilePath, newPluginCopy._otherFilesOnly);
                                }
                                else
                                {
                                    log.DebugFormat("Auto-starting plug-in not implementing {0} - Name:{1}, ID:{2}", typeof(Nornenia.Archive.API.IPlugIn2).Name, newPluginCopy?._plugin.Name, newPluginCopy?._plugin.ID);
                                    newObjPlugin.Start(Single);
                                }
                            }

                            // The handlers are attached to each Plugin, so stopping it stops its
                            // instances first and creates new ones after it has stopped.
                            newPluginCopy._plugin.OnBeforeStop += new EventHandler(OnBeforeStop);
                            newPluginCopy._plugin.OnAfterStop += new EventHandler(OnAfterStop);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("Unable to initialize plug-ins (Current plugin folder is: " + pluginDirectory + ")", ex);
                        throw;
                    }
                }
            }

            /// <summary>
            /// Returns one line per registered plug-in with its name, ID and the assembly-qualified
            /// type name of its first instance only. The null-conditional operators leave a part
            /// empty instead of throwing; a plug-in without instances gives "PlugIn: Foo 7 ".
            /// </summary>
            public List<string> GetLoadedPlugInInfo()
            {
                var result = new List<string>();

                foreach (Plugin_plugin_copy panId in c932babf816e8d5d671ba953dfd43c976.Values)
                    result.Add(string.Format("PlugIn: {0} {1} {2}", panId?._plugin?.Name, panId?._plugin?.ID, panId?._objPlugins?.FirstOrDefault()?.GetType()?.AssemblyQualifiedName));

                return result;
            }

            /// <summary>
            /// Stops plug-in, frees all the cached objects
            /// </summary>
            internal static void Reset()
            {
                // Runs under the writer lock, so readers of the plug-in state wait during the
                // rebuild. When called from Reload, this lock is taken while Reload's own lock is
                // held. AcquireWriterLock throws if the lock is not obtained within
                // sc_iLockTimeout.
                readerWriterLock.AcquireWriterLock(sc_iLockTimeout);

                try
                {
                    using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "Reset"))
                    {
                        //
                        // Stops plug-ins, frees all cached objects
                        //

                        if (Single != null)
                            Single.Stop();

                        // Each plug-in's instances are stopped before the plug-in itself, and
                        // Single is stopped before any of them.
                        if (c932babf816e8d5d671ba953dfd43c976 != null)
                        {
                            foreach (Plugin_plugin_copy newPluginCopy in c932babf816e8d5d671ba953dfd43c976.Values)
                            {
                                log.DebugFormat("Stopping plug-in Name:{0}, ID:{1}", newPluginCopy?._plugin.Name, newPluginCopy?._plugin.ID);
                                newPluginCopy._objPlugins.ForEach(p => p.Stop());
                                newPluginCopy._plugin.Stop();
                            }
                        }

                        // Clearing the context is what makes InitPlugins below rebuild everything
                        // instead of returning at once.
                        pluginContext = null;
                        c932babf816e8d5d671ba953dfd43c976 = null;

                        // Initialize new data - lazy loading - needed when configuration has changed
                        // After this everything is resetted and it will be initialized when the need arise
                        InitPlugins();
                    } //using

                }
                finally
                {
                    readerWriterLock.ReleaseWriterLock();
                }
            }

            /// <summary>
            /// Stops every instance of the Plugin raising the event. A sender that is not a Plugin,
            /// or an ID not in the dictionary, is ignored.
            /// </summary>
            private static void OnBeforeStop
            (
                object sender,
                EventArgs e
            )
            {
                readerWriterLock.AcquireWriterLock(sc_iLockTimeout);
                try
                {
                    Plugin oldPlugin = sender as Plugin;
                    if (oldPlugin != null)
                    {
                        Plugin_plugin_copy oldPlugin_copy = null;
                        if (c932babf816e8d5d671ba953dfd43c976.TryGetValue(oldPlugin.ID, out oldPlugin_copy))
                            oldPlugin_copy._objPlugins.ForEach(x => x.Stop());
                    }
                }
                finally
                {
                    readerWriterLock.ReleaseWriterLock();
                }
            }

            /// <summary>
            /// Replaces the instance list of the Plugin raising the event with new instances of its
            /// available IPlugIn types. The types are read over a new database connection that is
            /// disposed afterwards.
            /// </summary>
            private static void OnAfterStop
            (
                object sender,
                EventArgs e
            )
            {
                readerWriterLock.AcquireWriterLock(sc_iLockTimeout);
                try
                {
                    Plugin oldPlugin = sender as Plugin;

                    if (oldPlugin != null)
                    {
                        Plugin_plugin_copy oldPlugin_copy = null;
                        if (c932babf816e8d5d671ba953dfd43c976.TryGetValue(oldPlugin.ID, out oldPlugin_copy))
                        {
                            // The list is replaced rather than cleared, so the stopped instances
                            // are dropped from the copy.
                            oldPlugin_copy._objPlugins = new List<Nornenia.Archive.API.IPlugIn>();
                            using (NorneniaDBConnection conn = sharedConfig.NewDBConnection().NewConnection())
                            {
                                foreach (string pluginClass in oldPlugin.GetAvailableTypes(conn, pluginContext, true, typeof(Nornenia.Archive.API.IPlugIn)))
                                    oldPlugin_copy._objPlugins.Add(oldPlugin.GetObject<Nornenia.Archive.API.IPlugIn>(pluginClass));
                            }
                        }
                    }
                }
                finally
                {
                    readerWriterLock.ReleaseWriterLock();
                }
            }

            /// <summary>
            /// Reads the configuration section from fileName into a new
            /// NorneniaArchiveConfigSection and initializes the database for it, optionally inside
            /// conn and transaction. It is a separate loader from the shared configLoader and never
            /// watches the file.
            /// </summary>
            internal static NorneniaArchiveConfigSection Load(string fileName, bool isBackendNoDb, NorneniaDBConnection conn = null, IDbTransaction transaction = null)
            {
                using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, "Load"))
                {
                    NorneniaConfigLoader configLoader = new NorneniaConfigLoader();
                    NorneniaConfigSection configSection = configLoader.Load(fileName, false);

                    // The loader reports the file it actually used. When that differs from
                    // fileName, the default file was taken, and the log says so.
                    if (fileName == configLoader.FilePath)
                        log.Info(string.Format("Loading archive configuration from file {0}.", configLoader.FilePath));
                    else
                        log.Info(string.Format("Loading archive configuration from default file {0}.", configLoader.FilePath));

                    if (configSection == null)
                    {
                        // A missing section is reported as FileNotFoundException when the default
                        // file was used instead of fileName. Otherwise it is a
                        // ConfigurationErrorsException naming the file, or "application
                        // configuration" when the loader has no file path.
                        if (fileName != configLoader.FilePath)
                            throw new FileNotFoundException(string.Format("Configuration section {0} not found in file {1}.", NorneniaConfigSection.SectionName, configLoader.FilePath), configLoader.FilePath);

                        throw new ConfigurationErrorsException(string.Format("Configuration section {0} could not be loaded from {1}.", NorneniaConfigSection.SectionName, string.IsNullOrEmpty(configLoader.FilePath) ? "application configuration" : configLoader.FilePath));
                    }

                    NorneniaArchiveConfigSection newConfig = NorneniaArchiveConfigSection.Create(configSection, isBackendNoDb, log);
                    // The database is initialized before the configuration is returned, so Reload
                    // only publishes a configuration whose database step has run.
                    InitializeDatabase(newConfig, conn, transaction);
                    return newConfig;
                }
            }

            internal static void CopyConfigSection(Configuration targetConfig, Configuration sourceConfig)
            {
                // The section is looked up by NorneniaConfigSection.SectionName in sourceConfig.
                // The as cast gives null when the section is missing or of another type, and that
                // null is passed on to SetConfigSection.
                NorneniaConfigSection configSection = sourceConfig.Sections.Get(NorneniaConfigSection.SectionName) as NorneniaConfigSection;
                SetConfigSection(targetConfig, configSection);
            }
        }
    }
}
