// Example host of 045 cyroRel.ExcelAddin: does the part of the Office COM loader (create the add-in, CreateRibbonExtensibilityObject,
// hand the ribbon to Excel) and of Excel (GetCustomUI, Ribbon_Load, the callbacks, made workbooks and their events), and presses
// Archive, Properties and E-mail link for two saved workbooks and one that was never saved. The IPC messages are shown by the
// cyroRel.Sync stand-in (SyncSide.cs of the Word example) the example starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using cyroRel.Office.Example;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Nornenia.Unify.Common;

namespace cyroRel.ExcelAddin.Example
{
    internal static class Program
    {
        /// <summary>
        /// The lambda serializes a DocumentMetadata carrying the item URI for the given remote
        /// file; Run is the scenario body and receives a work directory.
        /// </summary>
        private static int Main(string[] args) =>
            OfficeHost.Main(args, "cyroRel.ExcelAddin", (remoteFile, itemUri) => BaseMetadata.SerializeObject(new UnifyRibbon.DocumentMetadata { ItemUri = itemUri }, remoteFile), Run);

        private static void Run(string work)
        {
            var excel = new ExcelApp();
            var ui = new RibbonUI();

            Console.WriteLine("Office COM loader: creates the add-in and asks it for the ribbon");
            var addIn = new ExcelAddinPlugin.ExcelAddin();
            // The returned object is cast to UnifyRibbon, so any other ribbon type would throw
            // InvalidCastException here.
            var ribbon = (UnifyRibbon)addIn.CreateRibbonExtensibilityObject(excel);
            Console.WriteLine($"  process service initialised: {cyroRel.Common.Services.CommonService.HasProcessService}");
            var xml = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Excel.Workbook"));
            // Only ids starting with "UnRibbon" are listed; those are the ids the scenario presses
            // later.
            Console.WriteLine("  GetCustomUI buttons: " + string.Join(", ", xml.Descendants().Select(d => (string)d.Attribute("id")).Where(id => id != null && id.StartsWith("UnRibbon"))));
            // Ribbon_Load receives the RibbonUI before the first State call queries enabled
            // states.
            ribbon.Ribbon_Load(ui);
            State(ribbon, excel, ui);

            var a = Path.Combine(work, "Budget A.xlsx");
            var b = Path.Combine(work, "Budget B.xlsx");
            // The files must exist before OpenFile, because Book reads the content of a saved
            // workbook from disk.
            File.WriteAllText(a, "Budget A");
            File.WriteAllText(b, "Budget B");

            // Three cases: a saved workbook that is then edited (Saved becomes false), a saved
            // unchanged one, and a never-saved one. Each raises its open or create events before
            // State prints.
            foreach (var open in new Action[] { () => excel.OpenFile(a).Edit(), () => excel.OpenFile(b), () => excel.CreateWorkbook("Book3") })
            {
                Console.WriteLine();
                open();
                State(ribbon, excel, ui);
                OfficeHost.Press(ribbon.OnAction, "UnRibbonButtonArchive");
                // the add-in polls for cyroRel.Sync's reply every 3 s, then closes the workbook and opens the filed copy
                for (int i = 0; i < 100 && !ribbon.GetEnabled(new Control("UnRibbonButtonProperties")); i++) Thread.Sleep(100);
                State(ribbon, excel, ui);
                OfficeHost.Press(ribbon.OnAction, "UnRibbonButtonProperties");
                OfficeHost.Press(ribbon.OnAction, "UnRibbonButtonEmailLink2");
            }

            Console.WriteLine();
            // Activating the first listed workbook moves it to the end of Books, which makes it
            // ActiveWorkbook.
            excel.Activate(excel.Books.First());
            State(ribbon, excel, ui);
            Console.WriteLine($"  open workbooks: {string.Join(", ", excel.Books.Select(w => OfficeHost.Show(w.FullName)))}");
            // Counts the files in the work directory that match the pattern "cyroRelExcel
            // (*).xlsx".
            Console.WriteLine($"  saved copies of never-saved workbooks left in %temp%: {Directory.GetFiles(work, "cyroRelExcel (*).xlsx").Length}");
        }

        /// <summary>
        /// The active workbook's FullName is passed, or null when no workbook is open.
        /// </summary>
        private static void State(UnifyRibbon ribbon, ExcelApp excel, RibbonUI ui) =>
            OfficeHost.State(ribbon.GetEnabled, ui, excel.ActiveWorkbook?.FullName);
    }

    /// <summary>Excel: the open workbooks (the last one is active, each with one sheet) and the application events it raises.</summary>
    internal sealed class ExcelApp : Application
    {
        /// <summary>
        /// Order is activation order: the last element is the active workbook.
        /// </summary>
        internal readonly WorkbookList Books;
        public ExcelApp() { Books = new WorkbookList(this); }

        public Workbooks Workbooks => Books;
        public Workbook ActiveWorkbook => Books.LastOrDefault();
        /// <summary>
        /// One sheet is reported while any workbook is open, otherwise none.
        /// </summary>
        public Sheets Worksheets => new SheetList(Books.Count == 0 ? 0 : 1);

        public event AppEvents_NewWorkbookEventHandler NewWorkbook;
        public event AppEvents_SheetActivateEventHandler SheetActivate;
        public event AppEvents_WindowActivateEventHandler WindowActivate;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;

        /// <summary>
        /// The book is added before WorkbookOpen and WorkbookActivate fire, so handlers already see
        /// it as ActiveWorkbook.
        /// </summary>
        internal Book OpenFile(string file)
        {
            var book = new Book(this, file, true);
            Books.Add(book);
            Console.WriteLine($"  Excel opens {OfficeHost.Show(file)}: WorkbookOpen, WorkbookActivate");
            WorkbookOpen?.Invoke(book);
            WorkbookActivate?.Invoke(book);
            return book;
        }

        internal void CreateWorkbook(string name)
        {
            var book = new Book(this, name, false);
            Books.Add(book);
            Console.WriteLine($"  Excel creates the never-saved '{name}': NewWorkbook, WorkbookActivate");
            NewWorkbook?.Invoke(book);
            WorkbookActivate?.Invoke(book);
        }

        /// <summary>
        /// Removing and re-adding moves the book to the end of the list; the window and sheet
        /// arguments of the events are null.
        /// </summary>
        internal void Activate(Workbook book)
        {
            Books.Remove(book);
            Books.Add(book);
            Console.WriteLine($"  Excel activates the window of {OfficeHost.Show(book.FullName)}: WindowActivate, SheetActivate");
            WindowActivate?.Invoke(book, null);
            SheetActivate?.Invoke(null);
        }

        internal void Close(Book book)
        {
            // A WorkbookBeforeClose handler can set cancel through the ref argument, and the book
            // then stays open.
            bool cancel = false;
            Console.WriteLine($"  Excel closes {OfficeHost.Show(book.FullName)}: WorkbookBeforeClose");
            WorkbookBeforeClose?.Invoke(book, ref cancel);
            if (!cancel) Books.Remove(book);
        }
    }

    internal sealed class WorkbookList : List<Workbook>, Workbooks
    {
        private readonly ExcelApp _excel;
        public WorkbookList(ExcelApp excel) { _excel = excel; }

        /// <summary>
        /// Every option is ignored, so Workbooks.Open raises the same events as OpenFile.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru,
            object Local, object CorruptLoad) => _excel.OpenFile(Filename);
    }

    internal sealed class SheetList : List<object>, Sheets
    {
        /// <summary>
        /// Names the sheets "Sheet1", "Sheet2" and so on up to count.
        /// </summary>
        public SheetList(int count) { for (int i = 0; i < count; i++) Add("Sheet" + (i + 1)); }
    }

    /// <summary>A workbook: its content lives in memory until it is saved to a file.</summary>
    internal sealed class Book : Workbook
    {
        private readonly ExcelApp _excel;
        private string _content;

        public Book(ExcelApp excel, string fullName, bool saved)
        {
            _excel = excel;
            FullName = fullName;
            Saved = saved;
            // A never-saved book gets generated content, and its FullName is only the given name,
            // without a directory.
            _content = saved ? File.ReadAllText(fullName) : "New content of " + fullName;
        }

        public string FullName { get; private set; }
        public bool Saved { get; set; }

        /// <summary>The user changes a cell.</summary>
        internal void Edit()
        {
            // Editing clears Saved, so the add-in sees unsaved changes for this workbook.
            _content += " (edited)";
            Saved = false;
            Console.WriteLine($"  the user edits {OfficeHost.Show(FullName)}");
        }

        public void Save()
        {
            File.WriteAllText(FullName, _content);
            Saved = true;
            Console.WriteLine($"  Excel saves {OfficeHost.Show(FullName)}");
        }

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup,
            object AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            // Filename must be a string, or the cast throws; the other SaveAs options are ignored
            // and Save writes to the new path.
            FullName = (string)Filename;
            Save();
        }

        /// <summary>
        /// The parameters are ignored; closing goes through ExcelApp.Close, which raises
        /// WorkbookBeforeClose and may be cancelled.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook) => _excel.Close(this);
    }
}
