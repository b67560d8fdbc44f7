/*
 * State machine contract: Reset, then feed characters one at a time through GotoNext.
 */
namespace Query.com.calitha.goldparser.dfa
{
	public interface IDFA
	{
		void Reset();
		State GotoNext(char ch);
		State CurrentState
		{
			get;
		}
	}
}
