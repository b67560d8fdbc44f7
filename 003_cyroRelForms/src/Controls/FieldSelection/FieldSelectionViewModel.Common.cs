/*
 * Two display wrappers for lists and trees: one pairs an integer key with a text value, the other
 * takes its name from a tree item's WebDavName and its icon from the hierarchy site type.
 */
using Nornenia.Unify.Common;
using cyroRel.API;
namespace cyroRel.Forms.Controls.FieldSelection;

public class LookupRepositoryVisual
{
	public int Key { get; set; }

	public string? Value { get; set; }

	public LookupRepositoryVisual(int key, string value)
	{
		Key = key;
		Value = value;
	}
}
public class FirstLevelItemVisual
{
	public string? Name { get; set; }

	public string? IconPath { get; set; }

	public TreeItem? Item { get; set; }

	public FirstLevelItemVisual(TreeItem item, HierarchySiteType type)
	{
		Item = item;
		Name = item.WebDavName;
		IconPath = IconPaths.IconPathFromHierarchySiteType(type);
	}
}
