/*
 * Kinds of relation for a related item, from root through hashes and links to shortcuts.
 */
namespace cyroRel.Forms.Controls.Related;

public enum RelationType
{
    Root,
    Hash,
    RelHash,
    OldLinkedTo,
    LinkedTo,
    LinkedFrom,
    Shortcut
}
