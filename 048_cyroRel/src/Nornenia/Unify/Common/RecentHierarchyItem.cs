/*
 * Plain settable data for a hierarchy item and its creation time.
 */
namespace Nornenia.Unify.Common;

public class RecentHierarchyItem
{
	public string Name { get; set; }
	public string Breadcrumb { get; set; }
	public string ItemUri { get; set; }
	public DateTime CreatedOn { get; set; }
}
