namespace Nornenia.Unify.Common;

/// <summary>
/// Prompt is 0 and therefore the default.
/// </summary>
public enum EmailPreferredClient
{
	Prompt,
	Outlook,
	Notes,
	// members cyroRel.Forms (003) names (ItemSendAsEmailCommandActionPlugin, ItemSendAsEmailLinkCommandActionPlugin)
	NotSet = 3,
}
