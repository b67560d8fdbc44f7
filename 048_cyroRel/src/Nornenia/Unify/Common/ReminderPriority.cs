/*
 * The implicit numbers are NotSet 0, High 1, Normal 2 and Low 3.
 */
namespace Nornenia.Unify.Common;

public enum ReminderPriority
{
	NotSet,
	High,
	Normal,
	Low
}
