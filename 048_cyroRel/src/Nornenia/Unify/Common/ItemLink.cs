using System.Runtime.Serialization;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class ItemLink
    {
        [DataMember] public ItemURI Source { get; set; }
        [DataMember] public ItemURI Target { get; set; }
        [DataMember] public ItemURI LinkItemUri { get; set; }
        [DataMember, ProtoMember(4)] public ItemLinkType LinkType { get; set; }
        [DataMember, ProtoMember(5)] public string Description { get; set; }

        // ItemURI is no ProtoContract: protobuf carries the three URIs as their text.
        [ProtoMember(1), IgnoreDataMember] private string SourceText { get => Source?.ToString(); set => Source = string.IsNullOrEmpty(value) ? null : new ItemURI(value); }
        [ProtoMember(2), IgnoreDataMember] private string TargetText { get => Target?.ToString(); set => Target = string.IsNullOrEmpty(value) ? null : new ItemURI(value); }
        [ProtoMember(3), IgnoreDataMember] private string LinkItemUriText { get => LinkItemUri?.ToString(); set => LinkItemUri = string.IsNullOrEmpty(value) ? null : new ItemURI(value); }

        public override string ToString() => $"ItemLink: Source='{Source.ToStringEx()}', Target='{Target.ToStringEx()}', LinkItemUri='{LinkItemUri.ToStringEx()}', LinkType='{LinkType}'";

        /// <summary>003 DocumentOpenWFReport: the eid of the linked target (null when the target is no document).</summary>
        public string TargetEid => Target?.TextEid;

        /// <summary>003/046/066: the uri of a document shown as a shortcut inside an element: the element's uri with the
        /// document as its eidLink (ItemURI.LinkDocEntry: linkId_hierarchyId_path_eid; linkId 0 = no link table entry).</summary>
        public static ItemURI CreateLinkItemUriForShortcut(ItemURI elementUri, ItemURI documentUri, int linkId = 0)
        {
            var shortcut = elementUri.Clone();
            shortcut.EidLink = new ItemURI.LinkDocEntry(documentUri, linkId);
            return shortcut;
        }
    }
}
