/*
 * Exported WPF editor for list-combo attributes that builds an igComboEditorFactory drop-down
 * bound to the attribute's property. The config's Values become key/value pairs, with Value shown
 * to the user and Key written to the property. The config also switches multi-selection and
 * contains-filtering on the combo.
 */
namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListComboEditorControl))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ListComboEditorControlWPF : cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.BaseEditorControlWpf
    {
        /// <summary>
        /// Re-typed view of the base editor; it is null if the base is of another type.
        /// </summary>
        private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListComboEditorControl Base => base.Base as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListComboEditorControl;

        public override object GetFactoryControl(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition)
        {
            cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListComboEditorControl.ListComboEditorControlConfig config = this.Base.GetConfig(attributeDefinition) as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListComboEditorControl.ListComboEditorControlConfig;
            return new Curion.WPF.Controls.Form.CreateControl(
                (obj, header, propName) =>
                {
                    // The attribute's own header wins over the camel-case name of the property.
                    string Header = string.IsNullOrEmpty(attributeDefinition.Header) ? Curion.WPF.Controls.mSupport.CamelToName(header) : attributeDefinition.Header;

                    // In the factory, Stretch true with a NaN MaxWidth makes the combo stretch and
                    // use its default Width only as MinWidth. IsMultiple switches the binding to
                    // SelectedValues and shows checkboxes. UseContains adds a case-insensitive
                    // contains filter on the displayed text.
                    return new igComboEditorFactory()
                    {
                        Path = Curion.WPF.Controls.mSupport.GetPath(obj, propName),
                        SuppressHeading = string.IsNullOrEmpty(Header.Trim()),
                        Header = Header, 
                        StyleName = "comboEditorStyle",
                        ItemsSource = config.Values.GetKeyValuePairs(),
                        DisplayPath = "Value",
                        ValuePath = "Key",
                        MaxWidth = double.NaN,
                        Height = 24,
                        Stretch = true,
                        IsRequired = this.IsRequired(attributeDefinition),
                        IsReadonly = this.IsReadonly(attributeDefinition),
                        IsMultiple = config.IsMultiple,
                        UseContains = config.UseContains
                    };
                });
        }
    }
}
