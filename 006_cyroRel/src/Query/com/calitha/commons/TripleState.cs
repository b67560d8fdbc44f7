/*
 * Three-valued flag, with FALSE, TRUE and UNKNOWN fixed at 0, 1 and 2.
 */
namespace Query.com.calitha.commons
{
	public enum TripleState
	{
		FALSE = 0,
		TRUE = 1,
		UNKNOWN = 2
	}
}
