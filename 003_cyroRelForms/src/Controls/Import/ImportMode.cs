/*
 * Selects whether an import is normal, a copy or a move.
 */
namespace cyroRel.Forms.Controls.Import;

public enum ImportMode
{
    Normal,
    Copy,
    Move
}
