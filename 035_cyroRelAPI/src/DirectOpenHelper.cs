using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using Nornenia.Unify.Common;

namespace cyroRel.API;

/// <summary>
/// Helper for Direct Open
/// </summary>
[SupportedOSPlatform("windows7.0")]
internal class DirectOpenHelper
{
    /// <summary>
    /// Log
    /// </summary>
    private readonly log4net.ILog _log;

    /// <summary>
    /// S_OK -> Result OK
    /// </summary>
    private const uint S_OK = 0;

    /// <summary>
    /// Data was missing to determine how to launch a protocol.
    /// </summary>
    private const uint S_FALSE = 1;

    /// <summary>
    /// ERROR_NO_ASSOCIATION -> error code (when user right "edit", but no associated)
    /// </summary>
    private const uint ERROR_NO_ASSOCIATION = 2147943555;

    /// <summary>
    /// Flags for AssocQueryString function
    /// </summary>
    [Flags]
    private enum AssocF : uint
    {
        None = 0,
        Init_NoRemapCLSID = 0x1,
        Init_ByExeName = 0x2,
        Open_ByExeName = 0x2,
        Init_DefaultToStar = 0x4,
        Init_DefaultToFolder = 0x8,
        /// <summary>
        /// Exclude user customization 
        /// </summary>
        NoUserSettings = 0x10,
        /// <summary>
        /// Return filename without truncation
        /// </summary>
        NoTruncate = 0x20,
        Verify = 0x40,
        RemapRunDll = 0x80,
        NoFixUps = 0x100,
        IgnoreBaseClass = 0x200,
        Init_IgnoreUnknown = 0x400,
        Init_FixedProgId = 0x800,
        IsProtocol = 0x1000,
        InitForFile = 0x2000,
    }

    /// <summary>
    /// String types for AssocQueryString function
    /// </summary>
    private enum AssocStr
    {
        Command = 1,
        Executable,
        FriendlyDocName,
        FriendlyAppName,
        NoOpen,
        ShellNewValue,
        DDECommand,
        DDEIfExec,
        DDEApplication,
        DDETopic,
        InfoTip,
        QuickTip,
        TileInfo,
        ContentType,
        DefaultIcon,
        ShellExtension,
        DropTarget,
        DelegateExecute,
        SupportedUriProtocols,
        ProgID,
        AppID,
        AppPublisher,
        AppIconReference,
        Max
    }

    /// <summary>
    /// Determines the application that is associated with a file type or URL protocol.
    /// https://learn.microsoft.com/en-us/windows/win32/api/shlwapi/nf-shlwapi-assocquerystringa
    /// </summary>
    /// <param name="flags"></param>
    /// <param name="str"></param>
    /// <param name="pszAssoc"></param>
    /// <param name="pszExtra"></param>
    /// <param name="pszOut"></param>
    /// <param name="pcchOut"></param>
    /// <returns></returns>
    [DllImport("Shlwapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern uint AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, string pszExtra, [Out] StringBuilder pszOut, ref uint pcchOut);

    /// <summary>
    /// Construct
    /// </summary>
    /// <param name="log"></param>
    public DirectOpenHelper(log4net.ILog log)
    {
        _log = log;
    }

    /// <summary>
    /// Query association
    /// </summary>
    /// <param name="association"></param>
    /// <param name="extension"></param>
    /// <param name="verb"></param>
    /// <returns></returns>
    private string AssocQueryString(AssocStr association, string extension, string verb = null)
    {
        // The first attempt uses 250 characters, and the capacity must equal length.
        uint length = 250;
        var result = new StringBuilder((int)length);

        // length is in and out, counted in characters. It is the buffer capacity on entry and may
        // be updated by the call.
        uint ret = AssocQueryString(AssocF.None, association, extension, verb, result, ref length);
        if (ret == S_OK)
        {
            // An empty string is treated the same as no association.
            return result.Length > 0
                ? result.ToString()
                : null;
        }

        // This is the HRESULT form of Win32 error 1155. It means no program is registered for the
        // verb, so callers get null and can fall back.
        if (ret == ERROR_NO_ASSOCIATION)
        {
            return null;
        }

        // Retry with a buffer of the size written back into length. A second failure throws
        // instead of returning null.
        if (ret == S_FALSE)     // length will be filled with actual buffer size for out
        {
            result = new StringBuilder((int)length);
            ret = AssocQueryString(AssocF.None, association, extension, verb, result, ref length);
            if (ret != S_OK)
            {
                throw new InvalidOperationException($"Could not determine associated string. Error code: {ret}");
            }

            return result.Length > 0
                ? result.ToString()
                : null;
        }

        throw new InvalidOperationException($"Could not determine associated string, unable to get the required buffer length. Error code: {ret}");
    }

    /// <summary>
    /// Resolve execute for extension
    /// </summary>
    /// <param name="extension"></param>
    /// <param name="allowedExecs"></param>
    /// <param name="getPath"></param>
    /// <returns></returns>
    [SupportedOSPlatform("windows7.0")]
    public ProcessStartInfo GetExecuteCmd(string extension, System.Collections.Generic.List<string> allowedExecs, Func<string> getPath)
    {
        // The program for the "edit" verb is preferred. When there is none, the default verb (null
        // extra) is tried next.
        var cmd = AssocQueryString(AssocStr.Executable, extension, "edit");
        if (cmd == null)
        {
            cmd = AssocQueryString(AssocStr.Executable, extension);
            if (cmd == null)
            {
                _log.DebugCmn(() => $"Extension '{extension}' has no program associated!");
                return null;
            }
        }

        _log.DebugCmn(() => $"Extension '{extension}' associated with application '{cmd}'!");

        // A null list allows any program, and an empty list rejects all. Entries match the end of
        // the executable path, ignoring case, so "winword.exe" matches a full path ending in
        // "WINWORD.EXE".
        if (allowedExecs != null && !allowedExecs.Any(e => cmd.EndsWith(e, StringComparison.InvariantCultureIgnoreCase)))
        {
            _log.DebugCmn(() => $"Extension '{extension}' associated with application '{cmd}' -> should not be opened directly!");
            return null;
        }

        string p= null;
        try
        {
            // The path is only requested after the program passed the allow check. A failure is
            // logged and treated like a missing path.
            p = getPath();
        }
        catch (Exception e)
        {
            _log.Warn($"Extension '{extension}' associated with application '{cmd}' cannot start, failed to get the WebDAV path: {e.Message} ", e);
            p = null;
        }

        if (p == null)
        {
            return null;
        }

        _log.DebugFunc(() => $"Try to open: {cmd}, \"{p}\"");

        // Quotes keep a path with spaces as one argument. Shell execute is off, so the resolved
        // executable itself is started.
        return new ProcessStartInfo(cmd, $"\"{p}\"")
        {
            UseShellExecute = false
        };
    }
}
