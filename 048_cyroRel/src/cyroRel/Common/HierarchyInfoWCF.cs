/*
 * Carries the description of one hierarchy across a WCF data contract: archive, identifiers, type,
 * tenant, repositories, state and flags. A static helper maps a type name to HierarchyTypeWCF, and
 * ToString renders every data member through ToStringEx for logging.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using Nornenia.Unify.Common;

namespace cyroRel.Common
{
	/// <summary>
	/// The debugger display shows only the identifiers and site type, while ToString lists every
	/// member.
	/// </summary>
	[DataContract]
	[DebuggerDisplay("HierarchyID={HierarchyID} FolderRepositoryId={FolderRepositoryId} DocumentRepositoryId={DocumentRepositoryId} SiteType={SiteType}")]
	public class HierarchyInfoWCF
	{
		public static HierarchyTypeWCF GetHierarchyTypeFromString(string hierarchyType)
		{
			HierarchyTypeWCF result;
			// Matches only the exact, case-sensitive names Standard, XML, Classification, AUView
			// and Share; any other text, including null or 'xml', yields NotSet rather than an
			// error.
			switch (hierarchyType)
			{
				case "Standard":
					result = HierarchyTypeWCF.Standard;
					break;
				case "XML":
					result = HierarchyTypeWCF.XML;
					break;
				case "Classification":
					result = HierarchyTypeWCF.Classification;
					break;
				case "AUView":
					result = HierarchyTypeWCF.AUView;
					break;
				case "Share":
					result = HierarchyTypeWCF.Share;
					break;
				default:
					result = HierarchyTypeWCF.NotSet;
					break;
			}

			return result;
		}

		public override string ToString()
		{
			// The labels are string literals, not nameof, so renaming a property does not change
			// its label here and the two must be kept in step by hand.
			return $"{"HierarchyInfoWCF"}: {"Archive"}='{Archive.ToStringEx()}', {"HierarchyID"}='{HierarchyID.ToStringEx()}'" + $", {"HierarchyName"}='{HierarchyName.ToStringEx()}', {"Description"}='{Description.ToStringEx()}', {"HierarchyType"}='{HierarchyType.ToStringEx()}'" + $", {"TenantId"}='{TenantId.ToStringEx()}', {"GlobalSearchAllowed"}='{GlobalSearchAllowed.ToStringEx()}', {"LevelCount"}='{LevelCount.ToStringEx()}'" + $", {"ComponentID"}='{ComponentID.ToStringEx()}', {"InternalID"}='{InternalID.ToStringEx()}', {"IndexForFulltext"}='{IndexForFulltext.ToStringEx()}'" + $", {"SiteType"}='{SiteType.ToStringEx()}', {"Recursive"}='{Recursive.ToStringEx()}', {"FolderRepositoryId"}='{FolderRepositoryId.ToStringEx()}'" + $", {"DocumentRepositoryId"}='{DocumentRepositoryId.ToStringEx()}', {"State"}='{State.ToStringEx()}', {"RuleEvaluationEnabled"}='{RuleEvaluationEnabled.ToStringEx()}'";
		}

		[DataMember]
		public string Archive { get; set; }

		[DataMember]
		public int HierarchyID { get; set; }

		[DataMember]
		public string HierarchyName { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public HierarchyTypeWCF HierarchyType { get; set; }

		[DataMember]
		public int TenantId { get; set; }

		[DataMember]
		public bool GlobalSearchAllowed { get; set; }

		[DataMember]
		public int LevelCount { get; set; }

		[DataMember]
		public string ComponentID { get; set; }

		[DataMember]
		public string InternalID { get; set; }

		[DataMember]
		public FtIndexWCF IndexForFulltext { get; set; }

		[DataMember]
		public HierarchySiteType SiteType { get; set; }

		[DataMember]
		public bool Recursive { get; set; }

		[DataMember]
		public int FolderRepositoryId { get; set; }

		[DataMember]
		public int DocumentRepositoryId { get; set; }

		[DataMember]
		public ComponentStatusWCF State { get; set; }

		[DataMember]
		public bool RuleEvaluationEnabled { get; set; }
	}
}
