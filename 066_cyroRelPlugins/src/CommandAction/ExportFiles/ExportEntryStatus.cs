using System.Linq.Expressions;
using System.Net.NetworkInformation;

namespace cyroRel.Plugins.CommandAction.ExportFiles;

/// <summary>
/// Per-entry outcome of a file export; every value except Pending and OK is a failure kind.
/// </summary>
public enum ExportEntryStatus
{
    /// <summary>
    /// Dokument wird gerade heruntergeladen (im gleichen Thread)
    /// </summary>
    Pending,
    /// <summary>
    /// Export hat geklappt
    /// </summary>
    OK,
    /// <summary>
    /// Download hat nicht geklappt
    /// </summary>
    ErrorDownload,
    /// <summary>
    /// Es gibt zu lange Ordnennamen (oder Kindordner) mit mehr als 255 Zeichen
    /// </summary>
    ErrorMaxFolderNameLength,
    /// <summary>
    /// Es gibt zu lange Dateinamen mit mehr als 255 Zeichen
    /// </summary>
    ErrorMaxFileNameLength,
    /// <summary>
    /// Der gesamte Pfad ist zu lang
    /// </summary>
    ErrorMaxCompletePathNameLength,
    /// <summary>
    /// Es gibt zu viele verschachtelte Ebenen (mehr als 10)
    /// </summary>
    ErrorMaxFolderLevel,
    /// <summary>
    /// Es gibt nicht erlaubte Zeichen bei Ordner-oder Dokumentnamen
    /// </summary>
    ErrorUseOnlyWindowsPathCharacters
}
