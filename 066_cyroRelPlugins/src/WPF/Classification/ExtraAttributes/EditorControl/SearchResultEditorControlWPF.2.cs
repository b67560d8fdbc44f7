/*
 * Supplies the WPF editor for search result extra attributes as a plain text box column that is
 * always read-only and never required, whatever the attribute definition says; only the heading
 * comes from the definition.
 */
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.SearchResultEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SearchResultEditorControlWPF : BaseEditorControlWpf
    {
        private new cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.SearchResultEditorControl Base
        {
            get { return base.Base as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.SearchResultEditorControl; }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return new CreateControl
            (
                (obj, header, propName) =>
                {
                    // A non-empty definition Header wins; otherwise the header argument goes
                    // through CamelToName, and a blank result suppresses the heading.
                    string heading = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(header) : attributeDefinition.Header;
                    // IsRequired and IsReadonly are fixed here, so the base class's IsRequired and
                    // IsReadonly helpers are not consulted.
                    return new TextBoxColumnFactory()
                    {
                        Path = mSupport.GetPath(obj, propName),
                        SuppressHeading = string.IsNullOrEmpty(heading.Trim()),
                        IsRequired = false,
                        IsReadonly = true,
                        Stretch = true,
                        MaxWidth = double.NaN,
                        Header = heading,
                        Height = 0
                    };
                }
            );
        }
    }
}
