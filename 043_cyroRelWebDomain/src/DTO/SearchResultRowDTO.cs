/*
 * One search hit as a grid row: title, item URI, document flag, element type and extension, and a
 * summary with the terms found. It also has a breadcrumb, summary attributes, and Icon and Color
 * for the custom-icon interface.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class SearchResultRowDTO : IGridRow, ISearchResultCustomIcon
{
	public string Title { get; set; }
	public string ItemUri { get; set; }
	public bool IsDoc { get; set; }
	public ElementTypeDTO? ElementType { get; set; }
	public string Ext { get; set; }
	public string Summary { get; set; }
	public IEnumerable<string> FoundTerms { get; set; }
	public BreadcrumbResultDTO Breadcrumb { get; set; }
	public IList<SummaryAttributeDTO> Attributes { get; set; }
	public string Icon { get; set; }
	public string Color { get; set; }
}
