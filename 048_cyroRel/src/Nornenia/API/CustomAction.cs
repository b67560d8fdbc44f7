using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.API
{
    [Serializable, DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    public class CustomAction
    {
        [DataMember, ProtoMember(1)] public int Id { get; set; }
        [DataMember, ProtoMember(2)] public int Guid { get; set; }
        [DataMember, ProtoMember(3)] public string Title { get; set; }
        [DataMember, ProtoMember(4)] public string Link { get; set; }
        [DataMember, ProtoMember(5)] public string Icon { get; set; }
        [DataMember, ProtoMember(6)] public string Condition { get; set; }
        [DataMember, ProtoMember(7)] public string ComponentID { get; set; }
        [DataMember, ProtoMember(8)] public string Html_id { get; set; }
        [DataMember, ProtoMember(9)] public CustomActionMode Mode { get; set; }
        [DataMember, ProtoMember(10)] public CustomActionPage Page { get; set; }
        [DataMember, ProtoMember(11)] public string Pagelet { get; set; }
        [DataMember, ProtoMember(12)] public bool Predefined { get; set; }
        [DataMember, ProtoMember(13)] public bool Visible { get; set; }
        [DataMember, ProtoMember(14)] public bool AclEnabled { get; set; }
        [DataMember, ProtoMember(15)] public int AclId { get; set; }
        [DataMember, ProtoMember(16)] public string AclName { get; set; }
        [DataMember, ProtoMember(17)] public int DepartmentId { get; set; }
        [DataMember, ProtoMember(18)] public bool OnlyForTBButton { get; set; }
        [DataMember, ProtoMember(19)] public bool ShowAsButton { get; set; }
        [DataMember, ProtoMember(20)] public short MenuItemOrder { get; set; }
        [DataMember, ProtoMember(21)] public short TbButtonOrder { get; set; }
        [DataMember, ProtoMember(22)] public int TenantId { get; set; }

        public override string ToString() => $"CustomAction: Id='{Id}', Title='{Title}', Page='{Page}'";
    }
}
