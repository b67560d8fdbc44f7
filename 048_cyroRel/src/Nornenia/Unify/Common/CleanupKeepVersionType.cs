/*
 * Names four version-keeping modes for cleanup, numbered implicitly from All at 0 to PerUser at 3.
 */
namespace Nornenia.Unify.Common;

public enum CleanupKeepVersionType
{
	All,
	Last,
	PerDay,
	PerUser
}
