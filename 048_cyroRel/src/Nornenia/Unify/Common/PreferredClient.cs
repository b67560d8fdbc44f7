namespace Nornenia.Unify.Common;

/// <summary>
/// Prompt is 0 and the default.
/// </summary>
public enum PreferredClient
{
	Prompt,
	Standalone,
	Outlook,
	// members cyroRel.Forms (003) names and no part declared (IPCListener, ItemBrowse)
	Undefined = 3,
	Desktop = 4,
}
