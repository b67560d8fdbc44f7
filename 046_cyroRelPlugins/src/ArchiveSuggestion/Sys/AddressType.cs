/*
 * Roles a mail address can have: sender, one of the three recipient fields, or Unknown.
 */
namespace cyroRel.Plugins.ArchiveSuggestion.Sys
{
	public enum AddressType
	{
		Unknown,
		From,
		To,
		CC,
		BCC
	}
}
