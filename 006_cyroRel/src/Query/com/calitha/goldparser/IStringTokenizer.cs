/*
 * Tokenizer contract: get or set the input and position, pull terminal tokens, and skip to or past
 * a character.
 */
namespace Query.com.calitha.goldparser
{
	public interface IStringTokenizer
	{
		string GetInput();
		void SetInput(string input);
		Location GetCurrentLocation();
		void SetCurrentLocation(Location location);
		TerminalToken RetrieveToken();
		bool SkipToChar(char ch);
		bool SkipAfterChar(char ch);
	}
}
