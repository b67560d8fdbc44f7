// Added for the build: GridEditorControl.GridColumnConfig is named by the web server
// (065 ExtraAttributesFieldConversion.cs: using static ...GridEditorControl.GridColumnConfig;) but is
// declared in neither GridEditorControl version, and no caller uses a member of it. The column
// configuration itself is GridEditorControl.GridColumn.
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public partial class GridEditorControl
    {
        public static class GridColumnConfig
        {
        }
    }
}
