// GridEditorControl.GridColumnConfig is named by the web server (ExtraAttributesFieldConversion.cs: using static
// ...GridEditorControl.GridColumnConfig;); no caller uses a member of it. The column configuration itself is
// GridEditorControl.GridColumn.
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public partial class GridEditorControl
    {
        public static class GridColumnConfig
        {
        }
    }
}
