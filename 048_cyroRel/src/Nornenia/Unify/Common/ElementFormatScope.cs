/*
 * ApplyToAllChildren (2) and ApplyToChildren (5) are obsolete at error level, so new code cannot
 * name them, but a cast can still produce those numbers.
 */
using System;

namespace Nornenia.Unify.Common;

public enum ElementFormatScope
{
	NotSet,
	ApplyToElement,
	[Obsolete("Not supported!", true)]
	ApplyToAllChildren,
	ApplyToLevel,
	ApplyToSite,
	[Obsolete("Not supported!", true)]
	ApplyToChildren,
	ApplyToElementAndChildren,
	// members cyroRel.Forms (003) names (AssignElementFormatViewModel, ElementTreeViewModel)
	RecursiveCollectionElements = 7,
	RecursiveCollections = 8,
	RecursiveElements = 9,
	RecursiveUser = 10,
	All = 11,
	Global = 12,
	User = 13,
	Area = 14,
	Path = 15,
}
