/*
 * Exported WPF editor for radio-list attributes that builds a ListBoxColumnFactory with the
 * "RadioButtonList" style, one entry per configured value. Entries come from the config's Values
 * as key/value pairs, showing Value and writing Key to the bound property. The list's orientation
 * is taken from the config and falls back to horizontal.
 */
using cyroRel.Utils;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioEditorControl))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ListRadioEditorControlWPF : cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.BaseEditorControlWpf
    {
        /// <summary>
        /// Re-typed view of the base editor; it is null if the base is of another type.
        /// </summary>
        private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioEditorControl Base => base.Base as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioEditorControl;

        public override object GetFactoryControl(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition)
        {
            cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioEditorControl.ListRadioEditorControlConfig config = this.Base.GetConfig(attributeDefinition) as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioEditorControl.ListRadioEditorControlConfig;

            return new Curion.WPF.Controls.Form.CreateControl(
                 (obj, header, propName) =>
                 {
                     // The attribute's own header wins over the camel-case name of the property.
                     string Header = string.IsNullOrEmpty(attributeDefinition.Header) ? Curion.WPF.Controls.mSupport.CamelToName(header) : attributeDefinition.Header;
                     // The config's Orientation is turned into its name and parsed as a WPF
                     // Orientation. GetValueOrDefault maps a null result to Horizontal, the
                     // default value of that enum.
                     var orientation = config.Orientation.ToString().TryParseEnum<System.Windows.Controls.Orientation>(false, System.Windows.Controls.Orientation.Horizontal, System.Windows.Controls.Orientation.Horizontal).GetValueOrDefault();

                     // A NaN height lets the list take the height its items need, which matters
                     // for a vertical layout; the width is fixed at 500.
                     return new Curion.WPF.Controls.Form.ListBoxColumnFactory()
                     {
                         Path = Curion.WPF.Controls.mSupport.GetPath(obj, propName),
                         SuppressHeading = string.IsNullOrEmpty(Header.Trim()),
                         Header = Header,
                         ItemsSource = config.Values.GetKeyValuePairs(),
                         Orientation = orientation,
                         Height = double.NaN,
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
