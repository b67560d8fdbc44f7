/*
 * Binds map settings. GeoConfig names a provider (default leaflet-osm) and a key, and it groups
 * sub-settings for the map, the search radius, point and area editing, and place lookup. Each
 * sub-setting is created with its own defaults, so none is null after construction, and each can
 * be turned off through Enabled, which defaults to true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace cyroRel.Web.Domain.ConfigDTO
{
  [ExcludeFromCodeCoverage]
  public class GeoConfig
  {
    public string Name { get; set; } = "leaflet-osm";

    public string Key { get; set; }

    /// Map settings
    public GeoMapConfig Map { get; set; } = new GeoMapConfig();

    /// Radius settings
    public GeoRadiusConfig Radius { get; set; } = new GeoRadiusConfig();

    /// Edit settings:  Point address settings
    public GeoPointEditConfig PointEdit { get; set; } = new GeoPointEditConfig();

    /// Edit settings: Area address settings
    public GeoAreaEditConfig AreaEdit { get; set; } = new GeoAreaEditConfig();

    /// Places (address) lookup settings
    public GeoPlacesConfig Places { get; set; } = new GeoPlacesConfig();
  }

  public class GeoMapConfig
  {
    public bool Enabled { get; set; } = true;

    public string Name { get; set; }

    public string Key { get; set; }

    /// <summary>
    /// Params is null by default, so readers must handle a missing dictionary.
    /// </summary>
    public IDictionary<string, string> Params { get; set; }

    /// <summary>
    /// Reading yields null. Assigning anything, even null, throws NotSupportedException, whose
    /// message and HelpLink point to the upgrade notes, so a configuration still defining markers
    /// fails rather than being ignored.
    /// </summary>
    [Obsolete("Custom Markers Breaking Change: Please move your defined markers to defaults. Please check your appsettings.json and all appsettings.addon-*.json file.")]
    public IList<object> Markers
    {
      get => null;
      set
      {
        const string link = "https://serviceportal.example/docs/cyroRel.Web/docs/feature-geo.html#custom-marker";
        throw new NotSupportedException(
          string.Format(
            CultureInfo.InvariantCulture,
            "Custom Markers Breaking Change: Please move your defined markers to defaults. Please check your appsettings.json and all appsettings.addon-*.json file. Learn how to upgrade your marker configuration: {0}",
            link))
        {
          HelpLink = link
        };
      }
    }
  }

  public class GeoRadiusConfig
  {
    public bool Enabled { get; set; } = true;

    public string Name { get; set; }

    public string Key { get; set; }

    /// <summary>
    /// Default list of eight radius values in ascending order, used when nothing else is assigned.
    /// </summary>
    public IEnumerable<int> SearchRadius { get; set; } = new[] { 200, 500, 1000, 2000, 5000, 10000, 50000, 100000 };
  }

  public class GeoPointEditConfig
  {
    public bool Enabled { get; set; } = true;

    public string Name { get; set; }

    public string Key { get; set; }

    public IDictionary<string, string> Params { get; set; }
  }

  public class GeoAreaEditConfig
  {
    public bool Enabled { get; set; } = true;

    public string Name { get; set; }

    public string Key { get; set; }

    public IDictionary<string, string> Params { get; set; }
  }

  public class GeoPlacesConfig
  {
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Places lookup is the only sub-setting with a default Name.
    /// </summary>
    public string Name { get; set; } = "osm";

    public string Key { get; set; }

    public IDictionary<string, string> Params { get; set; }
  }
}
