using System;

using System.Linq;


using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
	[DataContract]
	[ProtoContract]
	public class RecentSearchItem
	{
		[DataMember]
		[ProtoMember(1)]
		public string SearchTerm { get; set; }
		[DataMember]
		[ProtoMember(2)]
		public DateTime CreatedOn { get; set; }
		[DataMember]
		[ProtoMember(3)]
		public int ID { get; set; }

		public override string ToString()
		{
			var ret = string.Format("{0}: SearchTerm='{1}', CreatedOn='{2}', ID='{3}'",
                nameof(RecentSearchItem), SearchTerm.ToStringEx(), CreatedOn.ToStringEx(), ID);

			return ret;
		}


	}

	/// <summary>
	/// Looks for terms in an index store.
	/// This class helps us filter out odd terms.
	/// e.g. SelectedElementItemURI:pamuri{1}:"documents:om-0x4b-0x2-0":07331918-8d1d-42c0-8fa4-e325505e315d is a term that should not be displayed as an auto-suggestion because it is a raw query that was saved automatically.
	/// As such, this code needs to be removed from recent searches that we display to end clients.
	/// </summary>
	public static class RecentSearchItemHelper
	{ 
		/// <summary>
		/// Valid only for a non-null term that starts with '{' and contains neither "SearchContext"
		/// nor "SelectedElementItemURI". Both checks are ordinal and case-sensitive. Example:
		/// "Europe" fails because it does not start with '{'.
		/// </summary>
		public static bool IsValid(this RecentSearchItem rsi)
		{ 
			return rsi != null && rsi.SearchTerm != null && !rsi.SearchTerm.Contains("SearchContext") && !rsi.SearchTerm.Contains("SelectedElementItemURI") && rsi.SearchTerm.StartsWith('{');
		}
	}
}
