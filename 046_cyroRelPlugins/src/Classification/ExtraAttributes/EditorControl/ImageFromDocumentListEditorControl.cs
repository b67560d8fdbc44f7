/*
 * Registers the "ImageFromDocumentList" editor control and its config: width, height, an image, a
 * default image and a placeholder flag. GetConfig puts the scope's image utilities into every
 * config it returns, and the config needs them to turn the default image into a path in the plugin
 * folder. The config keeps a cached status text for the default image. Setting DefaultImage
 * recomputes it and raises PropertyChanged for DefaultImageInfo. Reading DefaultImageInfo
 * recomputes only while nothing is cached.
 */
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Class ImageFromDocumentListEditorControl.
    /// Implements the <see cref="BaseEditorControl" />
    /// </summary>
    /// <seealso cref="BaseEditorControl" />
    [ExportExtraAttributeEditorControl("ImageFromDocumentList", "Renders an image in the current folder or a default image", new[] { typeof(ImageFromDocumentListEditorControlConfig) })]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImageFromDocumentListEditorControl : BaseEditorControl
    {
        public override string DisplayName
        { get { return Localization.ExtraAttributes_ImageFromDocumentList_DisplayName; } }

        // A non-empty default is copied unchanged, only while Value is null.
        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
            {
                attributeDefinition.Value = attributeDefinition.DefaultValue;
            }
        }
        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        // ImageUtils is set on the stored config as well as on a new one because the property is
        // XmlIgnore and is not restored with the config.
        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is ImageFromDocumentListEditorControlConfig imageFromDocumentListEditorControlConfig)
            {
                imageFromDocumentListEditorControlConfig.ImageUtils = Scope.ImageUtils;
                return imageFromDocumentListEditorControlConfig;
            }

            return new ImageFromDocumentListEditorControlConfig() { ImageUtils = Scope.ImageUtils };
        }

        public class ImageFromDocumentListEditorControlConfig : ExtraAttributeConfigBase, INotifyPropertyChanged
        {
            /// <summary>
            /// When this is null, the status text for a non-empty DefaultImage stays null.
            /// </summary>
            [XmlIgnore]
            public IImageUtils ImageUtils { get; set; }

            [PropertySortOrder(1), DisplayName("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_Width_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_Width_Description))]
            public int Width { get; set; }

            [PropertySortOrder(2), DisplayName("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_Height_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_Height_Description))]
            public int Height { get; set; }

            [PropertySortOrder(3), DisplayName("$" + nameof(Localization.ExtraAttributes_ImageFromDocumentList_Image_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ImageFromDocumentList_Image_Description))]
            public string Image { get; set; }

            [PropertySortOrder(4), DisplayName("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_DefaultImage_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_DefaultImage_Description))]
            public string DefaultImage
            {
                get
                {
                    return _defaultImage;
                }
                // Recomputation is forced so the status text always matches the new path; only
                // DefaultImageInfo is announced through PropertyChanged.
                set
                {
                    this._defaultImage = value;
                    CalculateDefaultImageInfo(true);
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DefaultImageInfo)));
                }
            }
            [XmlIgnore]
            private string _defaultImage = null;

            [XmlIgnore]
            private string _defaultImageInfo = null;

            /// <summary>
            /// With the ImageUtils class in this document and an active plugin path C:\P, a
            /// DefaultImage of img\a.png becomes C:\P\Core\img\a.png and then "OK:
            /// C:\P\Core\img\a.png" if the file exists, or "NOT FOUND: ..." if it does not.
            /// </summary>
            private string CalculateDefaultImageInfo(bool force)
            {
                // A null cache counts as not computed, so an empty image or missing ImageUtils is
                // re-evaluated on every read.
                if (_defaultImageInfo == null || force)
                {
                    if (string.IsNullOrEmpty(_defaultImage))
                    {
                        _defaultImageInfo = null;
                    }
                    else
                    {
                        var pathInPluginFolder = this.ImageUtils?.ToPathInPluginFolder(_defaultImage);
                        if (pathInPluginFolder != null)
                        {
                            // Any exception during the existence check gives the "ERROR: " prefix
                            // instead.
                            try
                            {
                                if (File.Exists(pathInPluginFolder))
                                {
                                    pathInPluginFolder = $"OK: {pathInPluginFolder}";
                                }
                                else
                                {
                                    pathInPluginFolder = $"NOT FOUND: {pathInPluginFolder}";
                                }
                            }
                            catch
                            {
                                pathInPluginFolder = $"ERROR: {pathInPluginFolder}";
                            }
                        }
                        // Stays null when no ImageUtils is set or it returned no path.
                        _defaultImageInfo = pathInPluginFolder;
                    }
                }
                return _defaultImageInfo;
            }

            /// <summary>
            /// Read-only and not serialized; its value is derived each time from DefaultImage and
            /// the cache.
            /// </summary>
            [PropertySortOrder(5), XmlIgnore, DisplayName("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_DefaultImageInfo_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_DefaultImageInfo_Description))]
            public string DefaultImageInfo
            {
                get
                {
                    return CalculateDefaultImageInfo(false);
                }
            }


            [PropertySortOrder(6), DisplayName("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_CreatePlaceholder_DisplayName)), Description("$" + nameof(Localization.ExtraAttributes_ImageBasedFolder_CreatePlaceholder_Description))]
            public bool CreatePlaceholder { get; set; }

            /// <summary>
            /// Raised only from the DefaultImage setter.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
