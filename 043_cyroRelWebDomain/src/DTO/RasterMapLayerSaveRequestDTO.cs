/*
 * A raster map layer plus the edit to apply to it: None, Delete, Add or Rename.
 */
namespace cyroRel.Web.Domain.DTO;

public class RasterMapLayerSaveRequestDTO : RasterMapLayerDTO
{
	public enum LayerEditAction
	{
		None,
		Delete,
		Add,
		Rename
	}

	public LayerEditAction EditAction { get; set; }
}
