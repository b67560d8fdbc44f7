namespace Nornenia.Unify.Common;

/// <summary>
/// Prompt is 0 and the default.
/// </summary>
public enum PreferredClient
{
	Prompt,
	Standalone,
	Outlook
}
