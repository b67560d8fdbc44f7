/*
 * Data holder pairing a class name with an issue description.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor;

public class DesignIssue
{
	public string Class { get; set; }
	public string Description { get; set; }
}
