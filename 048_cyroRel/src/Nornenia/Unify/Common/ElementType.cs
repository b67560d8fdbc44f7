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
	Plate,
	// members cyroRel.Forms (003) names (AssignElementFormatViewModel, BaseCommand, Config, ConfigModel, ConfigWindow.xaml, DocumentNew, ElementTreeGlobalSiteViewModel, ElementTreeMySiteViewModel, ElementTreeSharedSiteViewModel, FieldSelectionViewModel, FolderAddFavorite, FolderAssignFormat and 4 more)
	Collection = 11,
	Docs = 12,
	Document = 13,
	Project = 14,
	Object = 15,
	Normal = 16,
	Image = 17,
	Library = 18,
	StandardFolder = 19,
	ElementPFolder = 20,
	FolderOrDocument = 21,
	Any = 22,
	// members cyroRel.Forms (003) names as HierarchyElementType (DocumentPaste: a database node, FolderStartWFQuick: a file element)
	Database = 23,
	File = 24,
}
