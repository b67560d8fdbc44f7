using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search
{
    /// <summary>
    /// The type of the document in search
    /// </summary>
    [DataContract]
    public enum ItemType
    {
        /// <summary>
        /// Unknown item
        /// </summary>
        [EnumMember]
        Unknown = 0x00,

        /// <summary>
        /// Search in folders
        /// </summary>
        [EnumMember]
        Folder = 0x01,

        /// <summary>
        /// Search in documents
        /// </summary>
        [EnumMember]
        Document = 0x02
    };
}
