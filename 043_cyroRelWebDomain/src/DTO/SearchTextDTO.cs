/*
 * Search text split into Words, Phrase, AnyWords and NonWords. The trimmed Text from the
 * constructor is private and shown only by ToString.
 */
namespace cyroRel.Web.Domain.DTO;

public class SearchTextDTO : ISearchText
{
	#region --- Accessors ---
	string Text { get; }
	#endregion

	#region Ctor
	public SearchTextDTO() {}

	public SearchTextDTO(string text)
		: this()
	{
		// Null stays null, and "  a b " becomes "a b".
		Text = text?.Trim();
	}
	#endregion

	public string Words { get; set; }
	public string Phrase { get; set; }
	public string AnyWords { get; set; }
	public string NonWords { get; set; }

	public override string ToString() => Text;
}
