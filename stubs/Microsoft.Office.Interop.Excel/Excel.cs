// Stand-in for Microsoft.Office.Interop.Excel: the COM interfaces Excel implements, with the members and events 045 uses (signatures as the PIA declares them; optional arguments are Type.Missing).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Application
    {
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        Sheets Worksheets { get; }
    }

    public interface Application : _Application, AppEvents_Event
    {
    }

    /// <summary>The Excel application events an add-in subscribes to (raised by Excel).</summary>
    public interface AppEvents_Event
    {
        event AppEvents_NewWorkbookEventHandler NewWorkbook;
        event AppEvents_SheetActivateEventHandler SheetActivate;
        event AppEvents_WindowActivateEventHandler WindowActivate;
        event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
    }

    public delegate void AppEvents_NewWorkbookEventHandler(Workbook Wb);
    public delegate void AppEvents_SheetActivateEventHandler(object Sh);
    public delegate void AppEvents_WindowActivateEventHandler(Workbook Wb, Window Wn);
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);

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
