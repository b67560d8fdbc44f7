/*
 * Answers to a name clash: rename, replace, skip or abort, with NotSet as the default.
 */
namespace cyroRel.Forms.Controls.Import;

public enum NameExistsResult
{
    NotSet,
    Rename,
    Replace,
    Skip,
    Abort
}
