/*
 * Match operands for archive suggestions; AND is zero, the default value.
 */
namespace cyroRel.API.Plugins
{
  public enum ArchiveSuggestionMatchOperand
  {
    AND = 0,
    OR = 1
  }
}
