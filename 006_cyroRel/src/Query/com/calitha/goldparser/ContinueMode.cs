/*
 * Names three modes: Stop, Insert and Skip.
 */
namespace Query.com.calitha.goldparser
{	
	public enum ContinueMode
	{
		Stop,
		Insert,
		Skip
	}
}
