using System.Xml.Serialization;
using cyroRel.Web.EnterpriseServices.Services;

namespace cyroRel.Web.Server.Tests;

/// <summary>The tile map resource file a raster layer conversion writes, as the raster map service reads it.</summary>
public class RasterMapTests
{
    [Fact]
    public void Tile_map_resource_of_a_conversion_gives_bounding_box_and_zoom_levels()
    {
        const string xml = """
            <TileMap version="1.0.0">
              <Title>floor1.png</Title>
              <BoundingBox minx="0" miny="-768.2" maxx="1024.7" maxy="0"/>
              <TileSets profile="raster">
                <TileSet href="0" order="0"/>
                <TileSet href="1" order="1"/>
                <TileSet href="3" order="3"/>
              </TileSets>
            </TileMap>
            """;

        var tileMap = (TileMapResource)new XmlSerializer(typeof(TileMapResource)).Deserialize(new StringReader(xml))!;

        Assert.Equal((-768.2m, 1024.7m), (tileMap.BoundingBox.miny, tileMap.BoundingBox.maxx));
        Assert.Equal(new[] { 0, 1, 3 }, tileMap.TileSets.Select(t => t.order));
    }
}
