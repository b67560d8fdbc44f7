/*
 * A news feed whose Items list starts empty, not null.
 */
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class NewsFeedDTO
{
	public IList<NewsFeedItemDTO> Items { get; set; } = new List<NewsFeedItemDTO>();
}
