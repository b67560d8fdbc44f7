/*
 * An MEF-exported WPF editor for link attributes. For an attribute definition, it returns a
 * CreateControl delegate that builds one LinkColumnFactory per form column. The header is the
 * definition's Header, or the property's camel-case name converted by CamelToName when Header is
 * empty. The heading is suppressed when that text is blank.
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
    [ExportExtraAttributeEditorControlWpf(typeof(LinkEditorControl), null, null)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LinkEditorControlWPF : BaseEditorControlWpf
  {
    private LinkEditorControl Base => (LinkEditorControl) base.Base;

    public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
    {
      // When the definition's config is not a LinkEditorControlConfig, config is null and
      // config?.Uri passes null to ParseTokens.
      LinkEditorControl.LinkEditorControlConfig config = this.Base.GetConfig(attributeDefinition) as LinkEditorControl.LinkEditorControlConfig;
      return new CreateControl((obj, header, propName) =>
      {
        string text = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
        // PredefinedUri is the config URI after token parsing, and the lambda describes this
        // attribute for ParseTokens' messages. A non-empty result makes the column open that fixed
        // URI instead of binding Path.
        return new LinkColumnFactory(Scope)
        {
          Path = mSupport.GetPath(obj, propName),
          SuppressHeading = string.IsNullOrEmpty(text.Trim()),
          IsRequired = this.IsRequired(attributeDefinition),
          IsReadonly = this.IsReadonly(attributeDefinition),
          PredefinedUri = this.Base.ParseTokens(config?.Uri, (() => "GetFactoryControl for URI of AttributeDefinition '" + attributeDefinition.Name + "'")),
          Stretch = true,
          Header = text,
          Height = double.NaN
        };
      });
    }
  }
}
