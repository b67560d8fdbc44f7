/*
 * Joins security suggestion match conditions with AND or OR.
 */
namespace cyroRel.Forms.Controls.Security;

public enum SecuritySuggestionMatchOperand
{
    AND,
    OR
}
