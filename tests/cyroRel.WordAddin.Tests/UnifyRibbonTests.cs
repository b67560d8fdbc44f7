using System.Diagnostics;
using cyroRel.API.IPC;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using cyroRel.WordAddin;
using cyroRel.WordAddinPlugin;

namespace cyroRel.WordAddin.Tests;

// Word asks the ribbon (handed over by CreateRibbonExtensibilityObject) which buttons are enabled/visible for the active
// document; a document counts as archived once its non-empty "<file>.remote" metadata file exists.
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

    private sealed class Doc : Document
    {
        public App Owner { get; init; }
        public string FullName { get; set; }
        public bool Saved { get; set; } = true;
        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
            ref object LineEnding, ref object AddBiDiMarks, ref object CompatibilityMode) => Saved = true;
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Owner.Threads.Enqueue(Environment.CurrentManagedThreadId);
            Interlocked.Increment(ref Owner.Closed);
            Owner.Docs.Remove(this);
        }
    }

    private sealed class Docs : List<Document>, Documents
    {
        public App Owner { get; init; }
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            Owner.Threads.Enqueue(Environment.CurrentManagedThreadId);
            Interlocked.Increment(ref Owner.Opened);
            var doc = new Doc { Owner = Owner, FullName = (string)FileName };
            Add(doc);
            return doc;
        }
    }

    private sealed class App : Application
    {
        public int Closed, Opened;
        public readonly System.Collections.Concurrent.ConcurrentQueue<int> Threads = new();
        public App() { Docs = new Docs { Owner = this }; }
        public Docs Docs { get; }
        public Documents Documents => Docs;
        public Document ActiveDocument => Docs.LastOrDefault();
        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_NewDocumentEventHandler NewDocument;
        public event ApplicationEvents4_WindowActivateEventHandler WindowActivate;

        public void RaiseAll(Document doc)
        {
            bool cancel = false;
            DocumentOpen?.Invoke(doc);
            DocumentChange?.Invoke();
            WindowActivate?.Invoke(doc, null);
            NewDocument?.Invoke(doc);
            DocumentBeforeClose?.Invoke(doc, ref cancel);
        }
    }

    private readonly string _file = Path.Combine(Path.GetTempPath(), "cyroRelWord_" + Guid.NewGuid().ToString("N") + ".docx");
    private Process _sync;

    public void Dispose()
    {
        File.Delete(_file + ".remote");
        File.Delete(_file);
        if (_sync != null) { _sync.Kill(); _sync.WaitForExit(); }
    }

    [Fact]
    public void Archive_is_offered_until_the_document_is_archived_then_properties_and_email_link()
    {
        var app = new App();
        var ribbon = (UnifyRibbon)new WordAddinPlugin.WordAddin().CreateRibbonExtensibilityObject(app);

        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonArchive"))); // no document open

        app.Docs.Add(new Doc { Owner = app, FullName = _file });
        Assert.True(ribbon.GetEnabled(new Control("UnRibbonButtonArchive2")));
        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonProperties")));
        Assert.False(ribbon.GetVisible(new Control("UnRibbonButtonProperties3")));

        File.WriteAllText(_file + ".remote", "<metadata/>");
        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonArchive3")));
        Assert.True(ribbon.GetEnabled(new Control("UnRibbonButtonEmailLink2")));
        Assert.True(ribbon.GetVisible(new Control("UnRibbonButtonProperties")));
        Assert.False(ribbon.GetVisible(new Control("OfficeBackStage_NotArchivedWarning2")));
    }

    // The sync marks a filed document with its metadata file; Properties and E-mail link read the item URI from it.
    [Fact]
    public void The_metadata_file_the_sync_writes_gives_the_add_in_the_item_uri()
    {
        // the sync's metadata of a filed document (built without the shell worker the sync runs in)
        var synced = (cyroRel.Shell.Common.Metadata.DocumentMetadata)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(cyroRel.Shell.Common.Metadata.DocumentMetadata));
        synced.ItemUri = "nornenia-item://hierarchy=1@path=1$10@eid=7";
        File.WriteAllText(_file, "text");
        Assert.True(cyroRel.Shell.Common.Sync.Syncer.MarkFileSynced(_file, synced));

        var metadata = Nornenia.Unify.Common.BaseMetadata.DeSerializeObject<UnifyRibbon.DocumentMetadata>(_file + ".remote");

        Assert.Equal("nornenia-item://hierarchy=1@path=1$10@eid=7", metadata.ItemUri);
    }

    // At its start the add-in sets up the process service, through which the IPC helper starts cyroRel.Sync when it is not running.
    [Fact]
    public void The_start_initialises_the_process_service()
    {
        new WordAddinPlugin.WordAddin().CreateRibbonExtensibilityObject(new App());

        Assert.True(cyroRel.Common.Services.CommonService.HasProcessService);
    }

    // Word's document and window events redraw the ribbon, so its state follows the active document.
    [Fact]
    public void Document_and_window_events_redraw_the_ribbon()
    {
        var app = new App();
        var ui = new RibbonUI();
        var ribbon = (UnifyRibbon)new WordAddinPlugin.WordAddin().CreateRibbonExtensibilityObject(app);
        ribbon.Ribbon_Load(ui);

        app.RaiseAll(new Doc { Owner = app, FullName = _file });

        Assert.Equal(5, ui.Invalidated);
    }

    // Two Archive clicks wait for two replies: the one reply that came reopens the document once.
    [Fact]
    public void One_archive_reply_reopens_the_document_once()
    {
        IpcIsolation.Use();
        _sync = IpcIsolation.StartSyncProcess();
        File.WriteAllText(_file, "text");
        var app = new App();
        var ribbon = (UnifyRibbon)new WordAddinPlugin.WordAddin().CreateRibbonExtensibilityObject(app);
        ribbon.Ribbon_Load(new RibbonUI());
        app.Docs.Add(new Doc { Owner = app, FullName = _file });

        ribbon.OnAction(new Control("UnRibbonButtonArchive"));
        ribbon.OnAction(new Control("UnRibbonButtonArchive2"));
        using (var sync = new Helper()) sync.SendSyncCommand(_file);
        for (int i = 0; i < 100 && app.Opened == 0; i++) Thread.Sleep(100);
        Thread.Sleep(3500); // one more poll of the reply timers

        Assert.Equal(1, app.Closed);
        Assert.Equal(1, app.Opened);
    }

    // Word's objects belong to Word's thread: the reply closes the archived document and opens the filed copy on the thread that
    // pressed Archive.
    [Fact]
    public void The_archive_reply_is_handled_on_the_thread_that_pressed_archive()
    {
        IpcIsolation.Use();
        _sync = IpcIsolation.StartSyncProcess();
        File.WriteAllText(_file, "text");
        var app = new App();
        var ribbon = (UnifyRibbon)new WordAddinPlugin.WordAddin().CreateRibbonExtensibilityObject(app);
        ribbon.Ribbon_Load(new RibbonUI());
        app.Docs.Add(new Doc { Owner = app, FullName = _file });

        using var word = new UiThread();
        using (var pressed = new ManualResetEventSlim())
        {
            word.Post(_ => { ribbon.OnAction(new Control("UnRibbonButtonArchive")); pressed.Set(); }, null);
            Assert.True(pressed.Wait(10000));
        }
        using (var sync = new Helper()) sync.SendSyncCommand(_file);
        for (int i = 0; i < 100 && app.Opened == 0; i++) Thread.Sleep(100);

        Assert.Equal(1, app.Closed);
        Assert.Equal(1, app.Opened);
        Assert.Equal(new[] { word.ThreadId, word.ThreadId }, app.Threads);
    }
}
