/*
 * Exports a WPF editor for the image-based-value attribute control. It supplies a delegate that
 * builds an ImageBasedValueFactory for each form field. That factory gets the attribute's
 * FormatParam as its image template, the current hierarchy item, and a path resolved for the bound
 * object and property. Its header is empty and its heading suppressed.
 */
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using Curion.WPF.Controls.Form;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using Curion.WPF.Controls;
using cyroRel.API;
using cyroRel.API.WCF.NET;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// NonShared makes the composition container create a new instance for every import.
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(typeof(ImageBasedValueEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageBasedValueEditorControlWPF : BaseEditorControlWpf
    {
        private ImageBasedValueEditorControl Base => base.Base as ImageBasedValueEditorControl;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return new CreateControl((obj, header, propName) =>
            {
                var ctrl = new ImageBasedValueFactory(ImageUtilsWPF, Provider, UiStateInstance, ViewModel._currentHierarchyItem, attributeDefinition.FormatParam) { Path = mSupport.GetPath(obj, propName), Header = string.Empty, SuppressHeading = true };
                return ctrl;
            });
        }
    }
}
