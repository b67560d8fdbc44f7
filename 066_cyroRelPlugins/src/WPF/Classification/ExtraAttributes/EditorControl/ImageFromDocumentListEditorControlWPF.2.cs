/*
 * Exports the WPF editor for the image-from-document-list attribute control. For each field it
 * deserializes the attribute's FormatParam into a config and creates an image helper plus a
 * hierarchy fetcher for the current item. It returns an ImageFromDocumentListFactory carrying the
 * config's image, default image, placeholder flag and sizes, with the attribute header shown.
 */
using System.ComponentModel.Composition;
using Nornenia.Unify.Common;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Curion.WPF.Controls;
using cyroRel.API;
using cyroRel.API.WCF.NET;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(ImageFromDocumentListEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageFromDocumentListEditorControlWPF : BaseEditorControlWpf
    {
        private ImageFromDocumentListEditorControl Base => base.Base as ImageFromDocumentListEditorControl;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return new CreateControl((obj, header, propName) =>
            {
                var header2 = attributeDefinition.Header;
                // FormatParam is parsed again each time a control is built.
                var config = ImageFromDocumentListEditorControl.ImageFromDocumentListEditorControlConfig.Deserialize(attributeDefinition.FormatParam);
                // A fresh ImageUtilsWPF is created from Provider for each control, rather than
                // using the ImageUtilsWPF instance the image-based value editor passes on.
                var imageUtilsWPF = new ImageUtilsWPF(Provider);
                var items = new HierarchyItemsFetcher(ViewModel._currentHierarchyItem, UiStateInstance, Provider);
                // The config's Width and Height are converted with SizeFromInt before they reach
                // the factory. SuppressHeading is false, so the header taken from the attribute
                // definition is displayed.
                var ctrl = new ImageFromDocumentListFactory(Provider, imageUtilsWPF, true)
                    { Path = mSupport.GetPath(obj, propName), Header = header2, Items = items, Image = config.Image, DefaultImage = config.DefaultImage, CreatePlaceholder = config.CreatePlaceholder, ConfigWidth = config.Width.SizeFromInt(), ConfigHeight = config.Height.SizeFromInt(), SuppressHeading = false };
                return ctrl;
            });
        }
    }
}
