// Example host of 061 cyroRel.WordAddin: does the part of the Office COM loader (create the add-in, CreateRibbonExtensibilityObject,
// hand the ribbon to Word) and of Word (GetCustomUI, Ribbon_Load, the callbacks, made documents and their events), and presses
// Archive, Properties and E-mail link for two saved documents and one that was never saved. The IPC messages are shown by the
// cyroRel.Sync stand-in (SyncSide.cs) the example starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using cyroRel.Office.Example;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Nornenia.Unify.Common;

namespace cyroRel.WordAddin.Example
{
    internal static class Program
    {
        private static int Main(string[] args) =>
            OfficeHost.Main(args, "cyroRel.WordAddin", (remoteFile, itemUri) => BaseMetadata.SerializeObject(new UnifyRibbon.DocumentMetadata { ItemUri = itemUri }, remoteFile), Run);

        private static void Run(string work)
        {
            var word = new Word();
            var ui = new RibbonUI();

            Console.WriteLine("Office COM loader: creates the add-in and asks it for the ribbon");
            var addIn = new WordAddinPlugin.WordAddin();
            // The cast assumes the returned object is this UnifyRibbon and throws if it is not.
            var ribbon = (UnifyRibbon)addIn.CreateRibbonExtensibilityObject(word);
            Console.WriteLine($"  process service initialised: {cyroRel.Common.Services.CommonService.HasProcessService}");
            var xml = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Word.Document"));
            // Only ids starting with UnRibbon are listed, which filters out any other elements
            // that carry an id.
            Console.WriteLine("  GetCustomUI buttons: " + string.Join(", ", xml.Descendants().Select(d => (string)d.Attribute("id")).Where(id => id != null && id.StartsWith("UnRibbon"))));
            // Hands over the counting RibbonUI, so each later State line shows how many
            // invalidations the add-in has made.
            ribbon.Ribbon_Load(ui);
            State(ribbon, word, ui);

            var a = Path.Combine(work, "Report A.docx");
            var b = Path.Combine(work, "Report B.docx");
            File.WriteAllText(a, "Report A");
            File.WriteAllText(b, "Report B");

            // A saved file goes through these steps just like the never-saved document; the
            // never-saved one has no file, so it has to be saved into the example folder, which
            // serves as %temp%, before it can be filed.
            foreach (var open in new Action[] { () => word.OpenFile(a), () => word.OpenFile(b), () => word.CreateDocument("Document3") })
            {
                Console.WriteLine();
                open();
                State(ribbon, word, ui);
                OfficeHost.Press(ribbon.OnAction, "UnRibbonButtonArchive");
                // the add-in polls for cyroRel.Sync's reply every 3 s, then closes the document and opens the filed copy
                for (int i = 0; i < 100 && !ribbon.GetEnabled(new Control("UnRibbonButtonProperties")); i++) Thread.Sleep(100);
                // Properties becoming enabled is the sign the filed copy is active. The wait above
                // gives up after 100 × 100 ms = 10 s, and the example continues either way.
                State(ribbon, word, ui);
                OfficeHost.Press(ribbon.OnAction, "UnRibbonButtonProperties");
                OfficeHost.Press(ribbon.OnAction, "UnRibbonButtonEmailLink2");
            }

            Console.WriteLine();
            // First() is the oldest document still open; Activate moves it to the end of the list,
            // which makes it ActiveDocument.
            word.Activate(word.Docs.First());
            State(ribbon, word, ui);
            Console.WriteLine($"  open documents: {string.Join(", ", word.Docs.Select(d => OfficeHost.Show(d.FullName)))}");
            // Counts files in the example folder whose names match cyroRel (*).docx.
            Console.WriteLine($"  saved copies of never-saved documents left in %temp%: {Directory.GetFiles(work, "cyroRel (*).docx").Length}");
        }

        /// <summary>
        /// Reads the ribbon through GetEnabled, as Word would, and reports the state against the
        /// active document.
        /// </summary>
        private static void State(UnifyRibbon ribbon, Word word, RibbonUI ui) =>
            OfficeHost.State(ribbon.GetEnabled, ui, word.ActiveDocument?.FullName);
    }

    /// <summary>Word: the open documents (the last one is active) and the application events it raises.</summary>
    internal sealed class Word : Application
    {
        /// <summary>
        /// List order is window order: the last entry is the active document, so adding or
        /// re-adding a document activates it.
        /// </summary>
        internal readonly DocumentList Docs;
        public Word() { Docs = new DocumentList(this); }

        public Documents Documents => Docs;
        public Document ActiveDocument => Docs.LastOrDefault();

        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_NewDocumentEventHandler NewDocument;
        public event ApplicationEvents4_WindowActivateEventHandler WindowActivate;

        /// <summary>
        /// The document is in the list before DocumentOpen and then DocumentChange are raised, so
        /// handlers already see it as ActiveDocument.
        /// </summary>
        internal Document OpenFile(string file)
        {
            var doc = new Doc(this, file, true);
            Docs.Add(doc);
            Console.WriteLine($"  Word opens {OfficeHost.Show(file)}: DocumentOpen, DocumentChange");
            DocumentOpen?.Invoke(doc);
            DocumentChange?.Invoke();
            return doc;
        }

        /// <summary>
        /// Raises NewDocument instead of DocumentOpen. FullName is just the given name, not a path,
        /// and Saved is false.
        /// </summary>
        internal void CreateDocument(string name)
        {
            var doc = new Doc(this, name, false);
            Docs.Add(doc);
            Console.WriteLine($"  Word creates the never-saved '{name}': NewDocument, DocumentChange");
            NewDocument?.Invoke(doc);
            DocumentChange?.Invoke();
        }

        /// <summary>
        /// Remove followed by Add moves the document to the end. Only WindowActivate is raised, not
        /// DocumentChange.
        /// </summary>
        internal void Activate(Document doc)
        {
            Docs.Remove(doc);
            Docs.Add(doc);
            Console.WriteLine($"  Word activates the window of {OfficeHost.Show(doc.FullName)}: WindowActivate");
            WindowActivate?.Invoke(doc, null);
        }

        /// <summary>
        /// A handler can veto the close by setting cancel; the document then stays open and
        /// DocumentChange is not raised.
        /// </summary>
        internal void Close(Doc doc)
        {
            bool cancel = false;
            Console.WriteLine($"  Word closes {OfficeHost.Show(doc.FullName)}: DocumentBeforeClose, DocumentChange");
            DocumentBeforeClose?.Invoke(doc, ref cancel);
            if (cancel) return;
            Docs.Remove(doc);
            DocumentChange?.Invoke();
        }
    }

    internal sealed class DocumentList : List<Document>, Documents
    {
        private readonly Word _word;
        public DocumentList(Word word) { _word = word; }

        /// <summary>
        /// Opening through the interop Documents.Open goes through OpenFile, so it raises the same
        /// events as the example's own opens. Only FileName is used.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform) => _word.OpenFile((string)FileName);
    }

    /// <summary>A document: its text lives in memory until it is saved to a file.</summary>
    internal sealed class Doc : Document
    {
        private readonly Word _word;
        private string _text;

        public Doc(Word word, string fullName, bool saved)
        {
            _word = word;
            FullName = fullName;
            Saved = saved;
            // A saved document reads its file now, so that file must exist. An unsaved one gets
            // placeholder text that SaveAs2 writes later.
            _text = saved ? File.ReadAllText(fullName) : "New text of " + fullName;
        }

        public string FullName { get; private set; }
        public bool Saved { get; set; }

        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
            ref object LineEnding, ref object AddBiDiMarks, ref object CompatibilityMode)
        {
            // FullName changes first, so the document is known by its new path from here on. Saved
            // becomes true, which is what tells a saved document from a never-saved one.
            FullName = (string)FileName;
            File.WriteAllText(FullName, _text);
            Saved = true;
            Console.WriteLine($"  Word saves {OfficeHost.Show(FullName)}");
        }

        /// <summary>
        /// The Close arguments are ignored; Word.Close raises the events and may be cancelled.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => _word.Close(this);
    }
}
