/*
 * Resolves assemblies the runtime cannot find by hooking AppDomain.AssemblyResolve and probing a
 * list of folders for a file named after the requested assembly. Each constructor builds that
 * folder list from the installed .NET runtime folders of major version 8, found by running the
 * dotnet CLI, then puts caller-supplied paths in front so they are probed first. ResolveAssembly
 * reduces the requested display name to its simple name, adds ".dll" and hands it to LoadAssembly,
 * which loads the first existing match. Dispose unhooks the handler; the finalizer only sets the
 * disposed flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace cyroRel.Utils
{
    /// <summary>
    /// This class enables a PowerShell Cmdlet to dymamically load assemblies and their dependencies.
    /// </summary>
    public class PowerShellAssemblyResolver : IDisposable
    {
        /// <summary>
        /// Folders probed in order by LoadAssembly, with caller paths ahead of the runtime folders.
        /// </summary>
        private readonly List<string> _dependencyPaths;
        /// <summary>
        /// Makes Dispose idempotent, so the handler is removed at most once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Create a new PowerShellAssemblyResolver class instance.
        /// </summary>
        /// <param name="path">Path of the primary assembly and its dependencies.</param>
        public PowerShellAssemblyResolver(string path)
        {
            WriteLine($"(path: {FormatExtensions.FormatValue(path)}");
            // The runtime folders fill the list first, so the Insert at index 0 below puts the
            // given path ahead of them.
            _dependencyPaths = GetNetRuntimePaths(8);

            if (!string.IsNullOrEmpty(path))
                _dependencyPaths.Insert(0, path);

            // From here until Dispose, every failed assembly load in the current AppDomain reaches
            // ResolveAssembly.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }

        /// <summary>
        /// Create a new PowerShellAssemblyResolver class instance.
        /// </summary>
        /// <param name="paths">Paths of the primary assembly and its dependencies.</param>
        public PowerShellAssemblyResolver(params string[] paths)
        {
            WriteLine($"(paths: {paths?.Select((a) => FormatExtensions.FormatValue(a)).JoinNotNullOrEmpty(", ")}");
            _dependencyPaths = GetNetRuntimePaths(8);

            // Each non-empty path is inserted at index 0, so with paths A, B the probe order
            // becomes B, A, then the runtime folders; a null array adds nothing.
            foreach (string path in paths?.Where((a) => !string.IsNullOrEmpty(a)) ?? Array.Empty<string>())
                _dependencyPaths.Insert(0, path);

            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }

        private Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            WriteLine($"({args.Name} from {args.RequestingAssembly?.FullName})");

            string assemblyName = new AssemblyName(args.Name).Name;
            return LoadAssembly(assemblyName + ".dll");
        }

        /// <summary>
        /// Load an assembly from the path provided in the constructor.
        /// </summary>
        /// <param name="assemblyName">The full name (including extension) of the assembly to load.</param>
        /// <returns>The loaded assembly, or null if the assembly could not be found.</returns>
        public Assembly? LoadAssembly(string assemblyName)
        {
            // The first folder holding the file wins and later folders are not probed; null means
            // no folder had it, which the runtime treats as an unresolved load.
            foreach (string dependencyPath in _dependencyPaths)
            {
                string filename = Path.Combine(dependencyPath, assemblyName);
                if (File.Exists(filename))
                {
                    WriteLine($"Checking {FormatExtensions.FormatValue(filename)} -> found! Loading...");
                    Assembly assembly = Assembly.LoadFile(filename);
                    if (assembly == null)
                        continue;

                    WriteLine($"Loaded {assembly.FullName}");
                    return assembly;
                }

                WriteLine($"Checking {FormatExtensions.FormatValue(filename)} -> not found! ");
            }

            return null;
        }

        /// <summary>
        /// Runs "dotnet --list-runtimes" and returns one folder per framework name: the highest
        /// version with the requested major. Lines whose version string Version rejects are skipped;
        /// any other exception along the way discards every path found so far and yields an empty list.
        /// </summary>
        private List<string> GetNetRuntimePaths(int runtimeMajorVersion)
        {
            // https://github.com/dotnet/designs/blob/master/accepted/2019/runtime-properties.md

            if (runtimeMajorVersion == 0)
                throw new ArgumentException("Runtime major version not provided.", nameof(runtimeMajorVersion));

            // Only these three shared frameworks are kept; any other name in the listing is
            // skipped.
            const string aspNetCore = "Microsoft.AspNetCore.App";
            const string dotNetCore = "Microsoft.NETCore.App";
            const string windowsDesktop = "Microsoft.WindowsDesktop.App";

            try
            {
                Process process = new Process()
                {
                    StartInfo = new ProcessStartInfo()
                    {
                        FileName = "dotnet.exe",
                        Arguments = "--list-runtimes",
                        RedirectStandardOutput = true,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden
                    }
                };

                try
                {
                    WriteLine($"Try: {process.StartInfo.FileName}");
                    // Relies on dotnet.exe being found through PATH; if starting it throws, the
                    // default install folder under Program Files is tried instead.
                    process.Start();
                }
                catch (Exception ex)
                {
                    WriteLine($"Failed: {ex}");
                    // ProgramW6432 names the 64-bit Program Files folder even from a 32-bit
                    // process; the ProgramFiles special folder is used when it is unset.
                    string? path = Environment.GetEnvironmentVariable("ProgramW6432");

                    if (string.IsNullOrEmpty(path))
                        path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

                    process.StartInfo.FileName = Path.Combine(path, "dotnet\\dotnet.exe");
                    WriteLine($"Try: {process.StartInfo.FileName}");
                    // A second failure propagates to the outer catch, which yields an empty list.
                    process.Start();
                }

                // Output is read to the end before waiting, so the child cannot stall on a full
                // output pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                Dictionary<string, (Version version, string path)> runtimes = new Dictionary<string, (Version version, string path)>();

                foreach (string line in output.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // The pattern keeps a bracketed segment as one token despite spaces, e.g.
                    // "Microsoft.NETCore.App 8.0.1 [C:\Program
                    // Files\dotnet\shared\Microsoft.NETCore.App]" yields three words: name,
                    // version and bracketed path.
                    string[] words = Regex.Matches(line, @"\[.*?\]|\S+").Cast<Match>().Select((m) => m.Value).ToArray();
                    if (words.Length < 2)
                        continue;

                    string versionString = words[1];
                    if (!Version.TryParse(versionString, out Version version) || version.Major != runtimeMajorVersion)
                        continue;

                    string name = words[0];
                    string path = words[2];

                    // Stripping the first '[' and last ']' leaves the plain framework folder.
                    int index = path.IndexOf('[');
                    if (index >= 0)
                        path = path.Remove(index, 1);
                    index = path.LastIndexOf(']');
                    if (index >= 0)
                        path = path.Remove(index, 1);

                    WriteLine($"Runtime: {name}, Version: {versionString}, Path: {path}");
                    if (!string.Equals(name, aspNetCore, StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(name, dotNetCore, StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(name, windowsDesktop, StringComparison.OrdinalIgnoreCase))
                        continue;

                    // Appending the version gives the versioned folder, e.g.
                    // ...\Microsoft.NETCore.App\8.0.1.
                    path = Path.Combine(path, version.ToString());

                    // For a repeated name only the highest version is kept: 8.0.1 followed by
                    // 8.0.4 leaves 8.0.4, while an equal or lower later line is ignored.
                    if(runtimes.TryGetValue(name, out var runtime))
                    {
                        if (version > runtime.version)
                            runtimes[name] = (version, path);

                        continue;
                    }

                    runtimes[name] = (version, path);
                }

                // One folder per kept framework name, so at most three entries.
                return runtimes.Values.Select((v) => v.path).ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error reading .NET Core version, assume not installed: {ex}");
            }

            return new List<string>();
        }

        /// <summary>
        /// CallerMemberName fills in the calling method, so output reads like
        /// "PowerShellAssemblyResolver.LoadAssembly Checking ..."; calls from a constructor show
        /// ".ctor".
        /// </summary>
        private static void WriteLine(string message, [CallerMemberName] string method = "")
        {
            Console.WriteLine($"PowerShellAssemblyResolver.{method} {message}");
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose there is no reason for the finalizer to run.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if(!_disposed)
            {
                if(disposing)
                {
                    // The handler is removed only on explicit disposal; its delegate references
                    // this instance, so while subscribed the AppDomain keeps the resolver alive.
                    AppDomain.CurrentDomain.AssemblyResolve -= ResolveAssembly;
                }

                _disposed = true;
            }
        }

        ~PowerShellAssemblyResolver()
        {
            // Runs only once the handler is no longer attached, and touches nothing but the flag.
            Dispose(false);
        }
    }
}
