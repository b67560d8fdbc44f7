/*
 * Pairs a call that requests an image with a call that releases it.
 */
namespace cyroRel.Forms.Controls.SearchResult;

public interface IAnnounceImageRequired
{
    void AnnounceImageRequired();
    void ReleaseImage();
}
