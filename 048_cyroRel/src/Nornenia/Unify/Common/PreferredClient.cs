namespace Nornenia.Unify.Common;

/// <summary>
/// Prompt is 0 and the default.
/// </summary>
public enum PreferredClient
{
	Prompt,
	Standalone,
	Outlook,
	// member cyroRel.Forms (003) names (ItemBrowse, SelectPreferredClient)
	Undefined = 3,
}
