/*
 * Reports whether a download during the PST export ended normally or with an error.
 */
namespace cyroRel.Forms.Controls.ExportToPst;

public enum DownloadStatus
{
    Ok,
    Error
}
