/*
 * Keeps a central plugin folder in step with the list of plugin files the server returns for this
 * client version, mirrors that folder into an active folder, and composes the parts found there
 * into a set of typed catalogs through MEF. LoadPlugins first calls Plugin_UpdateLocalAsync. That
 * method holds a semaphore while it deletes local files missing from the list and downloads new or
 * changed ones, then returns a timestamp that is also kept in a marker file. The active folder is
 * replaced by a fresh copy only when this timestamp is newer than the active folder's own marker.
 * Each subfolder's plugin DLLs then join the aggregate catalog, optionally without the files that
 * match a second pattern, and LoadCatalog composes them. CheckIfPluginsWereUpdated runs the same
 * sync and comparison but neither copies nor loads anything.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.WCF;
using cyroRel.API.Plugins;

namespace cyroRel.API.Plugins;
using NorneniaStopWatch = Nornenia.Unify.Common.NorneniaStopWatch; // the global namespace NorneniaStopWatch (032) hides the type
public class PluginManager : IPluginManager
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(PluginManager));
    // Named semaphores exist on Windows only; elsewhere this one serialises the updates of the process.
    private static readonly Semaphore _processSemaphore = new(1, 1);
    /// <summary>
    /// Marker file kept in both the central and the active folder; its first line holds the UTC
    /// time of the last sync that changed files, and comparing the two markers decides whether the
    /// active folder is recopied.
    /// </summary>
    public const string PluginLastWriteFile = "_cyroRelPluginsDownloadInfo.txt";
    /// <summary>
    /// The marker time has only whole-second precision; a sync at 10:15:42.730 is stored as
    /// 10:15:42.
    /// </summary>
    public const string PluginLastWriteFileFormat = "yyyy-MM-dd HH:mm:ss";
    /// <summary>
    /// Gathers one catalog per plugin folder or file, all added before LoadCatalog builds the
    /// container over them.
    /// </summary>
    private readonly AggregateCatalog _catalog;
    /// <summary>
    /// Stays null until LoadCatalog runs; each call replaces it with a new container over the same
    /// aggregate catalog.
    /// </summary>
    private CompositionContainer? _container;
    /// <summary>
    /// Each of these catalog objects is passed to ComposeParts in LoadCatalog, so its imports are
    /// filled from the discovered parts; the ones with setters can be swapped before that call.
    /// </summary>
    public IPluginCatalogFactory<IClassification, IClassificationMetadata> classificationPlugins { get; set; } = new PluginCatalogFactory<IClassification, IClassificationMetadata>();
    public IPluginCatalogFactory<IClassificationWpf, IClassificationWpfMetadata> classificationWpfPlugins { get; } = new PluginCatalogFactory<IClassificationWpf, IClassificationWpfMetadata>();
    public IPluginCatalog<IItemIcon, IItemIconMetadata> itemIconPlugins { get; set; } = new PluginCatalog<IItemIcon, IItemIconMetadata>();
    public IPluginCatalogFactory<ICommandAction, ICommandActionMetadata> commandActionPlugins { get; set; } = new PluginCatalogFactory<ICommandAction, ICommandActionMetadata>();
    public IPluginCatalog<ICommandCondition, ICommandConditionMetadata> commandConditionPlugins { get; set; } = new PluginCatalog<ICommandCondition, ICommandConditionMetadata>();
    public IPluginCatalog<IArchiveSuggestion, IArchiveSuggestionMetadata> archiveSuggestionPlugins { get; set; } = new PluginCatalog<IArchiveSuggestion, IArchiveSuggestionMetadata>();
    public IPluginCatalog<IArchiveSuggestionWpf, IArchiveSuggestionWpfMetadata> archiveSuggestionWpfPlugins { get; } = new PluginCatalog<IArchiveSuggestionWpf, IArchiveSuggestionWpfMetadata>();
    public IPluginCatalog<IOtherPlugin, IOtherPluginMetadata> otherPlugins { get; } = new PluginCatalog<IOtherPlugin, IOtherPluginMetadata>();
    public IPluginCatalog<IOtherPluginWpf, IOtherPluginWpfMetadata> otherWpfPlugins { get; } = new PluginCatalog<IOtherPluginWpf, IOtherPluginWpfMetadata>();
    public IPluginCatalogFactory<IPropertyTab, IPropertyTabMetadata> propertyTabPlugins { get; set; } = new PluginCatalogFactory<IPropertyTab, IPropertyTabMetadata>();
    public IPluginCatalogFactory<IExtraAttributeEditor, IExtraAttributeEditorMetadata> extraAttributeEditorPlugins { get; set; } = new PluginCatalogFactory<IExtraAttributeEditor, IExtraAttributeEditorMetadata>();
    public IPluginCatalogFactory<IExtraAttributeEditorWpf, IExtraAttributeEditorWpfMetadata> extraAttributeEditorWpfPlugins { get; } = new PluginCatalogFactory<IExtraAttributeEditorWpf, IExtraAttributeEditorWpfMetadata>();
    public IPluginCatalogFactory<IExtraAttributeDataProvider, IExtraAttributeDataProviderMetadata> extraAttributeDataProviderPlugins { get; set; } = new PluginCatalogFactory<IExtraAttributeDataProvider, IExtraAttributeDataProviderMetadata>();


    public PluginManager()
    {
        _catalog = new AggregateCatalog();
    }

    /// <summary>
    /// Catalogs added before LoadCatalog are seen by the container it builds; LoadPlugins uses this
    /// for each folder or single file it accepts.
    /// </summary>
    public void AddToCatalog(ComposablePartCatalog catalog)
    {
        this._catalog.Catalogs.Add(catalog);
    }


    /// <summary>
    /// Builds a thread-safe container over all catalogs added so far and satisfies the imports of
    /// every plugin catalog object in one pass.
    /// </summary>
    public void LoadCatalog()
    {
        this._container = new CompositionContainer(this._catalog, true);

        var pluginList = new object[]
        {
            this.classificationPlugins,
            this.classificationWpfPlugins,
            this.itemIconPlugins,
            this.commandActionPlugins,
            this.commandConditionPlugins,
            this.archiveSuggestionPlugins,
            this.archiveSuggestionWpfPlugins,
            this.otherPlugins,
            this.otherWpfPlugins,
            this.propertyTabPlugins,
            this.extraAttributeEditorPlugins,
            this.extraAttributeEditorWpfPlugins,
            this.extraAttributeDataProviderPlugins
        };
        try
        {
            // Any composition failure is rethrown as it is, while a type-load failure is wrapped
            // in a plain Exception whose message comes from the formatter, so that loader details
            // reach the log in LoadPlugins.
            this._container.ComposeParts(pluginList);
            // Counts every part across all aggregated catalogs, which enumerates them once more
            // only for this log line.
            _log.Debug($"LoadCatalog: {this._container.Catalog?.Parts.Count()} parts loaded.");
        }
        catch (CompositionException)
        {
            throw;
        }
        catch (ReflectionTypeLoadException e)
        {
            throw new Exception(ReflectionTypeLoadExceptionFormatter.FormatReflectionTypeLoadException(e, false));
        }
    }

    /// <summary>
    /// Loads all plugin folders, including files that the UI pattern would match.
    /// </summary>
    public Task<string> LoadPlugins(HierarchyProvider provider)
    {
        return this.LoadPlugins(provider, false);
    }

    /// <summary>
    /// Same sync and load, but files in a folder that match the UI pattern are left out of the
    /// catalog.
    /// </summary>
    public Task<string> LoadPluginsWithoutUI(HierarchyProvider provider)
    {
        return this.LoadPlugins(provider, true);
    }



    /// <summary>
    /// Returns the active plugin folder, or an empty string when the central folder does not exist.
    /// A failed sync throws before any folder is touched, while copy and composition failures are
    /// only logged.
    /// </summary>
    private async Task<string> LoadPlugins(HierarchyProvider provider, bool excludeUI)
    {
        bool updateShadow = false;
        // Overwritten on a successful sync; any other outcome throws below, so this initial value
        // never reaches the comparison.
        DateTime lastDownloadTime = DateTime.UtcNow;

        try
        {
            // The same provider object serves both parameters, since it supplies the public and
            // the internal operations.
            var updateResult = await Plugin_UpdateLocalAsync(provider, provider);
            if (updateResult.IsSuccess)
            {
                lastDownloadTime = updateResult.Result;
                updateShadow = true;
            }
            else
            {
                throw new Exception($"Failure during download/update the local Plugins!");
            }
        }
        catch (Exception ex)
        {
            _log.Exception(ex, $"Failed Plugin_UpdateLocalPlugins");
            throw;
        }

        string centralPluginFolder = provider.Plugin_GetCentralPluginFolder();
        string pluginFolder;


        if (Directory.Exists(centralPluginFolder))
        {
            pluginFolder = provider.Plugin_GetActivePath();

            _log.DebugFunc(() => $"InitializePlugins: centralPluginFolder='{centralPluginFolder.ToStringEx()}', pluginFolder='{pluginFolder.ToStringEx()}', updateShadow='{updateShadow}'");
            if (updateShadow && Directory.Exists(pluginFolder))
            {
                // A missing or unreadable marker gives DateTime.MinValue, so any real sync time is
                // newer and forces a recopy.
                DateTime shadowTime = Plugin_ReadLastWriteTime(pluginFolder);
                _log.DebugFunc(() => $"lastDownloadTime='{lastDownloadTime.ToStringEx()}', shadowTime='{shadowTime.ToStringEx()}'");

                // Equal or older means the active folder already holds this sync. For example, a
                // central marker of 10:15:42 and an active marker of 10:15:42 keep the existing
                // copy.
                if (lastDownloadTime <= shadowTime)
                {
                    updateShadow = false;
                }
            }
            _log.DebugFunc(() => $"updateShadow='{updateShadow}'");
            if (updateShadow)
            {
                if (Directory.Exists(pluginFolder))
                {
                    try
                    {
                        // The whole active folder is removed first so that files dropped from the
                        // central folder disappear as well. If this fails, the copy below cannot
                        // overwrite the remaining files and logs each of them.
                        Directory.Delete(pluginFolder, true);
                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex, $"Cannot delete Folder pluginFolder='{pluginFolder}'");
                    }
                }

                try
                {
                    _log.DebugFunc(() => $"Copy all from '{centralPluginFolder.ToStringEx()}' to '{pluginFolder.ToStringEx()}'");
                    bool wasSomethingFailed = false;
                    // Copying subfolders first lets a failure there stop the marker from reaching
                    // the active folder, so the next run sees it as out of date and copies again.
                    DirectoryCopy(centralPluginFolder, pluginFolder, true, ref wasSomethingFailed);

                }
                catch (Exception ex)
                {
                    _log.Exception(ex, $"Failed to DirectoryCopy: centralPluginFolder='{centralPluginFolder.ToStringEx()}', pluginFolder='{pluginFolder.ToStringEx()}', copySubDirs='true'");
                }
            }


            if (Directory.Exists(pluginFolder))
            {
                using var sw = new NorneniaStopWatch(nameof(PluginManager), $"InitializePlugins.DirectoryCatalog");
                try
                {
                    // Matches file names that contain "lugin" and end in .dll, so both upper- and
                    // lower-case "Plugin" names qualify.
                    string searchPattern = "*lugin*.dll";
                    // Only read when excludeUI is set; it picks the subset of plugin files whose
                    // names also contain "pf" after "lugin".
                    string searchPatternWpf = excludeUI ? "*lugin*pf*.dll" : "*";

                    // Only subfolders at any depth are scanned, so DLLs lying directly in the
                    // active folder are not added.
                    foreach (var folder in Directory.EnumerateDirectories(pluginFolder, "*", SearchOption.AllDirectories))
                    {
                        _log.DebugFunc(() => $"Adding PluginFolder {folder} to Catalog");

                        try
                        {
                            // Constructing a DirectoryCatalog loads the matching assemblies right
                            // away, so a folder with a bad assembly fails here and is skipped
                            // while the other folders go on.
                            var directoryCatalog = new DirectoryCatalog(folder, searchPattern);
                            if (excludeUI)
                            {
                                if (directoryCatalog.LoadedFiles?.Any() == true)
                                {
                                    // A second catalog over the same folder gives the list of UI
                                    // files; LoadedFiles holds full paths, so the ordinal Contains
                                    // check below compares like with like.
                                    var wpfCatalog = new DirectoryCatalog(folder, searchPatternWpf);
                                    var wpfFiles = wpfCatalog?.LoadedFiles?.ToArray() ?? Array.Empty<string>();
                                    if (wpfFiles.Length > 0)
                                    {
                                        foreach (var f in directoryCatalog.LoadedFiles)
                                        {
                                            if (wpfFiles.Contains(f))
                                            {
                                                _log.DebugFunc(() => $"Skipping {f} because of excludeUI!");
                                            }
                                            else
                                            {
                                                // A one-file catalog is built for each non-UI file
                                                // so that the UI files in the same folder stay out.
                                                var catalog = new DirectoryCatalog(Path.GetDirectoryName(f), Path.GetFileName(f));
                                                AddToCatalog(catalog);
                                            }
                                        }
                                        // Skips the folder-wide add below, which would bring the
                                        // excluded files back in.
                                        continue;
                                    }
                                }
                            }
                            // Reached when excludeUI is off, when the folder has no plugin files,
                            // or when none of them match the UI pattern.
                            AddToCatalog(directoryCatalog);
                        }
                        catch (Exception ex)
                        {
                            _log.Exception(ex, $"Failed to add folder='{folder.ToStringEx()}' to the DirectoryCatalog!");
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Exception(ex, $"Failed to enumerate thru the pluginFolder='{pluginFolder.ToStringEx()}'");
                }
            }
        }
        else
        {
            pluginFolder = string.Empty;
        }
        // Runs even when no folder was found, composing whatever catalogs were added earlier
        // through AddToCatalog.
        try
        {
            using var sw = new NorneniaStopWatch(nameof(PluginManager), "LoadCatalog");
            LoadCatalog();
        }
        catch (Exception ex)
        {
            _log.Exception(ex, "Failed loading Plugins from " + pluginFolder);
        }

        return pluginFolder;
    }



    /// <summary>
    /// Returns true only when the sync succeeds, the central folder exists and its marker time is
    /// newer than the active folder's. Failures are logged and give false, and no files are copied
    /// or loaded.
    /// </summary>
    public async Task<bool> CheckIfPluginsWereUpdated(HierarchyProvider provider)
    {
        bool updateShadow = false;
        DateTime lastDownloadTime = DateTime.UtcNow;

        try
        {
            var updateResult = await Plugin_UpdateLocalAsync(provider, provider);
            if (updateResult.IsSuccess)
            {
                lastDownloadTime = updateResult.Result;
                updateShadow = true;
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex, $"Failed Plugin_UpdateLocalPlugins");
        }

        string centralPluginFolder = provider.Plugin_GetCentralPluginFolder();


        // The non-short-circuit operator means Directory.Exists is evaluated even when the sync
        // failed.
        if (Directory.Exists(centralPluginFolder) & updateShadow)
        {
            string pluginFolder = provider.Plugin_GetActivePath();

            _log.DebugFunc(() => $"InitializePlugins: centralPluginFolder='{centralPluginFolder.ToStringEx()}', pluginFolder='{pluginFolder.ToStringEx()}'");

            DateTime shadowTime = Plugin_ReadLastWriteTime(pluginFolder);

            if (lastDownloadTime <= shadowTime)
            {
                updateShadow = false;
            }
        }

        return updateShadow;
    }


    /// <summary>
    /// Syncs the central folder with the server's list for this client version and returns the
    /// marker time. The result fails when the semaphore wait times out, the list request fails, or
    /// any delete, folder creation or download fails.
    /// </summary>
    private async Task<HierarchyProviderResult<DateTime>> Plugin_UpdateLocalAsync(IHierarchyProvider provider, IHierarchyProviderInternal providerInternal)
    {
        using var sw = HierarchyProvider.StartStopWatch(provider);
        Semaphore? semaphore = null;
        try
        {

            // Using the assembly name as the semaphore name lets processes that open the same name
            // on Windows wait for one another.
            var appName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            var createdNew = false;
            // Created with a count of zero, so a new named semaphore is already held by this
            // caller. If it existed before, createdNew stays false and the caller has to wait;
            // elsewhere the process-wide semaphore is always waited on.
            semaphore = OperatingSystem.IsWindows() ? new(0, 1, appName, out createdNew) : _processSemaphore;
            _log.Debug($"Semaphore created, createdNew='{createdNew}'");
            if (!createdNew)
            {
                _log.Debug($"Wait for Semaphore to release");
                // Waits at most 10 seconds; on timeout the method returns before the inner try, so
                // it never releases a slot it did not get.
                var receivedSignal = semaphore.WaitOne(10000);
                _log.Debug($"Continue processing after Semaphore was released, receivedSignal='{receivedSignal}'");
                if (!receivedSignal)
                {
                    return TaskResultTools.NewFailedHierarchyProviderResult<DateTime>();
                }
            }

            try
            {
                HierarchyProviderResult<DateTime> apiResult = TaskResultTools.NewFailedHierarchyProviderResult<DateTime>();
                var thisVersion = providerInternal.Plugin_GetVersionWithSuffix();
                _log.InfoFunc(() => "Retrieving Plugins for Client Version: " + thisVersion.ToStringEx());

                bool somethingFailed = false;
                bool somethingUpdated = false;

                var result = await providerInternal.GetPluginInfosForVersionAsync(thisVersion);
                if (result.IsFailure)
                {
                    TaskResultTools.SetFailed(apiResult, result.Exception);
                    return apiResult;
                }


                string centralPluginFolder = provider.Plugin_GetCentralPluginFolder();
                // An empty or null list leaves every local file in place and reports success with
                // the central marker time, or DateTime.MinValue when there is no marker.
                if (result.Result == null || result.Result.Count == 0)
                {
                    _log.Warn($"GetPluginInfos returned null or empty PluginInfos");

                    TaskResultTools.SetSuccess(apiResult, Plugin_ReadLastWriteTime(centralPluginFolder));
                    return apiResult;
                }

                List<PluginInfo> pluginInfos = result.Result;

                _log.DebugFunc(() => "UploadLocalPlugins pluginsPath='" + centralPluginFolder.ToStringEx() + "'");
                if (!Directory.Exists(centralPluginFolder))
                {
                    try
                    {
                        _log.Debug($"UploadLocalPlugins creating pluginsPath Directory");
                        Directory.CreateDirectory(centralPluginFolder);
                    }
                    catch (Exception ex)
                    {
                        _log.Exception(ex, "Cannot create Folder pluginsPath='" + centralPluginFolder.ToStringEx() + "'");
                        somethingFailed = true;
                    }
                }

                try
                {
                    // Files are removed when the list no longer has them; folders, even empty
                    // ones, are kept.
                    foreach (string f in Directory.EnumerateFiles(centralPluginFolder, "*.*", SearchOption.AllDirectories))
                    {
                        // Strips the folder and its separator. For example, "C:\P\A\x.dll" under
                        // "C:\P" becomes "A\x.dll", which is matched case-insensitively against
                        // PathName combined with FileName.
                        var pluginFilename = f.Substring(centralPluginFolder.Length + 1);

                        PluginInfo? pi = pluginInfos.Find(pi => String.Compare(pluginFilename, Path.Combine(pi.PathName, pi.FileName), true) == 0);
                        if (pi == null)
                        {
                            // explicitly not delete the _cyroRelPluginsDownloadInfo.txt
                            try
                            {
                                if (!Path.GetFileName(f).Equals(PluginLastWriteFile, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    somethingUpdated = true;
                                    File.Delete(f); // Deletes an existing plugin which are not available on server
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Exception(ex, "Cannot delete local Plugin filename='" + f.ToString() + "'");
                                somethingFailed = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Exception(ex, "Cleaning local Files which are not existing on server failed, pluginsPath='" + centralPluginFolder.ToStringEx() + "'");
                    somethingFailed = true;
                }

                //-------------------------------------
                foreach (var item in pluginInfos)
                {
                    var pluginInfo = item;

                    var pluginFile = Path.Combine(centralPluginFolder, pluginInfo.PathName, pluginInfo.FileName);
                    // Both the file and its folder must resolve inside the central folder; a
                    // PathName such as "..\other" is rejected and counted as a failure.
                    if (!IsWithinFolder(centralPluginFolder, pluginFile) || !IsWithinFolder(centralPluginFolder, Path.Combine(centralPluginFolder, pluginInfo.PathName)))
                    {
                        _log.ErrorFunc(() => $"Plugin path '{pluginFile.ToStringEx()}' is outside of pluginsPath='{centralPluginFolder.ToStringEx()}' and is not downloaded");
                        somethingFailed = true;
                        continue;
                    }
                    var needsUpdate = true;
                    if (File.Exists(pluginFile))
                    {
                        FileInfo fi = new(pluginFile);
                        // A file counts as up to date only when both its size and its UTC
                        // last-write time match the server's entry; the time set after download
                        // makes this match on the next run.
                        if (pluginInfo.FileSize == fi.Length && pluginInfo.LastWriteTimeUtc == fi.LastWriteTimeUtc)
                        {
                            needsUpdate = false;
                        }
                    }
                    else
                    {
                        var folder = Path.Combine(centralPluginFolder, pluginInfo.PathName);
                        if (!Directory.Exists(folder))
                        {
                            try
                            {
                                Directory.CreateDirectory(folder);
                            }
                            catch (Exception ex)
                            {
                                _log.Exception(ex, $"Cannot create Folder pluginPath='" + folder.ToStringEx() + "'");
                                somethingFailed = true;
                            }
                        }
                    }
                    _log.DebugFunc(() => $"pluginFile='{pluginFile.ToStringEx()}', needsUpdate='{needsUpdate}'");
                    if (needsUpdate)
                    {
                        somethingUpdated = true;

                        // A configured value of zero or less falls back to one minute; 30 gives 30
                        // seconds. The same span limits the client and the race below.
                        TimeSpan timeout = provider.Configuration.WebServiceTimeoutSeconds <= 0 ? TimeSpan.FromMinutes(1) : TimeSpan.FromSeconds(provider.Configuration.WebServiceTimeoutSeconds);
                        using (HttpClient httpClient = new())
                        {
                            httpClient.Timeout = timeout;
                            string? coreUrl = provider.Configuration.CurrentEnvironment.CoreUrl;
                            // A "~" in the URL stands for the core URL, so such a URL cannot be
                            // built without one; the file is skipped and the sync is marked as
                            // failed.
                            if (string.IsNullOrEmpty(coreUrl) && pluginInfo.FileDownloadUrl?.Contains("~") == true)
                            {
                                _log.ErrorFunc(() => $"The coreUrl is empty: Downloading plugin from '{pluginInfo.FileDownloadUrl.FormatValue()}' will fail!");
                                somethingFailed = true;
                                continue;
                            }
                            // For example, "~/x.dll" becomes the core URL followed by "/x.dll"; a
                            // URL without "~" stays as it is.
                            string downloadPath = pluginInfo.FileDownloadUrl?.Replace("~", coreUrl);
                            try
                            {
                                // The old file is removed before the download, so a failed
                                // download leaves no file behind and the next run sees it as
                                // missing and tries again.
                                if (File.Exists(pluginFile)) { File.Delete(pluginFile); }

                                _log.DebugFunc(() => $"Plugin '{pluginInfo.FileName.ToStringEx()}' download from downloadPath='{downloadPath.ToStringEx()}'");
                                var download = httpClient.GetByteArrayAsync(downloadPath);
                                // Racing the download against a delay of the same length bounds
                                // the wait even if the client timeout does not fire; losing the
                                // race throws, and the general catch logs it.
                                var task = await Task.WhenAny(download, Task.Delay(timeout));
                                if (task != download)
                                {
                                    throw new TimeoutException($"Downloading the plugin '{pluginInfo.FileName.ToStringEx()}' timed out after {timeout.TotalSeconds} seconds from {downloadPath.ToStringEx()}");
                                }
                                var response = await download;
                                File.WriteAllBytes(pluginFile, response);

                                // Copying the server's time onto the file lets the size-and-time
                                // check skip it next time.
                                File.SetLastWriteTimeUtc(pluginFile, pluginInfo.LastWriteTimeUtc);
                                _log.DebugFunc(() => $"Plugin '{pluginFile.ToStringEx()}' was successfully downloaded");
                                download = null;
                            }
                            catch (System.Net.WebException ex)
                            {
                                // Any response text the server sent back is added to the logged
                                // message.
                                string nonSuccessMessage = providerInternal.TryGetResponseString(ex.Response);
                                // Cancels the request that is still in flight before this client
                                // is disposed.
                                httpClient.CancelPendingRequests();
                                string msg = $"Plugin '{pluginFile.ToStringEx()}' download failed from {downloadPath.ToStringEx()}";
                                if (!string.IsNullOrEmpty(nonSuccessMessage))
                                {
                                    msg += $"\r\n{nonSuccessMessage}";
                                }
                                _log.Exception(ex, msg);
                                somethingFailed = true;
                            }
                            catch (Exception ex)
                            {
                                httpClient.CancelPendingRequests();
                                _log.Exception(ex, $"Plugin '{pluginFile.ToStringEx()}' download failed from {downloadPath.ToStringEx()}");
                                somethingFailed = true;
                            }
                        }
                    }
                }

                //-------------------------------------

                if (somethingFailed) apiResult.OperationResult = HierarchyProviderOperationResult.Failure;
                else
                {
                    TaskResultTools.SetSuccess(apiResult, default(DateTime));

                    var lastWriteFile = Path.Combine(centralPluginFolder, cyroRel.API.Plugins.PluginManager.PluginLastWriteFile);
                    // A new marker time is written only when files changed or the marker is
                    // missing; otherwise the stored time is returned, so LoadPlugins finds it
                    // equal to the active copy's and skips recopying.
                    if (somethingUpdated || !File.Exists(lastWriteFile))
                    {
                        try
                        {
                            TaskResultTools.SetSuccess(apiResult, DateTime.UtcNow);
                            // The returned time keeps full precision while the file keeps whole
                            // seconds, so this sync's time is never older than the marker it
                            // wrote.
                            File.WriteAllText(lastWriteFile, apiResult.Result.ToString(cyroRel.API.Plugins.PluginManager.PluginLastWriteFileFormat));
                        }
                        catch (Exception ex)
                        {
                            // If the marker cannot be written, the sync still reports success with
                            // the new time.
                            _log.Exception(ex);
                        }
                    }
                    else
                    {
                        TaskResultTools.SetSuccess(apiResult, Plugin_ReadLastWriteTime(centralPluginFolder));
                    }
                }
                _log.MyDebug(() => apiResult);
                return apiResult;
            }
            finally
            {
                try
                {
                    // Runs however the sync ends after the wait, freeing the slot for other
                    // callers; release errors are swallowed so they do not replace the result.
                    semaphore?.Release();
                }
                catch
                {
                }
            }
        }
        finally
        {
            semaphore = null;
        }
    }


    /// <summary>
    /// The trailing separator on both sides stops prefix matches like "C:\Plugins2\a" against
    /// "C:\Plugins\". A path equal to the base, as for an empty PathName, gives "C:\Plugins\" and
    /// passes, and an empty base resolves against the current directory.
    /// </summary>
    private static bool IsWithinFolder(string baseFolder, string path)
    {
        var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
        if (!Path.EndsInDirectorySeparator(basePath))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        var fullPath = Path.GetFullPath(path) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }


    /// <summary>
    /// Returns DateTime.MinValue when the marker is missing, empty, unreadable or not in the marker
    /// format, so callers treat the folder as out of date.
    /// </summary>
    private DateTime Plugin_ReadLastWriteTime(string path)
    {
        try
        {
            var lastWriteFile = Path.Combine(path, cyroRel.API.Plugins.PluginManager.PluginLastWriteFile);
            if (File.Exists(lastWriteFile))
            {
                var firstLine = File.ReadLines(lastWriteFile).FirstOrDefault();
                if (firstLine != null && DateTime.TryParseExact(firstLine, cyroRel.API.Plugins.PluginManager.PluginLastWriteFileFormat, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat, System.Globalization.DateTimeStyles.None, out var result))
                {
                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            _log.Exception(ex, "Plugin_ReadLastWriteTime: cannot read LastWriteTime assume updated is required");
        }
        return DateTime.MinValue;
    }


    /// <summary>
    /// Copies a folder tree recursively, with subfolders before files, without overwriting existing
    /// files. Failures are logged and gathered in the ref flag, and only a missing source throws.
    /// </summary>
    private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, ref bool wasSomethingFailed)
    {
        DirectoryInfo dir = new DirectoryInfo(sourceDirName);
        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException("Source directory does not exist or could not be found: "
                + sourceDirName.ToStringEx());
        }

        if (!Directory.Exists(destDirName))
        {
            try
            {
                Directory.CreateDirectory(destDirName);
            }
            catch (Exception ex)
            {
                wasSomethingFailed = true;
                _log.Exception(ex, "Cannot create Folder destDirName='" + destDirName.ToStringEx() + "'");
            }
        }

        if (copySubDirs)
        {
            DirectoryInfo[] dirs = dir.GetDirectories();

            foreach (DirectoryInfo subdir in dirs)
            {
                string temppath = System.IO.Path.Combine(destDirName, subdir.Name);
                try
                {
                    // The same flag is passed down, so a failure anywhere in the subtree is
                    // visible when this level copies its files.
                    this.DirectoryCopy(subdir.FullName, temppath, copySubDirs, ref wasSomethingFailed);
                }
                catch (Exception ex)
                {
                    wasSomethingFailed = true;
                    _log.Exception(ex, $"Failed to DirectoryCopy: subdir.FullName='{subdir.FullName.ToStringEx()}', temppath='{temppath.ToStringEx()}', copySubDirs='{copySubDirs}'");
                }
            }
        }

        FileInfo[] files = dir.GetFiles();
        foreach (FileInfo file in files)
        {
            // The name comparison is case-sensitive. Leaving the marker out after an earlier
            // failure makes the destination read as DateTime.MinValue, which forces another copy.
            if (wasSomethingFailed && file.Name.Equals(PluginLastWriteFile))
            {
                continue; // do not overwrite the central available version
            }
            string temppath = System.IO.Path.Combine(destDirName, file.Name);
            try
            {
                // Overwrite is off, so a file already at the destination makes this copy fail and
                // set the flag.
                file.CopyTo(temppath, false);
            }
            catch (Exception ex)
            {
                wasSomethingFailed = true;
                _log.Exception(ex, $"Failed to copy the file='{file.FullName.ToStringEx()}' to temppath='{temppath.ToStringEx()}'");
            }
        }
    }

}
