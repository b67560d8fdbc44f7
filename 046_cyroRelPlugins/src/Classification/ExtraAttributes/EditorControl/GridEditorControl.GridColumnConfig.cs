namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public partial class GridEditorControl
    {
        /// <summary>
        /// Named by the web server (ExtraAttributesFieldConversion: using static
        /// ...GridEditorControl.GridColumnConfig); no caller uses a member of it. The column configuration itself is
        /// GridEditorControl.GridColumn.
        /// </summary>
        public static class GridColumnConfig
        {
        }
    }
}
