/*
 * Names three search scopes, numbered implicitly 0 to 2, so reordering them changes their numbers.
 */
namespace Nornenia.Unify.Common;

public enum DefinedSearchContext
{
	UseAllSites,
	UseAllFolders,
	UseCurrentFolder
}
