/*
 * An MEF-exported WPF editor that shows list attributes as a radio-button list. Its CreateControl
 * delegate builds a ListBoxColumnFactory styled "RadioButtonList", fed with the config's key/value
 * pairs. It displays Value and stores Key, with a fixed width of 500 and automatic height. Header
 * text falls back to CamelToName of the property name, and a blank heading is suppressed.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(ListRadioEditorControl), null, null)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ListRadioEditorControlWPF : BaseEditorControlWpf
  {
    private ListRadioEditorControl Base => (ListRadioEditorControl) base.Base;

    public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
    {
      var config = this.Base.GetConfig(attributeDefinition) as ListRadioEditorControl.ListRadioEditorControlConfig;
      return new CreateControl((obj, header, propName) =>
      {
        string text = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : (attributeDefinition.Header ?? string.Empty);
        ListRadioEditorControl.ListRadioEditorControlConfig radioEditorControlConfig = config;
        // The config's Orientation is converted to the WPF Orientation by name (ToString, then
        // TryParseEnum), which depends on both enums sharing member names such as Horizontal. With
        // no config, the nullable stays empty and GetValueOrDefault gives Horizontal, the WPF
        // enum's zero value.
        Orientation? nullable;
        if (radioEditorControlConfig == null)
          nullable = new Orientation?();
        else
          nullable = radioEditorControlConfig.Orientation.ToString().TryParseEnum<Orientation>(false, new Orientation?(Orientation.Horizontal), new Orientation?(Orientation.Horizontal));
        return new ListBoxColumnFactory()
        {
          Path = mSupport.GetPath(obj, propName),
          SuppressHeading = string.IsNullOrEmpty(text.Trim()),
          Header = text,
          ItemsSource = config.Values.GetKeyValuePairs(),
          Orientation = nullable.GetValueOrDefault(),
          Height = double.NaN,
          Width = 500.0,
          StyleName = "RadioButtonList",
          DisplayPath = "Value",
          ValuePath = "Key",
          IsRequired = this.IsRequired(attributeDefinition),
          IsReadonly = this.IsReadonly(attributeDefinition)
        };
      });
    }
  }
}
