/*
 * Supplies an image-based extra-attribute editor control together with its nested, XML-serialized
 * config, whose default-image setting also produces a read-only status string. GetConfig hands
 * back the attribute's existing config or a new one, and injects the control's image utilities
 * into it either way, since the status calculation needs them to resolve a path. Setting
 * DefaultImage recomputes the status and raises PropertyChanged for DefaultImageInfo; reading
 * DefaultImageInfo computes it lazily and caches it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Xml.Serialization;
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControl("ImageFromDocumentList", "Renders an image in the current folder or a default image", new Type[] { typeof(ImageFromDocumentListEditorControlConfig) })]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ImageFromDocumentListEditorControl : BaseEditorControl
	{
		public class ImageFromDocumentListEditorControlConfig : ExtraAttributeConfigBase, INotifyPropertyChanged
		{
			/// <summary>
			/// Assigned by GetConfig, not serialized; while it is null the status calculation
			/// yields null for any default image.
			/// </summary>
			[XmlIgnore]
			public IImageUtils ImageUtils;

			[XmlIgnore]
			private string _defaultImage;

			[XmlIgnore]
			private string _defaultImageInfo;

			[PropertySortOrder(1)]
			[DisplayName("$ExtraAttributes_ImageBasedFolder_Width_DisplayName")]
			[Description("$ExtraAttributes_ImageBasedFolder_Width_Description")]
			public int Width { get; set; }

			[PropertySortOrder(2)]
			[DisplayName("$ExtraAttributes_ImageBasedFolder_Height_DisplayName")]
			[Description("$ExtraAttributes_ImageBasedFolder_Height_Description")]
			public int Height { get; set; }

			[PropertySortOrder(3)]
			[DisplayName("$ExtraAttributes_ImageFromDocumentList_Image_DisplayName")]
			[Description("$ExtraAttributes_ImageFromDocumentList_Image_Description")]
			public string Image { get; set; }

			[PropertySortOrder(4)]
			[DisplayName("$ExtraAttributes_ImageBasedFolder_DefaultImage_DisplayName")]
			[Description("$ExtraAttributes_ImageBasedFolder_DefaultImage_Description")]
			public string DefaultImage
			{
				get
				{
					return _defaultImage;
				}
				set
				{
					_defaultImage = value;
					// force is required because the cached status belongs to the previous image
					// and would otherwise be returned stale.
					CalculateDefaultImageInfo(force: true);
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DefaultImageInfo"));
				}
			}

			/// <summary>
			/// Recomputes only when the cache is null or force is set. For a resolved path p the
			/// result is "OK: p" if the file exists, "NOT FOUND: p" if not, and "ERROR: p" if the
			/// check throws; an empty image or unresolved path caches null, so it is recomputed on
			/// every read.
			/// </summary>
			private string CalculateDefaultImageInfo(bool force)
			{
				if (_defaultImageInfo == null || force)
				{
					if (string.IsNullOrEmpty(_defaultImage))
					{
						_defaultImageInfo = null;
					}
					else
					{
						string text = ImageUtils?.ToPathInPluginFolder(_defaultImage);
						if (text != null)
						{
							try
							{
								if (System.IO.File.Exists(text))
								{
									text = "OK: " + text;
								}
								else
								{
									text = "NOT FOUND: " + text;
								}
							}
							catch
							{
								text = "ERROR: " + text;
							}
						}
						_defaultImageInfo = text;
					}
				}
				return _defaultImageInfo;
			}

			[PropertySortOrder(5)]
			[XmlIgnore]
			[DisplayName("$ExtraAttributes_ImageBasedFolder_DefaultImageInfo_DisplayName")]
			[Description("$ExtraAttributes_ImageBasedFolder_DefaultImageInfo_Description")]
			public string DefaultImageInfo => CalculateDefaultImageInfo(force: false);

			[PropertySortOrder(6)]
			[DisplayName("$ExtraAttributes_ImageBasedFolder_CreatePlaceholder_DisplayName")]
			[Description("$ExtraAttributes_ImageBasedFolder_CreatePlaceholder_Description")]
			public bool CreatePlaceholder { get; set; }

			public event PropertyChangedEventHandler PropertyChanged;
		}

		internal HierarchyItem BaseHierarchyItem => _hierarchyItem;

		internal IUIStateService BaseUIStateInstance => _uiStateInstance;

		public override string DisplayName => Localization.ExtraAttributes_ImageFromDocumentList_DisplayName;

		public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
		{
			// An existing value, even an empty string, is kept; the default only fills a null
			// value.
			if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue) && attributeDefinition.Value == null)
			{
				attributeDefinition.Value = attributeDefinition.DefaultValue;
			}
		}

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			// Yields null when WPF is null.
			return WPF?.GetFactoryControl(attributeDefinition);
		}

		public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
		{
			// Reassigned on every call because XmlIgnore leaves a deserialized config without
			// ImageUtils.
			if (attributeDefinition.Config is ImageFromDocumentListEditorControlConfig imageFromDocumentListEditorControlConfig)
			{
				imageFromDocumentListEditorControlConfig.ImageUtils = _imageUtils;
				return imageFromDocumentListEditorControlConfig;
			}
			return new ImageFromDocumentListEditorControlConfig
			{
				ImageUtils = _imageUtils
			};
		}
	}
}
