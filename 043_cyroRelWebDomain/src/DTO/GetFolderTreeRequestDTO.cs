using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// A record, so two requests with equal property values compare equal. ItemUri must be set at
/// creation; the other properties may be left unset.
/// </summary>
public record GetFolderTreeRequestDTO :IItemUri
{
	/// <summary>
	/// The uri of the parent item to expand tree for (can be scope too)
	/// </summary>
	public required string ItemUri { get; set; }

	/// <summary>
	/// Optional filter text 
	/// </summary>
	public string Filter { get; init; }

	/// <summary>
	/// True so return inner folders' subfolders too (even lazy loaded)
	/// </summary>
	public bool IsDeep { get; init; }

	/// <summary>
	/// (optional) item page number
	/// </summary>
	public int PageNum { get; init; } = 0;

	/// <summary>
	/// (optional) item in list to select (in a multi-page listing)
	/// </summary>
	public string SelectedItem { get; init; }
}
