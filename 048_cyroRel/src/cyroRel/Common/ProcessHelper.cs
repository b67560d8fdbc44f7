/*
 * Wraps Process.Start for opening URLs, Explorer and the application's Sync and Standalone
 * executables, with the overloads funnelling into Start(ProcessStartInfo). The Sync and Standalone
 * launchers resolve their paths through CommonService.ProcessService, check that the file exists,
 * start it without shell execution, and report failure by logging and returning null instead of
 * throwing. StartURL first shell-executes the URL and only falls back to a platform opener when
 * that throws.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

using cyroRel.Common.Services;

using Serilog;

using cyroRel.Utils;

namespace cyroRel.Common;

/// <summary>
/// Helper for executing processes on Windows/Linux/Mac.
/// </summary>
public static class ProcessHelper {
    /// <summary>
    /// Starts the default web browser with the requested URL.
    /// </summary>
    /// <param name="url">URL for the browser to open.</param>
    /// <returns>Started process.</returns>
    public static Process StartURL(string url) {
        try {
            // Uses the default useShellExecute of true, so the OS decides which handler opens the
            // URL.
            return ProcessHelper.Start(url);
        } catch {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                // Caret-escapes cmd metacharacters, starting with the caret itself so later carets
                // are not doubled; for example a&b=1 becomes a^&b=1 and cmd passes the ampersand
                // to start instead of treating it as a command separator.
                url = url.Replace("^", "^^").Replace("&", "^&").Replace("|", "^|").Replace("<", "^<").Replace(">", "^>");
                return ProcessHelper.Start("cmd", $"/c start {url}", true, psi => psi.CreateNoWindow = true);
            } else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) {
                return ProcessHelper.Start("xdg-open", url);
            } else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) {
                return ProcessHelper.Start("open", url);
            } else {
                // Rethrows the original exception from the shell-execute attempt when no platform
                // opener is known.
                throw;
            }
        }
    }
    /// <summary>
    /// Starts the Windows Explorer
    /// </summary>
    public static Process StartExplorer(string arguments) {
        try {
            return ProcessHelper.Start("explorer.exe", arguments, false);
        } catch (Exception ex) {
            // Errors are logged and swallowed, so callers must handle a null result.
            _log.Error(ex, "Failed to start Explorer: explorer.exe {Arguments}", arguments);
            return null;
        }
    }
    [Obsolete("Check UseShellExecute!")]
    public static Process StartUnverified(string fileName, bool? useShellExecute = null) {
        // With no explicit value, UseShellExecute keeps the ProcessStartInfo default.
        if (useShellExecute == null) {
            return Process.Start(new ProcessStartInfo() { FileName = fileName });
        } else {
            return Process.Start(new ProcessStartInfo() { FileName = fileName, UseShellExecute = useShellExecute.Value });
        }
    }
    public static Process Start(string fileName, bool useShellExecute = true) {
        return Process.Start(new ProcessStartInfo() { FileName = fileName, UseShellExecute = useShellExecute });
    }
    /// <summary>
    /// The callback runs after FileName, Arguments and UseShellExecute are set, so it can change or
    /// override them, as StartURL does with CreateNoWindow.
    /// </summary>
    public static Process Start(string fileName, string arguments, bool useShellExecute = true, Action<ProcessStartInfo> updateProcessStartInfo = null) {
        var psi = new ProcessStartInfo() { FileName = fileName, Arguments = arguments, UseShellExecute = useShellExecute };
        if (updateProcessStartInfo != null) {
            updateProcessStartInfo(psi);
        }
        return ProcessHelper.Start(psi);
    }
    public static Process Start(ProcessStartInfo startInfo) {
        return Process.Start(startInfo);
    }
    /// <summary>
    /// Starts the cyroRel Sync application.
    /// </summary>
    public static Process StartSync(string arguments = null, bool logIfNotFound = true, Action<Process> onSuccess = null, Action<Exception> onError = null) {
        // Without a registered process service the Sync path cannot be resolved, so this returns
        // null and does not call onError.
        if (!CommonService.HasProcessService) {
            _log.Error("There is no ProcessHelper initialized!");
            return null;
        }
        _log.Debug("cyroRel.Sync getting path...");
        var syncPath = CommonService.ProcessService.GetSyncExePath();

        // A missing executable returns null without calling onError; logIfNotFound only controls
        // whether this case is logged.
        if (File.Exists(syncPath)) {
            _log.Debug("cyroRel.Sync path exits: {SyncPath}", syncPath);
            try {
                // Shell execution is off, so the executable is launched directly with the given
                // arguments.
                var p = ProcessHelper.Start(syncPath, arguments, false);
                if (p == null) {
                    // A null from Process.Start is turned into an exception so that the catch
                    // below logs it and calls onError the same way as for any other start failure.
                    throw new($"{nameof(Process)}.Start returned null");
                }
                _log.Debug("cyroRel.Sync started started with arguments: {Arguments}", arguments);
                onSuccess?.Invoke(p);
                return p;
            } catch (Exception ex) {
                _log.Error(ex, "Failed to start cyroRel.Sync: {SyncPath} {Arguments}", syncPath, arguments);
                onError?.Invoke(ex);
                return null;
            }
        } else {
            if (logIfNotFound) {
                _log.Error("Could not start cyroRel.Sync. Path does not exists: {SyncPath} {Arguments}", syncPath, arguments);
            }
            return null;
        }
    }

    [Obsolete("Replaced by CommonService.ProcessService.GetSyncExePath()")]
    public static string GetSyncExePath() {
        return CommonService.ProcessService.GetSyncExePath();
    }

    /// <summary>
    /// Starts the cyroRel.Standalone application.
    /// </summary>
    /// <param name="arguments">Arguments for the cyroRel.Standalone.</param>
    public static Process StartStandalone(string arguments, Action<Process> onSuccess = null) {
        // Unlike StartSync, there is no onError callback here: every failure is only logged and
        // returns null.
        var standalonePath = CommonService.ProcessService.GetStandaloneExePath();

        if (File.Exists(standalonePath)) {
            _log.Debug("cyroRel.Standalone path exits: {StandalonePath}", standalonePath.FormatValue());
            try {
                var p = ProcessHelper.Start(standalonePath, arguments, false);
                if (p == null) {
                    throw new($"{nameof(Process)}.Start returned null");
                }
                _log.Debug("cyroRel.Standalone started with arguments: {Arguments}", arguments);
                onSuccess?.Invoke(p);
                return p;
            } catch (Exception ex) {
                _log.Error(ex, "Failed to start cyroRel.Standalone: {StandalonePath} {Arguments}", standalonePath, arguments);
                return null;
            }
        } else {
            _log.Error("Could not start cyroRel.Standalone .Path does not exists: {StandalonePath} {Arguments}", standalonePath, arguments);
            return null;
        }
    }

    [Obsolete("Replaced by CommonService.ProcessService.GetStandaloneExePath()")]
    public static string GetStandaloneExePath() {
        return CommonService.ProcessService.GetStandaloneExePath();
    }
    private static readonly ILogger _log = Log.ForContext(typeof(ProcessHelper));
}
