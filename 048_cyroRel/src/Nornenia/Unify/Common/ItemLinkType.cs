namespace Nornenia.Unify.Common;

/// <summary>
/// Manual is 0 and therefore the default.
/// </summary>
public enum ItemLinkType
{
	Manual,
	WorkflowReport,
	Shortcut
}
