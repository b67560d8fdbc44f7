/*
 * One news feed entry: the date, title, name, extension and category of an item, with its URI,
 * document flag, breadcrumb and summary. It also carries Icon and Color for
 * ISearchResultCustomIcon.
 */
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class NewsFeedItemDTO : ISearchResultCustomIcon
{


	public DateTime Date { get; set; }
    
	public string Title { get; set; }


	public string Name { get; set; }


	public string Ext { get; set; }


	public string Category { get; set; }


	public string ItemUri { get; set; }


	public bool IsDoc { get; set; }


	public ElementTypeDTO? ElementType { get; set; }


	public BreadcrumbResultDTO Breadcrumb { get; set; }


	public string Summary { get; set; }


	public string Icon { get; set; }


	public string Color { get; set; }

}
