// Stand-in for Microsoft.Office.Interop.Excel: the COM interfaces Excel implements, with the members 045 calls (signatures as the PIA declares them; optional arguments are Type.Missing).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Application
    {
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        Sheets Worksheets { get; }
    }

    public interface Application : _Application
    {
    }

    public interface Workbooks : System.Collections.IEnumerable
    {
        int Count { get; }
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);
    }

    public interface _Workbook
    {
        string FullName { get; }
        bool Saved { get; set; }
        void Save();
        void SaveAs([Optional] object Filename, [Optional] object FileFormat, [Optional] object Password,
            [Optional] object WriteResPassword, [Optional] object ReadOnlyRecommended, [Optional] object CreateBackup,
            [Optional] object AccessMode, [Optional] object ConflictResolution, [Optional] object AddToMru,
            [Optional] object TextCodepage, [Optional] object TextVisualLayout, [Optional] object Local);
        void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook);
    }

    public interface Workbook : _Workbook
    {
    }

    public interface Sheets : System.Collections.IEnumerable
    {
        int Count { get; }
    }

    public interface Window
    {
        string Caption { get; }
    }
}
