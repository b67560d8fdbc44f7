using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// link, folder or document
    /// </summary>
    [ProtoContract]
    public enum BrowseType
    {
        NotSet = 0,
        /// <summary>
        /// Values follow NotSet implicitly: Link is 1, Folder 2, Document 3.
        /// </summary>
        Link,
        Folder,
        Document
    }
}
