/*
 * An MEF-exported WPF editor that shows list attributes as a combo box. Its CreateControl delegate
 * builds an igComboEditorFactory per column. The factory is filled with the config's values as
 * key/value pairs, displays Value and stores Key. Multi-selection and contains-style filtering
 * come straight from the config.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(ListComboEditorControl), null, null)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ListComboEditorControlWPF : BaseEditorControlWpf
  {
    private ListComboEditorControl Base => (ListComboEditorControl) base.Base;

    public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
    {
      // The delegate reads config.Values, IsMultiple and UseContains with no check. The config
      // must therefore be a ListComboEditorControlConfig, or a NullReferenceException is thrown
      // when a column is built.
      var config = this.Base.GetConfig(attributeDefinition) as ListComboEditorControl.ListComboEditorControlConfig;
      return new CreateControl((obj, header, propName) =>
      {
        string text = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
        // These settings overwrite the factory's ComboBox defaults. With MaxWidth NaN and Stretch
        // true, the editor stretches across the column and uses Width only as MinWidth.
        return new igComboEditorFactory()
        {
          Path = mSupport.GetPath(obj, propName),
          SuppressHeading = string.IsNullOrEmpty(text.Trim()),
          Header = text,
          StyleName = "comboEditorStyle",
          ItemsSource = config.Values.GetKeyValuePairs(),
          DisplayPath = "Value",
          ValuePath = "Key",
          MaxWidth = double.NaN,
          Height = 24.0,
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
