namespace Nornenia.Unify.Common;

/// <summary>
/// The numbers follow declaration order, so Undefined is 0 and the default.
/// </summary>
public enum ElementType
{
	Undefined,
	Root,
	Organization,
	Department,
	Shelf,
	Folder,
	Register,
	ETDummy,
	All,
	// 035 FolderTemplateCurrentElementScope: the element type reported when no element is selected
	Item,
	// 004 ElementFormatSelection: parent type of the default ElementTypes list
	Plate
}
