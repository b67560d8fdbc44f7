/*
 * Registers the "Location" editor and holds its settings: accuracy and IP-fallback flags, a chosen
 * map service, a map address and a location type. A static table maps each LocationService value
 * to a map address template. The control itself comes from WPF, and GetConfig returns the stored
 * settings or defaults without reading FormatParam. Unlike the other editors here, it does not
 * override ApplyDefaultValue.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("Location", "Stores GPS Location with pcyrorel capabilities", typeof(LocationEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LocationEditorControl : BaseEditorControl
    {
        /// <summary>
        /// The templates are composite format strings. One uses only slot {0}, and the other three
        /// use slots {1} and {2}, so code that formats any entry with string.Format has to pass at
        /// least three arguments for every entry to work. The field is public, static and not
        /// readonly, so any change to it is seen by every instance.
        /// </summary>
        public static Dictionary<LocationService, string> LocationServicesMapUrl = new Dictionary<LocationService, string>
        {
            { LocationService.GoogleMaps, "https://maps.google.com/maps?q={0}" },
            { LocationService.Bing, "http://www.bing.com/maps/default.aspx?cp={1}~{2}&lvl=17" },
            { LocationService.OpenStreetMap, "http://www.openstreetmap.org/?mlat={1}&mlon={2}&zoom=17" },
            { LocationService.GeoJsonIo, "http://geojson.io/#map=14/{1}/{2}" },
        };

        public override string DisplayName => Localization.ExtraAttributes_Location_DisplayName;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            // Only a stored LocationEditorControlConfig is reused; any other config type falls
            // through to defaults.
            if (attributeDefinition.Config is LocationEditorControlConfig c)
            {
                return c;
            }

            // A fresh config has both flags true, ServiceType and LocType at their first enum
            // members, and MapUrl null.
            return new LocationEditorControlConfig();
        }

        public class LocationEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_Location_HighAccuracy_DisplayName")]
            [Description("$ExtraAttributes_Location_HighAccuracy_Description")]
            public bool HighAccuracy { get; set; } = true;

            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_Location_FallbackToIP_DisplayName")]
            [Description("$ExtraAttributes_Location_FallbackToIP_Description")]
            public bool FallbackToIP { get; set; } = true;

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_Location_ServiceType_DisplayName")]
            [Description("$ExtraAttributes_Location_ServiceType_Description")]
            public LocationService ServiceType { get; set; }

            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_Location_MapUrl_DisplayName")]
            [Description("$ExtraAttributes_Location_MapUrl_Description")]
            public string MapUrl { get; set; }

            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_Location_LocType_DisplayName")]
            [Description("$ExtraAttributes_Location_LocType_Description")]
            public LocationType LocType { get; set; }
        }

        /// <summary>
        /// Each member needs an entry in LocationServicesMapUrl; a member without one would make an
        /// indexer lookup on that table throw KeyNotFoundException.
        /// </summary>
        public enum LocationService
        {
            GoogleMaps,
            Bing,
            OpenStreetMap,
            GeoJsonIo,
        }

        public enum LocationType
        {
            GeoPoint,
            GeoArea,
            GeoRaster
        }
    }
}
