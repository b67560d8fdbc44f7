/*
 * The Obsolete attribute here is only a warning, so existing uses still compile; the members run
 * from 0 to 4.
 */
using System;

namespace Nornenia.Unify.Common;

[Obsolete("New enum is now ItemStatuses")]
public enum HierarchyItemStatus
{
	NotSet,
	Shared,
	Reminder,
	Link,
	Relations
}
