/*
 * Describes one raster map layer by id, item URI and name, with Dim and Zoom number sequences. It
 * has an optional localized title that is left out of JSON when null.
 */
using cyroRel.Web.Domain.ConfigDTO;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace cyroRel.Web.Domain.DTO;

public class RasterMapLayerDTO : IItemUri
{
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public LocalizedConfig Title { get; set; }

	public string ItemUri { get; set; }

	public string Id { get; set; }

	public string Name { get; set; }

	public IEnumerable<long> Dim { get; set; }

	public IEnumerable<int> Zoom { get; set; }

	/// <summary>
	/// Only id, URI and name appear here; Title, Dim and Zoom are left out of this text.
	/// </summary>
	public override string ToString()
	{
		return $"[{nameof(RasterMapLayerDTO)}] " +
			$"id='{Id}', " +
			$"itemUri='{ItemUri}', " +
			$"name='{Name}'";

	}
}
