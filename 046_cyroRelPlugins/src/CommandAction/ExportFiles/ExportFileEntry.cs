/*
 * A plain data holder for one file in an export: its local names and path, source URI, WebDAV
 * name, size, download status and a validity flag.
 */
namespace cyroRel.Plugins.CommandAction.ExportFiles {
    public class ExportFileEntry
    {
        public string LocalShortName { get; set; }
        public string LocalLongName { get; set; }
        public string LocalPath { get; set; }
        public string URI { get; set; }
        public string Webdavname { get; set; }
        public long Filesize { get; set; }
        public ExportEntryStatus DownloadStatus { get; set; }
        public bool IsValid { get; set; }
    }
}
