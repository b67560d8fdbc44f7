/*
 * Exports the WPF editor for ImageBasedValueEditorControl through MEF. The NonShared policy gives
 * each import its own instance. GetFactoryControl wraps a callback that builds an
 * ImageBasedValueFactory from the attribute's FormatParam, with the path resolved from the bound
 * object and property name, an empty header and the heading suppressed.
 */
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(Plugins.Classification.ExtraAttributes.EditorControl.ImageBasedValueEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageBasedValueEditorControlWPF : BaseEditorControlWpf
    {
        private new Plugins.Classification.ExtraAttributes.EditorControl.ImageBasedValueEditorControl Base => (Plugins.Classification.ExtraAttributes.EditorControl.ImageBasedValueEditorControl)base.Base;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return new Melriria.WPF.Controls.Form.CreateControl((obj, header, propName) =>
            {
                // A fresh factory per call matters because ImageBasedValueFactory.CreateControl
                // strips the height suffix from its own FormatParam.
                return new ImageBasedValueFactory(Scope, ImageUtilsWPF, attributeDefinition.FormatParam)
                {
                    Path = Melriria.WPF.Controls.mSupport.GetPath(obj, propName),
                    Header = string.Empty,
                    SuppressHeading = true
                };
            });
        }
    }
}
