/*
 * A raster map identified by id, with its list of layers. ToString interpolates Layers directly,
 * so what it prints depends on the list type's own ToString.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class RasterMapResultDTO
{
	public string Id { get; set; }

	public IList<RasterMapLayerDTO> Layers { get; set; }

	public override string ToString()
	{
		return $"[{nameof(RasterMapResultDTO)}] " +
			$"id='{Id}', " +
			$"layers={Layers}";
	}
}
