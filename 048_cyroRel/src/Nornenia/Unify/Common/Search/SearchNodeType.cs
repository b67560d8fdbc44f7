using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search
{
    /// <summary>
    /// Indicates the node type of a search request element
    /// </summary>
    [DataContract]
    public enum SearchNodeType
    {
        /// <summary>
        /// Indicates that a single search column will be added
        /// </summary>
        [EnumMember]
        AllNodes = 0x00,

        /// <summary>
        /// Indicates that a group of search columns will be added
        /// </summary>
        [EnumMember]
        LeafNode = 0x01,

        /// <summary>
        /// Indicates that a group of custom search columns will be added
        /// </summary>
        [EnumMember]
        CustomNode
    }
}
