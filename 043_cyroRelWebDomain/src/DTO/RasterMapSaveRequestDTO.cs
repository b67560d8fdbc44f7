/*
 * Save request for a raster map: its id and the layers, each carrying its own edit action.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class RasterMapSaveRequestDTO
{
	public string Id { get; set; }

	public IList<RasterMapLayerSaveRequestDTO> Layers { get; set; }

	public override string ToString()
	{
		return $"[{nameof(RasterMapResultDTO)}] " +
			$"id='{Id}', " +
			$"layers={Layers}";
	}
}
