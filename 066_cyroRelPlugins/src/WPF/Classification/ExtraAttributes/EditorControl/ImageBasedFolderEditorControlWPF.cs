/*
 * Supplies the WPF editor for image-based folder attributes and is exported for discovery. Because
 * the part is non-shared, each import gets a fresh instance. GetFactoryControl picks one image
 * path and returns a CreateControl delegate. That delegate builds an ImageBasedFolderFactory using
 * the path, with size taken from the attribute's config.
 */
using System.ComponentModel.Composition;
using Curion.WPF.Controls.Form;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ImageBasedFolderEditorControl;
using cyroRel.Plugins.WPF.WpfHelpers;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;

[ExportExtraAttributeEditorControlWpf(typeof(Plugins.Classification.ExtraAttributes.EditorControl.ImageBasedFolderEditorControl), null, null)]
[PartCreationPolicy(CreationPolicy.NonShared)]
public class ImageBasedFolderEditorControlWPF : BaseEditorControlWpf
{
    #region Properties

    /// <summary>
    /// Exposes the base editor as its concrete ImageBasedFolderEditorControl type, so GetConfig can
    /// be called on it.
    /// </summary>
    private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ImageBasedFolderEditorControl Base =>
        (cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ImageBasedFolderEditorControl)base.Base;
    #endregion

    #region Public methods

    /// <summary>
    /// Returns null when the current hierarchy item is not a HierarchyElement, and no factory is
    /// produced.
    /// </summary>
    public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
    {
        // Load base config
        var hierarchyItem = Scope.CurrentHierarchyItem as Nornenia.Unify.Common.HierarchyElement;
        if (hierarchyItem == null)
        {
            return null;
        }
        ImageBasedFolderEditorControlConfig config = Base.GetConfig(attributeDefinition) as
            ImageBasedFolderEditorControlConfig;

        // Load image
        IHierarchyProvider provider = Scope.Provider;
        ImageUtilsWPF imageUtils = new ImageUtilsWPF(provider);
        string imgPath = hierarchyItem.ImagePath;

        // Choosing the image: the item's own ImagePath wins if that file exists. Otherwise the
        // config's DefaultImage is used, resolved inside the plugin folder. If neither applies,
        // imgPath keeps the item's original value.
        if (!string.IsNullOrWhiteSpace(imgPath) && System.IO.File.Exists(imgPath))
        {
            _log.Debug("{Attribute} using image: {ImgPath}", attributeDefinition.Name, imgPath);
        }
        else if (!string.IsNullOrWhiteSpace(config.DefaultImage))
        {
            imgPath = imageUtils.ToPathInPluginFolder(config.DefaultImage);
            _log.Debug("{Attribute} using default image: {ImgPath}", attributeDefinition.Name, imgPath);
        }
        else
        {
            _log.Debug("{Attribute} using no image!", attributeDefinition.Name);
        }

        // The image path is fixed when GetFactoryControl runs. Every control this delegate creates
        // shares that path and the single ImageUtilsWPF instance.
        CreateControl createCtl = (obj, header, propName) =>
        {
            // An explicit Header on the definition wins. Otherwise the incoming header is
            // converted from camel case by CamelToName.
            string header2 = string.IsNullOrEmpty(attributeDefinition.Header)
                ? Curion.WPF.Controls.mSupport.CamelToName(header)
                : attributeDefinition.Header;

            return
                new ImageBasedFolderFactory(Scope, imageUtils, imgPath)
                {
                    Path = Curion.WPF.Controls.mSupport.GetPath(obj, propName),
                    Header = header2,
                    Width = config.Width,
                    Height = config.Height,
                    SuppressHeading = false
                };
        };

        // The delegate is returned as object.
        return createCtl;
    }

    #endregion
}
