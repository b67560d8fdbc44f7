using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class ImageResultDTO
{
	/// <summary>
	/// Src has no default and stays null until it is assigned.
	/// </summary>
	public string Src { get; set; }

	/// <summary>
	/// Flag indicating if the image was 
	/// generated on fallback data.
	/// </summary>
	public bool Fallback { get; set; }
}
