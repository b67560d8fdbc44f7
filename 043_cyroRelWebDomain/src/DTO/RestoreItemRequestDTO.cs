/*
 * Asks to restore the item at ItemUri; ToString prints only that URI.
 */
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class RestoreItemRequestDTO : IItemUri
{
	public string ItemUri { get; set; }

	public override string ToString()
	{
		return "itemUri=" + ItemUri;
	}
}
