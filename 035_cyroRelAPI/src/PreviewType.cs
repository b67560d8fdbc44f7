/*
 * Lists the preview kinds; WebBrowser is 0, AdobeReader is 1, Legacy is pinned to 99.
 */
namespace cyroRel.API
{
    public enum PreviewType
    {
        WebBrowser, 
        AdobeReader,
        Legacy = 99,
    }
}
