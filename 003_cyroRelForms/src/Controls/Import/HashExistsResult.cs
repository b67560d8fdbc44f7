/*
 * Choices for an import whose hash already exists, NotSet meaning none.
 */
namespace cyroRel.Forms.Controls.Import
{
    public enum HashExistsResult
    {
        NotSet = 0,
        DoItAnyway = 1,
        CreateLink = 2,
        Skip = 3,
        Abort = 4
    }
}
