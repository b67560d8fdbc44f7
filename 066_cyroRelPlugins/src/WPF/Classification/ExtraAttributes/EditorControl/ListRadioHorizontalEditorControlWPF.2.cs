/*
 * Exported WPF editor for horizontal radio-list attributes that builds a ListBoxColumnFactory with
 * the "RadioButtonList" style. Entries come from the config's Values as key/value pairs, showing
 * Value and writing Key to the bound property. Unlike the general radio editor, it always lays the
 * items out in a row and never reads an orientation from the config.
 */
namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioHorizontalEditorControl))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ListRadioHorizontalEditorControlWPF : cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.BaseEditorControlWpf
    {
        /// <summary>
        /// Re-typed view of the base editor; it is null if the base is of another type.
        /// </summary>
        private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioHorizontalEditorControl Base => base.Base as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioHorizontalEditorControl;

        public override object GetFactoryControl(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition)
        {
            // Only the config's Values are used here, because orientation and height are fixed
            // below.
            cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioHorizontalEditorControl.ListRadioHorizontalEditorControlConfig config = this.Base.GetConfig(attributeDefinition) as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioHorizontalEditorControl.ListRadioHorizontalEditorControlConfig;

            return new Curion.WPF.Controls.Form.CreateControl(
                 (obj, header, propName) =>
                 {
                     // The attribute's own header wins over the camel-case name of the property.
                     string Header = string.IsNullOrEmpty(attributeDefinition.Header) ? Curion.WPF.Controls.mSupport.CamelToName(header) : attributeDefinition.Header;

                     // A fixed Horizontal orientation and a Height of 24 keep the list on one row,
                     // where the general radio editor sizes its height automatically.
                     return new Curion.WPF.Controls.Form.ListBoxColumnFactory()
                     {
                         Path = Curion.WPF.Controls.mSupport.GetPath(obj, propName),
                         SuppressHeading = string.IsNullOrEmpty(Header.Trim()),
                         Header = Header,
                         ItemsSource = config.Values.GetKeyValuePairs(),
                         Orientation = System.Windows.Controls.Orientation.Horizontal,
                         Height = 24,
                         Width = 500,
                         StyleName = "RadioButtonList",
                         DisplayPath = "Value",
                         ValuePath = "Key",
                         IsRequired = IsRequired(attributeDefinition),
                         IsReadonly = IsReadonly(attributeDefinition)
                     };
                 });
        }
    }
}
