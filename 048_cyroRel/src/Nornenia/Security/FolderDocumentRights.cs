/*
 * Pairs the folder-item rights and the document rights that apply together, serialized as
 * data-contract and protobuf members 1 and 2.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Security
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    [ProtoContract]
    public class FolderDocumentRights
    {
        public FolderDocumentRights() { }

        /// <summary>
        /// Stores both lists as given; either may be null.
        /// </summary>
        public FolderDocumentRights(FolderItemRightList folderItemRightList, DocumentRightList documentRightList)
        {
            FolderItemRightList = folderItemRightList;
            DocumentRightList = documentRightList;
        }

        [DataMember]
        [ProtoMember(1)]
        public FolderItemRightList FolderItemRightList { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public DocumentRightList DocumentRightList { get; set; }

    }

}
