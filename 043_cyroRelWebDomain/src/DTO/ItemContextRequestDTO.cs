/*
 * Asks for context on several items at once. ResponseKeys starts as an empty array, so it is not
 * null unless a caller sets it so.
 */
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class ItemContextRequestDTO : IItemUris
{

	public IEnumerable<string> ItemUris { get; set; }
	public IEnumerable<int> FormatIds { get; set; }

	public ItemContexts ItemContexts { get; set; }

	public IEnumerable<ItemContextKey> ResponseKeys { get; set; } = Array.Empty<ItemContextKey>();

}
