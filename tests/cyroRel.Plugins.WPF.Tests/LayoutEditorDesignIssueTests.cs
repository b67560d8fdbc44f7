using cyroRel.Plugins.Classification.LayoutEditor;
using cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;

namespace cyroRel.Plugins.WPF.Tests;

// The designer maps each stored field type of a layout to a control kind; an unknown type is a design issue
// (a warning in the shared issue log) and is drawn as a text box.
public class LayoutEditorDesignIssueTests
{
    [Fact]
    public void KnownFieldTypesMapWithoutIssue()
    {
        ErrorLogger.Instance.Reset();
        var layout = new[] { "List_Combo", "Currency", "ImageBasedValue", "Boolean_Checkbox", "tab" };
        var kinds = layout.Select(Controlmapper.MapControl).ToArray();

        Assert.Equal(new[] { DesignerControlType.ComboboxControl, DesignerControlType.TextboxControl, DesignerControlType.GridControl,
            DesignerControlType.CheckboxControl, DesignerControlType.TabControl }, kinds);
        Assert.Empty(ErrorLogger.Instance.Values ?? new());
    }

    [Fact]
    public void UnknownFieldTypeIsLoggedAsWarningAndDrawnAsTextBox()
    {
        ErrorLogger.Instance.Reset();

        Assert.Equal(DesignerControlType.TextboxControl, Controlmapper.MapControl("text")); // case-sensitive: "text" is not "Text"

        var issue = Assert.Single(ErrorLogger.Instance.Values);
        Assert.Equal("Warning", issue.Class);
        Assert.Contains("text", issue.Description);
    }
}
