using System;

namespace Nornenia.Unify.Common;

/// <summary>
/// The numbers follow declaration order, so the obsolete members must stay in place to keep the
/// later values unchanged.
/// </summary>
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
	ApplyToElementAndChildren
}
