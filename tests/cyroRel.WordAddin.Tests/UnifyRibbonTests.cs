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

    private sealed class Doc : Document
    {
        public string FullName { get; set; }
        public bool Saved { get; set; } = true;
        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
            ref object LineEnding, ref object AddBiDiMarks, ref object CompatibilityMode) => throw new NotSupportedException();
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => throw new NotSupportedException();
    }

    private sealed class Docs : List<Document>, Documents
    {
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform) => throw new NotSupportedException();
    }

    private sealed class App : Application
    {
        public Docs Docs { get; } = new Docs();
        public Documents Documents => Docs;
        public Document ActiveDocument => Docs.LastOrDefault();
    }

    private readonly string _file = Path.Combine(Path.GetTempPath(), "cyroRelWord_" + Guid.NewGuid().ToString("N") + ".docx");

    public void Dispose() => File.Delete(_file + ".remote");

    [Fact]
    public void Archive_is_offered_until_the_document_is_archived_then_properties_and_email_link()
    {
        var app = new App();
        var ribbon = (UnifyRibbon)new WordAddinPlugin.WordAddin().CreateRibbonExtensibilityObject(app);

        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonArchive"))); // no document open

        app.Docs.Add(new Doc { FullName = _file });
        Assert.True(ribbon.GetEnabled(new Control("UnRibbonButtonArchive2")));
        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonProperties")));
        Assert.False(ribbon.GetVisible(new Control("UnRibbonButtonProperties3")));

        File.WriteAllText(_file + ".remote", "<metadata/>");
        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonArchive3")));
        Assert.True(ribbon.GetEnabled(new Control("UnRibbonButtonEmailLink2")));
        Assert.True(ribbon.GetVisible(new Control("UnRibbonButtonProperties")));
        Assert.False(ribbon.GetVisible(new Control("OfficeBackStage_NotArchivedWarning2")));
    }
}
