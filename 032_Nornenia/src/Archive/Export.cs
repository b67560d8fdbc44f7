namespace Nornenia.Archive;

using System.Collections.Generic;
using System.IO;

/// <summary>
/// Exportiert Archiv-Objekte auf ein physikalisches (lokales) Medium, so als ob der Export-Vorgang eine "lokale" FileSave-Option wäre.
/// </summary>
public class Export
{
    /// <summary>
    /// Der (einzige) Konstruktor der Export-Klasse, momentan kein Parameter notwendig
    /// </summary>
    public Export()
    {
    }

    /// <summary>
    /// Exportiert die Inhalte eines Dokuments auf einen lokalen Datenträger.
    /// </summary>
    /// <param name="doc">Welches Objekt soll exportiert werden</param>
    /// <param name="rootDir">Das Verzeichnis, in das die Inhalte geschrieben werden.</param>
    /// <param name="paa">INorneniaArchive Schnittstelle, die für den Zugriff auf die physikalischen Daten verwendet werden soll.</param>
    /// <returns>Liste der Dateinamen, die exportiert wurden.</returns>
    public List<string> SaveContentsToDisk(IDocument doc, string rootDir, INorneniaArchive paa)
    {
        // One path per content, in the order of doc.Contents; an empty list when the document has
        // no contents.
        List<string> ret = new List<string>();
        foreach (IContent cont in doc.Contents)
            ret.Add(SaveContentsToDisk(cont, rootDir, paa));

        return ret;
    }

    /// <summary>
    /// Exportiert den Inhalt eines IContent-Objekts auf einen lokalen Datenträger.
    /// </summary>
    /// <param name="cont">Welches Obejkt soll exportiert werden</param>
    /// <param name="rootDir">Das Verzeichnis, in das der Inhalt geschrieben wird.</param>
    /// <param name="paa">INorneniaArchive Schnittstelle, die für den Zugriff auf die physikalischen Daten verwendet werden soll.</param>
    /// <returns>Dateiname nach dem Export.</returns>
    public string SaveContentsToDisk(IContent cont, string rootDir, INorneniaArchive paa)
    {
        // Name is the content id, ".cnt", then the file name with no separator, e.g. ConId 7 and
        // "a.pdf" give "7.cnta.pdf" under rootDir.
        var path = System.IO.Path.Combine(rootDir, cont.ConId + ".cnt" + cont.File.Name);
        // An existing file with that name is overwritten, because the stream is opened with
        // FileMode.Create.
        SaveContentsToPath(cont, path, paa);
        return path;
    }

    /// <summary>
    /// Exportiert den Inhalt eines IContent-Objekts auf einen lokalen Datenträger.
    /// </summary>
    /// <param name="cont">Welches Obejkt soll exportiert werden</param>
    /// <param name="path">Der Pfad, unter dem eine *neue* Datei angelegt wird, in die der Inhalt des Archivobjekts geschrieben wird.</param>
    /// <param name="paa">INorneniaArchive Schnittstelle, die für den Zugriff auf die physikalischen Daten verwendet werden soll.</param>
    public void SaveContentsToPath(IContent cont, string path, INorneniaArchive paa)
    {
        using FileOut file = paa.GetFile(cont.File.Id);
        using FileStream output = new FileStream(path, FileMode.Create);
        // Copies the archive stream into the new file and checks it against the MD5 supplied with
        // it.
        Nornenia.Utils.Helper.CopyWithCheck(file.File, output, file.Md5);
    }
}
