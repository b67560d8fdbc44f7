/*
 * Supplies the WPF control factory for image-based folder attributes. When the base item is not a
 * HierarchyElement, it returns null. Otherwise, it resolves one image path up front. The element's
 * ImagePath is used if the file exists; failing that, a non-blank DefaultImage from the config,
 * resolved in the plugin folder; otherwise the element's ImagePath is kept unchanged. The returned
 * delegate creates an ImageBasedFolderFactory for each call, and every call shares that path and
 * the config's size.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl.ComboEditorControl;
using log4net;
using Nornenia.Unify.Common;
using System.ComponentModel.Composition;
using System.IO;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import.
    /// </summary>
    [ExportExtraAttributeEditorControlWpf(typeof(ImageBasedFolderEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageBasedFolderEditorControlWPF : BaseEditorControlWpf
    {
        private ImageBasedFolderEditorControl Base => base.Base as ImageBasedFolderEditorControl;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            if (Base.BaseHierarchyItem is not HierarchyElement he)
                return null;

            ImageBasedFolderEditorControl.ImageBasedFolderEditorControlConfig config = Base.GetConfig(attributeDefinition) as ImageBasedFolderEditorControl.ImageBasedFolderEditorControlConfig;
            var provider = ModuleCache.Instance.Provider;
            ImageUtilsWPF imageUtils = new(provider);


            string imgPath = he.ImagePath;
            if (!string.IsNullOrWhiteSpace(imgPath) && File.Exists(imgPath))
                _log.DebugFunc(() => $"{attributeDefinition.Name} using image: {imgPath}");
            else if (!string.IsNullOrWhiteSpace(config.DefaultImage))
            {
                imgPath = imageUtils.ToPathInPluginFolder(config.DefaultImage);
                _log.DebugFunc(() => $"{attributeDefinition.Name} using default image: {imgPath}");
            }
            else
            {
                _log.DebugFunc(() => $"{attributeDefinition.Name} using no image!");
            }

            // The image path and image utilities are captured once here. Each control created
            // later reuses them instead of checking the file again.
            return new CreateControl((object obj, string header, string propName) =>
            {
                // An explicit Header on the definition wins. Otherwise, the supplied header is
                // converted from camel case.
                var head = string.IsNullOrEmpty(attributeDefinition.Header) ? header.CamelToName() : attributeDefinition.Header;
                return new ImageBasedFolderFactory(imageUtils, imgPath)
                {
                    Path = obj.GetPath(propName),
                    Header = head,
                    Width = config.Width,
                    Height = config.Height,
                    SuppressHeading = false
                };
            });
        }
    }
}
