/*
 * Specializes the common worker for the shell extension process. The static constructor prepares
 * the external process helper and tries to create the singleton without throwing. It does this by
 * obtaining a Serilog logger, with one narrow recovery path, and registering a factory for the
 * private constructor. The refresh and notify overrides each build a fresh Root from the root
 * path, resolve a child by its path relative to the local mirror root, and refresh or notify it.
 * Path helpers turn a folder chain into a local mirror path or a slash path, and the delete
 * methods remove the remote item first and then its mirror copy.
 */
namespace cyroRel.Shell;

using LogicNP.EZNamespaceExtensions;
using System;
using System.IO;
using System.Runtime.InteropServices;
using cyroRel.Common;
using cyroRel.API;
using Serilog;
using Nornenia.Unify.Common;
using cyroRel.Common.WPF;
using cyroRel.Shell.Common;
using cyroRel.Shell.Common.Sync;

public sealed class Worker : Common.Worker
{
    /// <summary>
    /// Assumes the base singleton was produced by this class's factory; if another type was
    /// registered, the cast throws InvalidCastException.
    /// </summary>
    public new static Worker Instance => (Worker)Common.Worker.Instance;

    static Worker()
    {
        // A static constructor runs once, before first use of the type. A throwing type
        // initializer leaves the type unusable, so the instance is requested with failOnError
        // false here.
        ExternalProcessHelper.Init("cyroRel.Shell", true);

        EnsureInstance(failOnError: false);
    }

    /// <summary>
    /// Set to true on each failure path and never reset, even if a later call succeeds.
    /// </summary>
    public static bool EnsureInstanceFailed { get; private set; }

    /// <summary>
    /// Hides the base method so callers get this class's factory; unlike the static constructor, it
    /// throws by default.
    /// </summary>
    public new static bool EnsureInstance(bool failOnError = true)
        => EnsureInstanceInternal(failOnError);

    private static bool EnsureInstanceInternal(bool failOnError = true)
    {
        // Repeat calls return at once without touching logging or the factory again.
        if (HasInstance)
            return true;

        // Init common service with null group
        // Does nothing if the common service is already initialized
        cyroRel.Common.WPF.CommonServices.CommonServiceInitializer.InitializeCommonService(null, null, null, null);

        Serilog.ILogger log = null;

        try
        {
            // Logger creation can fail with TypeInitializationException when the logging stack
            // cannot start, which the first catch handles separately.
            log = Serilog.Log.ForContext<Worker>();
        }
        catch (TypeInitializationException ex)
        {
            // Writes through Trace because no logger exists at this point.
            static void WriteLine(string message)
            {
                System.Diagnostics.Trace.WriteLine(message);
            }

            var message = "Cannot initialize logging for cyroRel.Shell.Worker.Instance";

            var process = System.Diagnostics.Process.GetCurrentProcess();
            WriteLine($"{message}: {ex}{Environment.NewLine}" +
                $"Assembly: {typeof(Worker).AssemblyQualifiedName}{Environment.NewLine}" +
                $"Process: {process.ProcessName}");

            // Recovery only happens when all three conditions hold: the process name, the exact
            // exception message, and a nested FileLoadException for that assembly name. In that
            // case s_log is used if set; otherwise a Serilog logger is built from an empty
            // configuration, which has no sinks. In every other case log stays null.
            if (process.ProcessName.Equals("cyroRel.Standalone", StringComparison.OrdinalIgnoreCase) &&
                ex.Message.Equals("The type initializer for 'log4net.Core.LoggerManager' threw an exception."))
            {
                if (ex.InnerException is TypeInitializationException innerEx &&
                    innerEx.InnerException is System.IO.FileLoadException innerInnerEx &&
                    string.Equals(innerInnerEx.FileName, "System.Configuration.ConfigurationManager, Version=4.0.1.0, Culture=neutral, PublicKeyToken=cc7b13ffcd2ddd51"))
                {

                    log = s_log ?? new Serilog.LoggerConfiguration().CreateLogger();
                }
            }

            // Without a logger, the failure goes to _fallbackLog, whose own exceptions are
            // swallowed. The bare throw rethrows the original exception with its stack intact.
            if (log == null)
            {
                try
                {
                    _fallbackLog.Fatal(ex, $"{message}!");
                }
                catch
                {
                }

                EnsureInstanceFailed = true;

                if (failOnError)
                    throw;
                else
                    return false;
            }
        }
        catch (Exception ex)
        {
            // Covers any other failure from ForContext, with the same reporting and failOnError
            // handling.
            try
            {
                _fallbackLog.Fatal(ex, "Cannot initialize logging for cyroRel.Shell.Worker.Instance!");
            }
            catch
            {
            }

            EnsureInstanceFailed = true;

            if (failOnError)
                throw;
            else
                return false;
        }

        // Let common worker create instance of cyroRel.Shell.Common.Worker
        try
        {
            // The factory captures the logger chosen above; construction happens on the next line
            // so its errors land in this catch.
            SetInstance(() => new Worker(log));

            // Ensure instance to fill Instance property - instance is created here
            _ = Instance;

            return true;
        }
        catch (Exception ex)
        {
            try
            {
                _fallbackLog.Fatal(ex, "Cannot initialize instance of cyroRel.Shell.Worker.Instance!");
            }
            catch
            {
            }

            EnsureInstanceFailed = true;

            if (failOnError)
                throw;

            return false;
        }
    }
    /// <summary>
    /// Stays null if the server could not be created, because the constructor logs that error and
    /// does not rethrow.
    /// </summary>
    private RealShellApiServer RealShellApiServer { get; }

    /// <summary>
    /// Private, so instances come only from the factory registered in EnsureInstanceInternal.
    /// </summary>
    private Worker(Serilog.ILogger log) : base(log)
    {
        try
        {
            RealShellApiServer = new RealShellApiServer(this);
        }
        catch (Exception e)
        {
            Log.Fatal(e, "Error starting up cyroRel.Shell.Worker!");
        }
    }

    /// <summary>
    /// Refreshes the root view and, only inside explorer.exe, every open window whose name matches
    /// one of three strings. Any failure is logged and not rethrown.
    /// </summary>
    public override void RefreshRootAndExplorer()
    {
        try
        {
            Log.Information("RefreshRootAndExplorer()");
            var root = new Root();
            // ROOT_PATH is copied to unmanaged UTF-16 memory and freed right after Initialize
            // returns, so the pointer is valid only for that call.
            var unmanagedStringPointer = Marshal.StringToCoTaskMemUni(
              Root.ROOT_PATH);
            root.Initialize(unmanagedStringPointer);
            Marshal.FreeCoTaskMem(unmanagedStringPointer);

            root.RefreshView();
            root.NotifyUpdated();

            // Explorer windows are refreshed only when running inside explorer.exe. The comparison
            // uses the file name of argument 0, so a full path also matches.
            if (Path.GetFileName(Environment.GetCommandLineArgs()[0]).ToLower() == "explorer.exe")
            {
                // Late-bound COM through reflection; throwOnError true makes a missing class
                // throw, which the catch below logs.
                Type shellAppType = Type.GetTypeFromCLSID(new Guid("13709620-C279-11CE-A49E-444553540000"), true);
                object shell = Activator.CreateInstance(shellAppType);

                object windows = shellAppType.InvokeMember("Windows", System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] { });
                var windowType = windows.GetType();
                // Count and Item are read by name because no interop types are referenced.
                int count = (int)windowType.InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, windows, null);

                for (int i = 0; i < count; i++)
                {
                    var item = windowType.InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, windows, new object[] { i });
                    if (item != null)
                    {
                        var itemType = item.GetType();

                        string itemName = (string)itemType.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, item, null);
                        // Items with any other name, or a null item, are skipped.
                        if (itemName == "Windows Explorer" ||
                            itemName == "File Explorer" ||
                            itemName == "Explorer")
                        {
                            // Refresh
                            itemType.InvokeMember("Refresh", System.Reflection.BindingFlags.InvokeMethod, null, item, null);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "RefreshRootAndExplorer() failed");
        }
    }

    public override void RefreshShell(string remoteFile)
    {
        try
        {
            Log.Information("RefreshShell({RemoteFile})", remoteFile);
            var root = new Root();
            var unmanagedStringPointer = Marshal.StringToCoTaskMemUni(
              Root.ROOT_PATH);
            root.Initialize(unmanagedStringPointer);
            Marshal.FreeCoTaskMem(unmanagedStringPointer);

            // Turns a mirror file path into its folder path relative to the mirror root. The +1
            // drops the separator: with root C:\M and file C:\M\A\b.txt the result is "A". A file
            // directly under the root refreshes the root itself.
            var folderPath = Path.GetDirectoryName(remoteFile);
            if (folderPath.Length <= LocalMirrorRoot.Length)
            {
                root.RefreshView();
                root.NotifyUpdated();
                return;
            }
            var folderMirrorPath = folderPath.Substring(LocalMirrorRoot.Length + 1);

            Log.Debug("RefreshShell folder={FolderMirrorPath}", folderMirrorPath);

            var bindingFlags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

            var culture = (System.Globalization.CultureInfo)null;

            // The constructor is non-public, so Activator builds it with NonPublic and Instance
            // flags. The positional arguments are null, the relative folder path, and false.
            var getChildFromDisplayNameEventArgs = (GetChildFromDisplayNameEventArgs)Activator.CreateInstance(typeof(GetChildFromDisplayNameEventArgs),
                bindingFlags, null, new object[] { null, folderMirrorPath, false }, culture);

            // Only an Element result is refreshed; null or any other type does nothing.
            if (root.GetChildFromDisplayNameEx(getChildFromDisplayNameEventArgs) is Element folder)
            {
                Log.Debug("RefreshShell element={Element}", folder.GetDisplayName());

                folder.RefreshView();
                folder.NotifyUpdated();
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "RefreshShell({RemoteFile}) failed", remoteFile);
        }
    }

    /// <summary>
    /// Expects a full mirror path; the root and its separator are stripped, so C:\M\A\b.txt with
    /// root C:\M becomes A\b.txt. A path no longer than the root makes Substring throw, and the
    /// catch logs it.
    /// </summary>
    public override void NotifyUpdated(string mirrorPath)
    {
        try
        {
            Log.Information("NotifyUpdated({MirrorPath})", mirrorPath);

            var root = new Root();
            var unmanagedStringPointer = Marshal.StringToCoTaskMemUni(Root.ROOT_PATH);
            root.Initialize(unmanagedStringPointer);
            Marshal.FreeCoTaskMem(unmanagedStringPointer);

            var documentMirrorPath = mirrorPath.Substring(LocalMirrorRoot.Length + 1);

            Log.Debug("NotifyUpdated folder={DocumentMirrorPath}", documentMirrorPath);

            var bindingFlags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var culture = (System.Globalization.CultureInfo)null;
            var getChildFromDisplayNameEventArgs = (GetChildFromDisplayNameEventArgs)Activator.CreateInstance(typeof(GetChildFromDisplayNameEventArgs),
                bindingFlags, null, new object[] { null, documentMirrorPath, false }, culture);

            // Only a Document match is notified, and its view is not refreshed, unlike
            // RefreshShell.
            if (root.GetChildFromDisplayNameEx(getChildFromDisplayNameEventArgs) is Document document)
            {
                Log.Debug("NotifyUpdated document={Document}", document.GetDisplayName());

                document.NotifyUpdated();
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "NotifyUpdated({MirrorPath}) failed", mirrorPath);
        }
    }

    public string GetMirrorPath(NSEFolder folder)
    {
        // Path.Combine with an empty second part returns the first, so this yields the folder's
        // own mirror path.
        return GetMirrorPath(folder, string.Empty);
    }

    public string GetMirrorPath(NSEFolder folder, string itemName)
    {
        try
        {
            var path = itemName;

            // Walks up the parents, prepending each name. With Root, then A, then B, and item
            // x.txt, the result is A\B\x.txt, then LocalMirrorRoot\A\B\x.txt. A non-Root folder
            // that is not an Element fails the cast, which the catch turns into null.
            while (folder is not Root)
            {
                path = Path.Combine(((Element)folder).GetName(false), path);
                folder = folder.ParentFolder;
            }

            path = Path.Combine(LocalMirrorRoot, path);

            return path;
        }
        catch (Exception e)
        {
            Log.Error(e, "GetMirrorPath({ItemName}) failed", itemName);
        }

        // Null signals failure; the delete methods pass the result straight to Syncer.
        return null;
    }

    /// <summary>
    /// Builds a forward-slash path by inserting "/name" for each ancestor until ParentFolder is not
    /// an Element. For B under A with item x.txt, the result is /A/B/x.txt. An empty item name
    /// leaves a trailing slash, and 260 is only the initial capacity.
    /// </summary>
    public string GetWebDavPath(Element folder, string itemName)
    {
        try
        {
            var path = new System.Text.StringBuilder(
                "/" + itemName, 260);

            while (folder is not null)
            {
                path.Insert(0, "/" + folder.GetName(false));
                folder = folder.ParentFolder as Element;
            }

            return path.ToString();
        }
        catch (Exception e)
        {
            Log.Error(e, "GetWebDavPath({ItemName}) failed", itemName);
        }

        return null;
    }

    public bool DeleteFile(string itemUri, NSEFolder folder, string fileName)
    {
        try
        {
            // Blocks on the async remote delete of a single URI. The mirror file is removed only
            // after it succeeds.
            var result = Utils.AsyncHelpers.RunSync(() =>
                HierarchyProvider.Document_DeleteAsync([itemUri]));

            // A failed result is logged and the method falls through to return false, leaving the
            // mirror file untouched.
            if (result.IsFailure)
            {
                Log.Error (result.Exception, "DeleteFile({ItemUri}) failed", itemUri);
            }
            else
            {
                var mirrorPath = GetMirrorPath(folder, fileName);

                Log.Information("Deleting {Path}", mirrorPath);

                Syncer.DeleteMirrorFile(mirrorPath);

                return true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "DeleteFile({ItemUri}) failed", itemUri);
        }

        return false;
    }

    public bool DeleteFolder(string itemUri, NSEFolder folder)
    {
        try
        {
            // The remote folder is deleted permanently before any local change.
            var result = Utils.AsyncHelpers.RunSync(() =>
                HierarchyProvider.Element_DeleteAsync(itemUri, permanently: true));

            if (result.IsFailure)
            {
                Log.Error(result.Exception, "DeleteFolder({ItemUri}) failed", itemUri);
            }
            else
            {
                // Here the mirror path comes from folder itself, not from a parent plus a name as
                // in DeleteFile.
                var mirrorPath = GetMirrorPath(folder);

                Log.Information("Deleting {Path}", mirrorPath);

                Syncer.DeleteMirrorFolder(mirrorPath);

                return true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "DeleteFolder({ItemUri}) failed", itemUri);
        }

        return false;
    }
}
