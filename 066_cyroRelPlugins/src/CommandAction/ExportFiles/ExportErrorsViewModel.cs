/*
 * Holds the export entries listed in an error view. The parameterless constructor fills sample
 * entries for the designer and is marked obsolete as an error, so compiled code cannot call it.
 * Runtime code supplies the real list.
 */
using cyroRel.Utils;

namespace cyroRel.Plugins.CommandAction.ExportFiles;

public class ExportErrorsViewModel : ViewModelBase
{
    public List<ExportFileEntry> Entries { get;}

    [Obsolete("Design Time Contructor", true)]
    public ExportErrorsViewModel()
    {
        Entries = new()
        {
            new()
            {
                Webdavname = "webDavName1.txt",
                LocalPath = "localPath1",
                DownloadStatus = ExportEntryStatus.ErrorDownload,
            }, 
            new()
            {
                Webdavname = "webDavName2.msg",
                Subject = "subject2",
                LocalPath = "localPath2",
                DownloadStatus = ExportEntryStatus.ErrorMaxFolderNameLength,
            },
            new()
            {
                Webdavname = "webDavName3.doc",
                LocalPath = "localPath3",
                DownloadStatus = ExportEntryStatus.ErrorMaxFolderLevel,
            }
        };
    }

    public ExportErrorsViewModel(List<ExportFileEntry> entries)
    {
        // A null argument becomes an empty list. Entries has no setter, so bindings never see
        // null.
        Entries = entries ?? [];
    }
}
