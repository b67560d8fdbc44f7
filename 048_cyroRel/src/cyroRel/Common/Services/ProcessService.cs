/*
 * Finds the cyroRel.Sync and cyroRel.Standalone executables by trying an ordered list of candidate
 * paths and returning the first one that exists on disk. The public Get methods go through Me to
 * FindSync or FindStandalone, which default the directory and call FindApplication.
 * FindApplication walks the lazily yielded candidates from EnumerateApplicationFolders and
 * resolves each against the executable directory. The installation folder comes from the registry
 * INSTALLDIR value, or else from the URI handler's open command, and is cached once found.
 * ProcessLocations defers building each path until it is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

using cyroRel.Registry;

using Serilog;

namespace cyroRel.Common.Services
{
    /// <summary>
    /// Locates on disk/in registry locations for cyroRel and related applications.
    /// </summary>
    public class ProcessService : IProcessService, IProcessServiceInternal
    {
        /// <summary>
        /// Cache of the installation folder, set only by a successful lookup. While it is null or
        /// empty, every enumeration repeats the registry reads.
        /// </summary>
        private string _installationPath;

        /// <summary>
        /// Optional absolute solution folder that supplies the last candidate; while it is null
        /// that candidate is not yielded.
        /// </summary>
        internal string devSolutionPath { private get; set; }

        /// <summary>
        /// Constructs an instance
        /// </summary>
        /// <param name="registryUtil">An instance of an implementation of <see cref="IRegistryUtil"/>. Must not be <code>null</code>.</param>
        internal ProcessService(
            ILogger log,
            IRegistryUtil registryUtil,
            IProcessServiceInternal me = null)
        {
            Log = log;
            RegistryUtil = registryUtil ?? throw new ArgumentNullException(nameof(registryUtil));
            // Internal steps are called through Me, so an IProcessServiceInternal passed as me can
            // replace them; by default it is this instance.
            Me = me ?? this;
        }

        private ILogger Log { get; }

        internal IRegistryUtil RegistryUtil { get; }

        private IProcessServiceInternal Me { get; }

        /// <summary>
        /// Locates an installed cyroRel.Sync.
        /// </summary>
        /// <returns>Path to <code>cyroRel.Sync.exe</code> or string.empty if it cannot be located</returns>
        public string GetSyncExePath()
        {
            // Passing null makes FindSync fall back to the executable directory.
            string syncPath = Me.FindSync(null);
            if (!string.IsNullOrEmpty(syncPath))
            {
                // A found path is made absolute, so "C:\A\B\..\cyroRel.Sync\cyroRel.Sync.exe"
                // becomes "C:\A\cyroRel.Sync\cyroRel.Sync.exe". An empty result is returned as
                // string.Empty.
                if (File.Exists(syncPath))
                {
                    syncPath = Path.GetFullPath(syncPath);
                }
            }
            Log.Debug("syncPath={SyncPath}", syncPath);
            return syncPath;
        }

        string IProcessServiceInternal.FindSync(string executableDirectory)
        {
            executableDirectory ??= CurrentDomainHelper.GetExecutableDirectory();
            Log.Debug("executableDirectory={ExecutableDirectory}", executableDirectory);
            return Me.FindApplication(executableDirectory, @"cyroRel.Sync", @"cyroRel.Sync.exe");
        }

        /// <summary>
        /// Locates an installed cyroRel.Standalone.
        /// </summary>
        /// <returns>Path to <code>cyroRel.Standalone.exe</code> or string.empty if it cannot be located</returns>
        public string GetStandaloneExePath()
        {
            string standalonePath = Me.FindStandalone(null);
            if (!string.IsNullOrEmpty(standalonePath))
            {
                if (File.Exists(standalonePath))
                {
                    standalonePath = Path.GetFullPath(standalonePath);
                }
            }
            Log.Debug("standalonePath={StandalonePath}", standalonePath);
            return standalonePath;
        }

        string IProcessServiceInternal.FindStandalone(string executableDirectory)
        {
            executableDirectory ??= CurrentDomainHelper.GetExecutableDirectory();
            Log.Debug("ExecutableDirectory={ExecutableDirectory}", executableDirectory);
            return Me.FindApplication(executableDirectory, @"cyroRel.Standalone", @"cyroRel.Standalone.exe");
        }

        private string GetExecutableDirectory()
        {
            string codeBase = Assembly.GetExecutingAssembly().Location;
            string filePath = Path.GetDirectoryName(new Uri(codeBase).LocalPath);
            return filePath;
        }

        string IProcessServiceInternal.FindApplication(string executableDirectory, string appFolder, string appFile)
        {
            // The executable paths - where to look for the application
            if (string.IsNullOrEmpty(executableDirectory))
            {
                throw new ArgumentNullException(
                                   nameof(executableDirectory),
                                   @"The executable directory must be specified!");
            }
            // appFolder is not checked; ToPath drops a null or empty folder, and Path.Combine in
            // the installation and dev candidates accepts an empty one.
            if (string.IsNullOrEmpty(appFile))
            {
                throw new ArgumentNullException(
                                   nameof(appFile),
                                   @"The application filename must be specified!");
            }

            // The folders to test
            IEnumerable<ProcessLocations> folders = Me.EnumerateApplicationFolders(executableDirectory, appFolder, appFile, false);

            // Everything set up, try to locate the <appFile> by testing each folder againt the directories and return as soon as a match is found.
            foreach (ProcessLocations folder in folders)
            {
                // Path.Combine returns the second part unchanged when it is rooted, so absolute
                // candidates pass through. Relative ones such as
                // "..\cyroRel.Sync\cyroRel.Sync.exe" are joined to the executable directory.
                string appPath = Path.Combine(executableDirectory, folder.Path);

                // Because the candidates are yielded lazily, the registry lookup for later
                // candidates runs only if the earlier ones are missing.
                if (File.Exists(appPath))
                {
                    Log.Debug(@"Using {AppFile} from {Location}", appFile, folder.Desc);
                    return appPath;
                }
            }

            Log.Warning(@"Could not locate {AppFile}", appFile);
            // Not finding the file yields string.Empty rather than null or an exception.
            return string.Empty;
        }

        /// <summary>
        /// Yields candidates in a fixed order: the executable's own folder, a sibling app folder,
        /// the registry installation folder, four developer build outputs, and finally the dev
        /// solution folder.
        /// </summary>
        IEnumerable<ProcessLocations> IProcessServiceInternal.EnumerateApplicationFolders(
            string executableDirectory,
            string appFolder,
            string appFile,
            bool excludeInstallationFolder)
        {
            // First, test the current folder 
            string thisFolder = executableDirectory == null ? appFile : Path.Combine(executableDirectory, appFile);
            // Prio 0 here plays no part in ordering; only the developer build group is sorted.
            yield return new ProcessLocations(0, () => thisFolder, @"the current folder");

            // ..\<appFolder>\<appFile>
            yield return new ProcessLocations(0, () => ToPath(@"..", appFolder, appFile), @"an relative installation folder");

            // <InstallationFolder from Registry>\<appFolder>\<appFile>
            string installationFolder = FindInstallationFolder();
            // This candidate is skipped when neither registry source gives a usable folder.
            if (installationFolder != null)
            {
                yield return new ProcessLocations(0, () => Path.Combine(installationFolder, appFolder, appFile), @"an installation folder");
            }

            // Prio puts net8.0-windows outputs before net48, and four levels up before three.
            // Running from C:\S\App\bin\Release\net8.0-windows, four ".." steps reach C:\S, giving
            // C:\S\cyroRel.Sync\bin\Release\net8.0-windows\cyroRel.Sync.exe.
            ProcessLocations[] parts = new[]
                                      {
                                          new ProcessLocations(20, () => ToPath(@"..", "..", "..", "..", appFolder, "bin", "Release", "net8.0-windows", appFile), @"a developer build (net8-windows #1)"),
                                          new ProcessLocations(21, () => ToPath(@"..", "..", "..", appFolder, "bin", "Release", "net8.0-windows", appFile), @"a developer build (net8-windows #2)"),
                                          new ProcessLocations(40, () => ToPath(@"..", "..", "..", "..", appFolder, "bin", "Release", "net48", appFile), @"a developer build (net48 #1)"),
                                          new ProcessLocations(41, () => ToPath(@"..", "..", "..", appFolder, "bin", "Release", "net48", appFile), @"a developer build (net48 #2)")
                                      };
            // OrderBy is stable, so entries with equal Prio keep their array order.
            foreach (ProcessLocations folder in parts.OrderBy(a => a.Prio))
            {
                yield return folder;
            }

            // <dev solution folder>\<appFolder>\bin\Release\net8.0-windows\<appFile>
            string devSolutionFolder = FindDevSolutionFolder();
            if (devSolutionFolder != null)
            {
                yield return new ProcessLocations(0, () => Path.Combine(devSolutionFolder, appFolder, "bin", "Release", "net8.0-windows", appFile), @"an absolute dev folder");
            }
        }

        /// <summary>
        /// Tries the cache, then the INSTALLDIR value, then the URI open command, and returns the
        /// first usable folder or null.
        /// </summary>
        private string FindInstallationFolder()
        {
            if (!string.IsNullOrEmpty(_installationPath))
            {
                return _installationPath;
            }

            if (RegistryUtil == null)
            {
                return null;
            }

            RegistryPath defaultCyroRelEnvironment = Me.GetDefaultCyroRelEnvironment();
            string path = RegistryUtil.GetStringValue(Log, defaultCyroRelEnvironment, "INSTALLDIR", RegistryView.Registry64);
            // INSTALLDIR is accepted only if it names an existing directory; otherwise the open
            // command is tried.
            if (path != null && Directory.Exists(path))
            {
                _installationPath = path;
                Log.Debug("Using installation path {Path} from [{RegistryPath}].INSTALLDIR", _installationPath, defaultCyroRelEnvironment.GetRegEditPath(true));
                return _installationPath;
            }

            Log.Warning("[{RegistryPath}].INSTALLDIR has no existing path: {Value}", defaultCyroRelEnvironment.GetRegEditPath(true), path);
            RegistryPath cyroRelUriCommand = GetCyroRelUriCommand();
            string syncCommand = RegistryUtil.GetStringValue(Log, cyroRelUriCommand, string.Empty, RegistryView.Registry64);
            if (syncCommand != null)
            {
                // The first token of the open command is taken as the executable path, for example
                // "C:\X\cyroRel.Sync\cyroRel.Sync.exe" "%1".
                string syncExePath = CommandLineSplitter.SplitCommandLine(syncCommand).FirstOrDefault();
                // File.Exists is false for a null token, so a missing or empty command also falls
                // through to the warning.
                if (File.Exists(syncExePath))
                {
                    string syncDirectory = Path.GetDirectoryName(syncExePath);
                    // The installation folder is the parent of the executable's folder: with
                    // C:\X\cyroRel.Sync\cyroRel.Sync.exe it becomes C:\X.
                    DirectoryInfo parent = syncDirectory == null ? null : Directory.GetParent(syncDirectory);
                    // For an executable in a root directory, GetParent gives null, so null is
                    // returned and nothing is cached.
                    _installationPath = parent?.FullName;
                    Log.Debug("Using installation path {Path} from [{RegistryPath}]={Value}", _installationPath, cyroRelUriCommand.GetRegEditPath(true), syncCommand);
                    return _installationPath;
                }
            }

            Log.Warning("[{RegistryPath}] has no path to an installed cyroRel.Sync: {Value}", cyroRelUriCommand.GetRegEditPath(true), syncCommand);
            return null;

        }

        /// <summary>
        /// The key path depends on process bitness, and FindInstallationFolder reads it through the
        /// 64-bit registry view. A 64-bit process names the Wow6432Node path explicitly; a 32-bit
        /// process uses the plain path.
        /// </summary>
        RegistryPath IProcessServiceInternal.GetDefaultCyroRelEnvironment()
        {
            if (!Environment.Is64BitProcess)
            {
                return new RegistryPath(RegistryHive.LocalMachine, @"Software\ZenneBex\cyroRel\Environment\default");
            }

            return new RegistryPath(RegistryHive.LocalMachine, @"Software\Wow6432Node\ZenneBex\cyroRel\Environment\default");
        }

        private RegistryPath GetCyroRelUriCommand()
        {
            // The open command of the cyroRel URI handler, whose first token is taken as the
            // cyroRel.Sync path.
            return new RegistryPath(RegistryHive.ClassesRoot, "cyroRel\\shell\\open\\command");
        }

        private string FindDevSolutionFolder()
        {
            string path = devSolutionPath;
            return path;
        }

        /// <summary>
        /// Produces a relative path, which FindApplication resolves against the executable
        /// directory.
        /// </summary>
        private string ToPath(params string[] parts)
        {
            // Null and empty segments are dropped, so a null appFolder still gives a valid path,
            // for example "..\cyroRel.Sync.exe".
            return Path.Combine(parts?.Where(p => !string.IsNullOrEmpty(p)).ToArray() ?? Array.Empty<string>());
        }
    }

    /// <summary>
    /// One candidate location: Prio orders the developer build group, Desc is used in log messages,
    /// and Path is computed on first read.
    /// </summary>
    [DebuggerDisplay("#{Prio} {Desc} {Path}")]
    public class ProcessLocations
    {
        private readonly Lazy<string> _path;

        public int Prio { get; }

        /// <summary>
        /// The first read runs the delegate, and later reads reuse its result.
        /// </summary>
        public string Path => _path.Value;

        public string Desc { get; }

        public ProcessLocations(int prio, Func<string> path, string desc)
        {
            Prio = prio;
            _path = new Lazy<string>(path);
            Desc = desc;
        }
    }
}
