/*
 * Exports the WPF editor for ImageFromDocumentListEditorControl through MEF, with a new instance
 * per import. GetFactoryControl reads the attribute's config and builds one HierarchyItemsFetcher
 * from Base.Scope. It then returns a callback that creates an ImageFromDocumentListFactory for
 * each control request. Every factory made from this callback shares that fetcher and the config's
 * image, default image, placeholder flag and sizes. The heading is shown, using the attribute's
 * header.
 */
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ImageFromDocumentListEditorControl;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(Plugins.Classification.ExtraAttributes.EditorControl.ImageFromDocumentListEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageFromDocumentListEditorControlWPF : BaseEditorControlWpf
    {
        private new Plugins.Classification.ExtraAttributes.EditorControl.ImageFromDocumentListEditorControl Base => (Plugins.Classification.ExtraAttributes.EditorControl.ImageFromDocumentListEditorControl)base.Base;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Created outside the callback, so the fetcher reflects the scope's hierarchy item and
            // UI state at the time GetFactoryControl runs, not at the time each control is made.
            var items = new HierarchyItemsFetcher(Base.Scope.CurrentHierarchyItem, Base.Scope.UiStateInstance, Base.Scope.Provider);
            // GetConfig must return an ImageFromDocumentListEditorControlConfig, because the cast
            // throws for any other type.
            var config = (ImageFromDocumentListEditorControlConfig)Base.GetConfig(attributeDefinition);

            return new Curion.WPF.Controls.Form.CreateControl((obj, header, propName) =>
            {
                // The attribute's header is used, not the header passed to the callback.
                var attributeHeader = attributeDefinition.Header;
                return new ImageFromDocumentListFactory(Scope, ImageUtilsWPF, true)
                {
                    Path = Curion.WPF.Controls.mSupport.GetPath(obj, propName),
                    Header = attributeHeader,
                    Items = items,

                    Image = config.Image,
                    DefaultImage = config.DefaultImage,
                    CreatePlaceholder = config.CreatePlaceholder,

                    ConfigWidth = config.Width.SizeFromInt(),
                    ConfigHeight = config.Height.SizeFromInt(),

                    SuppressHeading = false
                };
            });
        }
    }
}
