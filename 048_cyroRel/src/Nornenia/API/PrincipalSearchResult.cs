/*
 * Carries the answer to a principal search: the users and groups found, the membership references
 * between them, and the latest timestamp for each kind. Null lists and times are left out of
 * DataContract output.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using cyroRel.Utils;

namespace Nornenia.API
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract, DebuggerDisplay("Groups {Groups?.Count}, Users {Users?.Count}")]
	public class PrincipalSearchResult
	{

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(1)]
		public List<UserDetails> Users { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(2)]
		public DateTime? LatestUser { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(3)]
		public List<GroupDetails> Groups { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(4)]
		public DateTime? LatestGroup { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(5)]
		public List<UserGroupRef> UserReferences { get; set; }

		[DataMember(EmitDefaultValue = false, IsRequired = false), ProtoMember(6)]
		public List<GroupGroupRef> GroupReferences { get; set; }

		public override string ToString()
		{
			// Each list is replaced by a count so the string stays short; a null list counts as
			// zero, for example Users null gives "Total 0 Users".
			return this.FormatToString(new
			{
				Users = $"Total {Users?.Count ?? 0} Users",
				LatestUser,
				Groups = $"Total {Groups?.Count ?? 0} Groups",
				LatestGroup,
				UserReferences = $"Total {UserReferences?.Count ?? 0} UserReferences",
				GroupReferences = $"Total {GroupReferences?.Count ?? 0} GroupReferences"
			});
		}
	}
}
