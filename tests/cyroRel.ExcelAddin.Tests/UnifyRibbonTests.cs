using System.Diagnostics;
using cyroRel.API.IPC;
using cyroRel.WordAddin.Tests;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using cyroRel.ExcelAddin;

namespace cyroRel.ExcelAddin.Tests;

// Excel asks the ribbon which buttons are enabled/visible; the active workbook counts as archived once its non-empty
// "<file>.remote" metadata file exists. Enabled needs a worksheet, visible an open workbook.
public class UnifyRibbonTests : IDisposable
{
    private sealed class Control : IRibbonControl
    {
        public Control(string id) { Id = id; }
        public string Id { get; }
        public object Context => null;
        public string Tag => null;
    }

    private sealed class RibbonUI : IRibbonUI
    {
        public int Invalidated;
        public void Invalidate() => Interlocked.Increment(ref Invalidated);
        public void InvalidateControl(string ControlID) => Interlocked.Increment(ref Invalidated);
    }

    private sealed class Book : Workbook
    {
        public App Owner { get; init; }
        public string FullName { get; set; }
        public bool Saved { get; set; } = true;
        public void Save() => Saved = true;
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup,
            object AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local) => throw new NotSupportedException();
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            Owner.Threads.Enqueue(Environment.CurrentManagedThreadId);
            Interlocked.Increment(ref Owner.Closed);
            Owner.Books.Remove(this);
        }
    }

    private sealed class Books : List<Workbook>, Workbooks
    {
        public App Owner { get; init; }
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru,
            object Local, object CorruptLoad)
        {
            Owner.Threads.Enqueue(Environment.CurrentManagedThreadId);
            Interlocked.Increment(ref Owner.Opened);
            var book = new Book { Owner = Owner, FullName = Filename };
            Add(book);
            return book;
        }
    }

    private sealed class SheetList : List<object>, Sheets { }

    private sealed class App : Application
    {
        public int Closed, Opened;
        public readonly System.Collections.Concurrent.ConcurrentQueue<int> Threads = new();
        public App() { Books = new Books { Owner = this }; }
        public Books Books { get; }
        public SheetList Sheets { get; } = new SheetList();
        public Workbooks Workbooks => Books;
        public Workbook ActiveWorkbook => Books.LastOrDefault();
        public Sheets Worksheets => Sheets;
        public event AppEvents_NewWorkbookEventHandler NewWorkbook;
        public event AppEvents_SheetActivateEventHandler SheetActivate;
        public event AppEvents_WindowActivateEventHandler WindowActivate;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;

        public void RaiseAll(Workbook book)
        {
            bool cancel = false;
            NewWorkbook?.Invoke(book);
            SheetActivate?.Invoke(null);
            WindowActivate?.Invoke(book, null);
            WorkbookActivate?.Invoke(book);
            WorkbookBeforeClose?.Invoke(book, ref cancel);
            WorkbookOpen?.Invoke(book);
        }
    }

    private readonly string _file = Path.Combine(Path.GetTempPath(), "cyroRelExcel_" + Guid.NewGuid().ToString("N") + ".xlsx");
    private Process _sync;

    public void Dispose()
    {
        File.Delete(_file + ".remote");
        File.Delete(_file);
        if (_sync != null) { _sync.Kill(); _sync.WaitForExit(); }
    }

    [Fact]
    public void Archive_is_offered_until_the_workbook_is_archived_then_properties_and_email_link()
    {
        var app = new App();
        var ribbon = (UnifyRibbon)new ExcelAddinPlugin.ExcelAddin().CreateRibbonExtensibilityObject(app);

        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonArchive"))); // no worksheet
        Assert.False(ribbon.GetVisible(new Control("UnRibbonButtonArchive"))); // no workbook

        app.Books.Add(new Book { Owner = app, FullName = _file });
        app.Sheets.Add(new object());
        Assert.True(ribbon.GetEnabled(new Control("UnRibbonButtonArchive")));
        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonEmailLink")));

        File.WriteAllText(_file + ".remote", "<metadata/>");
        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonArchive")));
        Assert.True(ribbon.GetEnabled(new Control("UnRibbonButtonProperties")));
        Assert.True(ribbon.GetVisible(new Control("UnRibbonButtonProperties")));
        Assert.False(ribbon.GetVisible(new Control("UnRibbonButtonArchive")));
    }

    // At its start the add-in sets up the process service, through which the IPC helper starts cyroRel.Sync when it is not running.
    [Fact]
    public void The_start_initialises_the_process_service()
    {
        new ExcelAddinPlugin.ExcelAddin().CreateRibbonExtensibilityObject(new App());

        Assert.True(cyroRel.Common.Services.CommonService.HasProcessService);
    }

    // Excel's workbook, sheet and window events redraw the ribbon, so its state follows the active workbook.
    [Fact]
    public void Workbook_sheet_and_window_events_redraw_the_ribbon()
    {
        var app = new App();
        var ui = new RibbonUI();
        var ribbon = (UnifyRibbon)new ExcelAddinPlugin.ExcelAddin().CreateRibbonExtensibilityObject(app);
        ribbon.Ribbon_Load(ui);

        app.RaiseAll(new Book { Owner = app, FullName = _file });

        Assert.Equal(6, ui.Invalidated);
    }

    // Two Archive clicks wait for two replies: the one reply that came reopens the workbook once.
    [Fact]
    public void One_archive_reply_reopens_the_workbook_once()
    {
        IpcIsolation.Use();
        _sync = IpcIsolation.StartSyncProcess();
        File.WriteAllText(_file, "cells");
        var app = new App();
        var ribbon = (UnifyRibbon)new ExcelAddinPlugin.ExcelAddin().CreateRibbonExtensibilityObject(app);
        ribbon.Ribbon_Load(new RibbonUI());
        app.Books.Add(new Book { Owner = app, FullName = _file });
        app.Sheets.Add(new object());

        ribbon.OnAction(new Control("UnRibbonButtonArchive"));
        ribbon.OnAction(new Control("UnRibbonButtonArchive2"));
        using (var sync = new Helper()) sync.SendSyncCommand(_file);
        for (int i = 0; i < 100 && app.Opened == 0; i++) Thread.Sleep(100);
        Thread.Sleep(3500); // one more poll of the reply timers

        Assert.Equal(1, app.Closed);
        Assert.Equal(1, app.Opened);
    }

    // The reply closes the archived workbook, even when another workbook became active while it was awaited.
    [Fact]
    public void Archive_reply_closes_the_archived_workbook_not_the_active_one()
    {
        IpcIsolation.Use();
        _sync = IpcIsolation.StartSyncProcess();
        File.WriteAllText(_file, "cells");
        var app = new App();
        var ribbon = (UnifyRibbon)new ExcelAddinPlugin.ExcelAddin().CreateRibbonExtensibilityObject(app);
        ribbon.Ribbon_Load(new RibbonUI());
        var archived = new Book { Owner = app, FullName = _file };
        app.Books.Add(archived);
        app.Sheets.Add(new object());

        ribbon.OnAction(new Control("UnRibbonButtonArchive"));
        var other = new Book { Owner = app, FullName = _file + ".other.xlsx" };
        app.Books.Add(other);
        using (var sync = new Helper()) sync.SendSyncCommand(_file);
        for (int i = 0; i < 100 && app.Opened == 0; i++) Thread.Sleep(100);

        Assert.DoesNotContain(archived, app.Books);
        Assert.Contains(other, app.Books);
    }

    // Excel's objects belong to Excel's thread: the reply closes the archived workbook and opens the filed copy on the thread that
    // pressed Archive.
    [Fact]
    public void The_archive_reply_is_handled_on_the_thread_that_pressed_archive()
    {
        IpcIsolation.Use();
        _sync = IpcIsolation.StartSyncProcess();
        File.WriteAllText(_file, "cells");
        var app = new App();
        var ribbon = (UnifyRibbon)new ExcelAddinPlugin.ExcelAddin().CreateRibbonExtensibilityObject(app);
        ribbon.Ribbon_Load(new RibbonUI());
        app.Books.Add(new Book { Owner = app, FullName = _file });
        app.Sheets.Add(new object());

        using var excel = new UiThread();
        using (var pressed = new ManualResetEventSlim())
        {
            excel.Post(_ => { ribbon.OnAction(new Control("UnRibbonButtonArchive")); pressed.Set(); }, null);
            Assert.True(pressed.Wait(10000));
        }
        using (var sync = new Helper()) sync.SendSyncCommand(_file);
        for (int i = 0; i < 100 && app.Opened == 0; i++) Thread.Sleep(100);

        Assert.Equal(1, app.Closed);
        Assert.Equal(1, app.Opened);
        Assert.Equal(new[] { excel.ThreadId, excel.ThreadId }, app.Threads);
    }
}
