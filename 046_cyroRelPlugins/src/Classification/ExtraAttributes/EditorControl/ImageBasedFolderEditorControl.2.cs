/*
 * Registers the editor control for the ImageBasedFolder format; MEF creates a new instance for
 * each import. Its config holds a width, a height and a default image. ApplyDefaultValue fills a
 * missing value from the definition's default, GetFactoryControl leaves creation of the control to
 * the WPF part, and GetConfig returns the definition's own config or a fresh one.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl(
        nameof(ExtraAttributeFormat.ImageBasedFolder),
        "Always references the existing Folder Classification Image",
        typeof(ImageBasedFolderEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageBasedFolderEditorControl : BaseEditorControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ImageBasedFolderEditorControl));

        /// <summary>
        /// Exposes the inherited hierarchy item to other types in the same assembly.
        /// </summary>
        internal HierarchyItem BaseHierarchyItem => _hierarchyItem;

        public override string DisplayName => Localization.ExtraAttributes_ImageBasedFolder_DisplayName;

        /// <summary>
        /// A config built without setting values has Width and Height of 0 and a null DefaultImage.
        /// </summary>
        public class ImageBasedFolderEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_ImageBasedFolder_Width_DisplayName")]
            [Description("$ExtraAttributes_ImageBasedFolder_Width_Description")]
            public int Width { get; set; }

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_ImageBasedFolder_Height_DisplayName")]
            [Description("$ExtraAttributes_ImageBasedFolder_Height_Description")]
            public int Height { get; set; }

            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_ImageBasedFolder_DefaultImage_DisplayName")]
            [Description("$ExtraAttributes_ImageBasedFolder_DefaultImage_Description")]
            public string DefaultImage { get; set; }
        }

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // The default is copied only when it is non-empty and Value is null, so a value that
            // is already set, even an empty one, is kept.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                attributeDefinition.Value = attributeDefinition.DefaultValue;
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            ImageBasedFolderEditorControlConfig config = attributeDefinition.Config as ImageBasedFolderEditorControlConfig;
            if (config != null)
            {
                return config;
            }

            // The fresh config is not stored on the definition, so each call made while Config is
            // of another type returns a new instance.
            return new ImageBasedFolderEditorControlConfig();
        }
    }
}
