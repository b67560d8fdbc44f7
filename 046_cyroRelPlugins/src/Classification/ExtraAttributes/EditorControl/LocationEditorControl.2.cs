/*
 * Defines the location extra-attribute editor, whose config selects a map service, a map URL, a
 * location type, and whether to use IP fallback and high accuracy. A shared static table maps each
 * map service to a format template for its map link. GetConfig reuses a stored location config or
 * returns a new one with the property defaults. This editor does not override ApplyDefaultValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
	[ExportExtraAttributeEditorControl("Location", "Stores GPS Location with pcyrorel capabilities", new Type[] { typeof(LocationEditorControlConfig) })]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class LocationEditorControl : BaseEditorControl
	{
		public class LocationEditorControlConfig : ExtraAttributeConfigBase
		{
			[PropertySortOrder(2)]
			[DisplayName("$ExtraAttributes_Location_ServiceType_DisplayName")]
			[Description("$ExtraAttributes_Location_ServiceType_Description")]
			public LocationService ServiceType { get; set; }

			[PropertySortOrder(3)]
			[DisplayName("$ExtraAttributes_Location_MapUrl_DisplayName")]
			[Description("$ExtraAttributes_Location_MapUrl_Description")]
			public string MapUrl { get; set; }

			/// <summary>
			/// Defaults to GeoPoint, the first member of LocationType.
			/// </summary>
			[PropertySortOrder(4)]
			[DisplayName("$ExtraAttributes_Location_LocType_DisplayName")]
			[Description("$ExtraAttributes_Location_LocType_Description")]
			public LocationType LocType { get; set; }

			/// <summary>
			/// Both flags start as true on a new config. They share sort order 1, so their relative
			/// order in the grid is not set by this attribute.
			/// </summary>
			[PropertySortOrder(1)]
			[DisplayName("$ExtraAttributes_Location_FallbackToIP_DisplayName")]
			[Description("$ExtraAttributes_Location_FallbackToIP_Description")]
			public bool FallbackToIP { get; set; } = true;


			[PropertySortOrder(1)]
			[DisplayName("$ExtraAttributes_Location_HighAccuracy_DisplayName")]
			[Description("$ExtraAttributes_Location_HighAccuracy_Description")]
			public bool HighAccuracy { get; set; } = true;
		}

		public enum LocationService
		{
			GoogleMaps,
			Bing,
			OpenStreetMap,
			GeoJsonIo
		}

		public enum LocationType
		{
			GeoPoint,
			GeoArea,
			GeoRaster
		}

		// Holds a composite format template for each service. The GoogleMaps template uses only
		// placeholder {0}, while the other three use {1} and {2}. Whoever fills these must
		// therefore supply values at all three positions in one consistent order for every entry
		// to format.
		public static Dictionary<LocationService, string> LocationServicesMapUrl = new Dictionary<LocationService, string>
		{
			{
				LocationService.GoogleMaps,
				"https://maps.google.com/maps?q={0}"
			},
			{
				LocationService.Bing,
				"http://www.bing.com/maps/default.aspx?cp={1}~{2}&lvl=17"
			},
			{
				LocationService.OpenStreetMap,
				"http://www.openstreetmap.org/?mlat={1}&mlon={2}&zoom=17"
			},
			{
				LocationService.GeoJsonIo,
				"http://geojson.io/#map=14/{1}/{2}"
			}
		};

		public override string DisplayName => Localization.ExtraAttributes_Location_DisplayName;

		public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
		{
			return WPF?.GetFactoryControl(attributeDefinition);
		}

		// A missing or mismatched config gives a new one with ServiceType at its first member and
		// both flags true; it is not stored on the definition.
		public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
		{
			if (attributeDefinition.Config is LocationEditorControlConfig result)
			{
				return result;
			}
			return new LocationEditorControlConfig();
		}
	}
}
