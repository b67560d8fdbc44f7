/*
 * Rounds a DateTime down to a whole multiple of a resolution measured in seconds, keeping its
 * Kind.
 */
namespace Nornenia.Unify.Common.Search;

public class DateTimeResolutionConversation
{
	/// <summary>
	/// Ten million ticks make one second, so a resolution cast to 60 drops all ticks below the
	/// current minute.
	/// </summary>
	public static DateTime Truncate(DateTime date, DateTimeResolution dtResolution) => new(date.Ticks / ((int)dtResolution * 10000000L) * ((int)dtResolution * 10000000L), date.Kind);

	public static DateTime TruncateToSecond(DateTime date) => new(date.Ticks / (10000000 * 1) * (10000000 * 1), date.Kind);
}
