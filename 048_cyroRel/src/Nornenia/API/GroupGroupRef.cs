/*
 * Carries one group-in-group membership record through both DataContract and protobuf-net
 * serialization, tying a group to its parent group within a tenant. Members holding default values
 * are left out of DataContract output, and the protobuf tags fix the wire layout, so they must
 * stay stable.
 */
using ProtoBuf;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Nornenia.API
{
	/// <summary>
	/// The debugger display shows a missing name as "?" and falls back to TenantId when either
	/// nullable tenant id is null, so a null there reads as the record's own tenant.
	/// </summary>
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract, DebuggerDisplay("Group {GroupName??\"?\"}{GroupId}/{GroupTenantId??TenantId}, ParentGroup {ParentGroupName??\"?\"}{ParentGroupId}/{ParentGroupTenantId??TenantId}, Level {MemberLevel}")]
	public class GroupGroupRef
	{
		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(1)]
		public int TenantId { get; set; }


		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(2)]
		public int? GroupTenantId { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(3)]
		public int GroupId { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(4)]
		public string GroupName { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(5)]
		public int? ParentGroupTenantId { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(6)]
		public int ParentGroupId { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(7)]
		public string ParentGroupName { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(8)]
		public int MemberLevel { get; set; }
	}
}
