/*
 * Registers the "ImageBasedFolder" extra-attribute editor control with its one config type,
 * building a new instance for each import because of the NonShared creation policy. The WPF
 * factory builds the visible control. The config holds a width, a height and a default image.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Class ImageBasedFolderEditorControl.
    /// Implements the <see cref="BaseEditorControl" />
    /// </summary>
    /// <seealso cref="BaseEditorControl" />
    [ExportExtraAttributeEditorControl("ImageBasedFolder", "Always references the existing Folder Classification Image", new[] { typeof(ImageBasedFolderEditorControlConfig) })]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageBasedFolderEditorControl : BaseEditorControl
    {
        public override string DisplayName
        { get { return Localization.ExtraAttributes_ImageBasedFolder_DisplayName; } }

        // DefaultValue is copied only when it is non-empty and Value is still null, so any value
        // already set, even an empty string, is kept.
        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value==null){
                attributeDefinition.Value=attributeDefinition.DefaultValue;
            }
        }
        // Returns null when no WPF factory is available.
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        // A fresh default config is not assigned to the definition, so each call without a stored
        // config of this type returns a new, separate object.
        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is ImageBasedFolderEditorControlConfig imageBasedFolderEditorControlConfig)
            {
                return imageBasedFolderEditorControlConfig;
            }

            return new ImageBasedFolderEditorControlConfig();
        }

        // Each property's display name and description are given as "$" followed by the name of a
        // Localization entry; PropertySortOrder fixes the order Width, Height, DefaultImage.
        public class ImageBasedFolderEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1), DisplayName("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_Width_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_Width_Description))]
            public int Width { get; set; }

            [PropertySortOrder(2), DisplayName("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_Height_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_Height_Description))]
            public int Height { get; set; }

            [PropertySortOrder(3), DisplayName("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_DefaultImage_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_DefaultImage_Description))]
            public string DefaultImage { get; set; }
        }
    }
}
