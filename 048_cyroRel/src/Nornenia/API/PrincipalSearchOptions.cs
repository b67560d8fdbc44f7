/*
 * Holds the filter that a principal search sends over DataContract and protobuf-net: a free-text
 * criterion, flags choosing which kinds of principals and extra data to include, and optional
 * lists of deletion states, scopes and IDs, plus a cutoff time. ToString hands a chosen subset of
 * these members to FormatToString for logging.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using cyroRel.Utils;

namespace Nornenia.API
{

	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), DebuggerDisplay("PrincipalSearchOptions SearchCriteria {SearchCriteria}}"), ProtoContract]
	public class PrincipalSearchOptions
	{



		[DataMember(IsRequired = false, EmitDefaultValue = false), ProtoMember(1)]
		public string SearchCriteria { get; set; }

		/// <summary>
		/// Without EmitDefaultValue = false these four flags are always written, even when false,
		/// unlike IncludeSystemTenant and IncludeExternalInfo.
		/// </summary>
		[DataMember(IsRequired = false), ProtoMember(2)]
		public bool IncludeReferences { get; set; }

		[DataMember(IsRequired = false), ProtoMember(3)]
		public bool IncludeUsers { get; set; }

		[DataMember(IsRequired = false), ProtoMember(4)]
		public bool IncludeGroups { get; set; }

		[DataMember(IsRequired = false), ProtoMember(5)]
		public bool IncludeCustomFields { get; set; }

		[DataMember(IsRequired = false, EmitDefaultValue = false), ProtoMember(6)]
		public bool IncludeSystemTenant { get; set; }

		[DataMember(IsRequired = false, EmitDefaultValue = false), ProtoMember(7)]
		public List<UserDeletionState> DeletedStates { get; set; }

		[DataMember(IsRequired = false, EmitDefaultValue = false), ProtoMember(8)]
		public List<PrincipalSearchScope> SearchScope { get; set; }

		[DataMember(IsRequired = false, EmitDefaultValue = false), ProtoMember(9)]
		public List<int> IDs { get; set; }

		[DataMember(IsRequired = false, EmitDefaultValue = false), ProtoMember(10)]
		public DateTime? IncludeAfter { get; set; }

		[DataMember(IsRequired = false, EmitDefaultValue = false), ProtoMember(11)]
		public bool IncludeExternalInfo { get; set; }

		public override string ToString()
		{
			// IncludeSystemTenant and SearchScope are not part of this anonymous object, so they
			// never appear in the string.
			return this.FormatToString(new
			{
				SearchCriteria,
				IncludeReferences,
				IncludeUsers,
				IncludeGroups,
				IncludeCustomFields,
				DeletedStates,
				IDs,
				IncludeAfter,
				IncludeExternalInfo
			});
		}

	}
}
