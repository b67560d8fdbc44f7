/*
 * Helpers for exporting search results. They build an export entry's path, item URI, file name and
 * title, derive file names and folder paths, and work with breadcrumbs. They also hash strings
 * with MD5 and detect 64-bit Office.
 */
namespace cyroRel.Forms.Controls.ExportToPst;

public interface IExportToPstUtils
{
    bool BuildExportEntry(SearchResultItem searchResultItem, string exportedFolderName, bool creatorSubfolders, bool useSubfolders, out (string path, string itemUri, string filename, string title) values);
    string CalculateFileName(SearchResultItem searchResultItem);
    string CalculatePath(SearchResultItem searchResultItem, string exportedFolderName, bool creatorSubfolders, bool useSubfolders);
    string LocateField(SearchResultItem searchResultItem, DocumentField field);
    string CutTrailingParts(string breadcumb, int partsToCut);
    string BreadcrumbToPath(string breadcumb);
    string CalculateMD5Hash(string input);
    bool IsOffice64Bit();
}
