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

    private sealed class Book : Workbook
    {
        public string FullName { get; set; }
        public bool Saved { get; set; } = true;
        public void Save() => throw new NotSupportedException();
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup,
            object AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local) => throw new NotSupportedException();
        public void Close(object SaveChanges, object Filename, object RouteWorkbook) => throw new NotSupportedException();
    }

    private sealed class Books : List<Workbook>, Workbooks
    {
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru,
            object Local, object CorruptLoad) => throw new NotSupportedException();
    }

    private sealed class SheetList : List<object>, Sheets { }

    private sealed class App : Application
    {
        public Books Books { get; } = new Books();
        public SheetList Sheets { get; } = new SheetList();
        public Workbooks Workbooks => Books;
        public Workbook ActiveWorkbook => Books.LastOrDefault();
        public Sheets Worksheets => Sheets;
    }

    private readonly string _file = Path.Combine(Path.GetTempPath(), "cyroRelExcel_" + Guid.NewGuid().ToString("N") + ".xlsx");

    public void Dispose() => File.Delete(_file + ".remote");

    [Fact]
    public void Archive_is_offered_until_the_workbook_is_archived_then_properties_and_email_link()
    {
        var app = new App();
        var ribbon = (UnifyRibbon)new ExcelAddinPlugin.ExcelAddin().CreateRibbonExtensibilityObject(app);

        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonArchive"))); // no worksheet
        Assert.False(ribbon.GetVisible(new Control("UnRibbonButtonArchive"))); // no workbook

        app.Books.Add(new Book { FullName = _file });
        app.Sheets.Add(new object());
        Assert.True(ribbon.GetEnabled(new Control("UnRibbonButtonArchive")));
        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonEmailLink")));

        File.WriteAllText(_file + ".remote", "<metadata/>");
        Assert.False(ribbon.GetEnabled(new Control("UnRibbonButtonArchive")));
        Assert.True(ribbon.GetEnabled(new Control("UnRibbonButtonProperties")));
        Assert.True(ribbon.GetVisible(new Control("UnRibbonButtonProperties")));
        Assert.False(ribbon.GetVisible(new Control("UnRibbonButtonArchive")));
    }
}
