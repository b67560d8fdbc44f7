using Nornenia.Unify.Common;

namespace cyroRel.WordAddin
{
    /// <summary>
    /// Adds no members, so documents carry exactly the BaseMetadata properties.
    /// </summary>
    public class DocumentMetadata : BaseMetadata
    {
        public DocumentMetadata()
        { }
    }
}
