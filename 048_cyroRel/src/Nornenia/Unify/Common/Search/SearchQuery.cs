/*
 * Holds a search request that travels over DataContract and protobuf: text, item and scope
 * settings, paging, filter parameters, sort order and an optional continuation for paged
 * retrieval. Equality covers every serialized member, with the two lists compared through
 * CommonHelper and the continuation through its own Equals. AddSearchParam and
 * AddSearchParamWithGrouping create Parameters on demand. They drop incoming parameters that
 * duplicate an existing one and fill in a default Operator and Occurance. The grouping variant
 * relies on a flag the caller passes by ref on every call: while it is true, duplicates are kept.
 */
using cyroRel.Common.GRPC;
using cyroRel.Utils;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Nornenia.Unify.Common.Search
{
	/// <summary>
	/// SearchQuery
	/// </summary>
	[DataContract]
    [ProtoContract]
	[SuppressMessage("Sonar", "CS1591", Justification = "Proto file doesn't allow these chars in variable names")]
	[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Intentional for this project")]
	[SuppressMessage("Sonar", "S1104:Fields should not have public accessibility", Justification = "Intentional for this project")]
	[SuppressMessage("Sonar", "S1210:Equals and the comparison operators should be overridden when implementing 'IComparable'", Justification = "Intentional for this project")]
	public class SearchQuery : IEquatable<SearchQuery>
    {

		public const string HighlightPreTag = "<iPHighlight>";

		public const string HighlightPostTag = "</iPHighlight>";

		[DataMember]
		[ProtoMember(1)]
		public string SearchText { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public bool AdvancedSearchText { get; set; }


		[DataMember]
		[ProtoMember(3)]
		public string CurrentItemUri { get; set; }


		[DataMember]
		[ProtoMember(4)]
		public SearchScope Scope { get; set; }


		[DataMember]
		[ProtoMember(5)]
		public HierarchySiteType SiteType { get; set; }

		[DataMember]
		[ProtoMember(6)]
		public DeletedStatus DelStatus { get; set; }

		[DataMember]
		[ProtoMember(7)]
		public int Page { get; set; }

		[DataMember]
		[ProtoMember(8)]
		public int PageSize { get; set; }

		[DataMember]
		[ProtoMember(9)]
		public List<SearchParam> Parameters { get; set; }

		[DataMember]
		[ProtoMember(10)]
		public List<SearchSort> Sorting { get; set; }

		/// <summary>
		/// NonBrowsable for dependency search, etc.
		/// </summary>
		[DataMember]
		[ProtoMember(11)]
		public bool NonBrowsable { get; set; }

		/// <summary>
		/// for continue search in the next time if multiple requests are needed to get all results
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		[ProtoMember(12)]
		public SearchQueryContinue? QueryContinue { get; set; }


		public override string ToString()
		{
			return $"{nameof(SearchQuery)}: {nameof(SearchText)}='{SearchText.ToStringEx()}', " +
				$"{nameof(AdvancedSearchText)}='{AdvancedSearchText}', {nameof(CurrentItemUri)}='{CurrentItemUri.ToStringEx()}'" +
				$", {nameof(Scope)}='{Scope}', {nameof(SiteType)}='{SiteType}', {nameof(DelStatus)}='{DelStatus}', {nameof(Page)}='{Page}', {nameof(PageSize)}='{PageSize}'" +
				$", {nameof(NonBrowsable)}='{NonBrowsable}', {nameof(Parameters)}='{Parameters.ToStringEx()}', {nameof(Sorting)}='{Sorting.ToStringEx()}', {nameof(QueryContinue)}='{QueryContinue.ToStringEx()}'";
		}

		public bool Equals(SearchQuery? other)
		{
			if (other is null) { return false; }
			// Strings are compared with ==, which is ordinal and case-sensitive. The static
			// two-argument object.Equals used for QueryContinue treats two nulls as equal and one
			// null as unequal before calling SearchQueryContinue.Equals.
			return SearchText == other.SearchText
				&& AdvancedSearchText == other.AdvancedSearchText
				&& CurrentItemUri == other.CurrentItemUri
				&& Scope == other.Scope
				&& SiteType == other.SiteType
				&& DelStatus == other.DelStatus
				&& Page == other.Page
				&& PageSize == other.PageSize
				&& NonBrowsable == other.NonBrowsable
				&& cyroRel.Utils.CommonHelper.OrderedEqualsIgnoreNullOrEmptyList(Parameters, other.Parameters)
				&& cyroRel.Utils.CommonHelper.OrderedEqualsIgnoreNullOrEmptyList(Sorting, other.Sorting)
				&& Equals(QueryContinue, other.QueryContinue);
		}

		public override bool Equals([AllowNull] object? other) => Equals(other as SearchQuery);
		public static bool operator ==(SearchQuery? emp1, SearchQuery? emp2)
		{
			if (emp1 is null && emp2 is null) { return true; }
			if (emp1 is null) { return false; }
			if (emp2 is null) { return false; }
			if (ReferenceEquals(emp1, emp2)) { return true; }
			return emp1.Equals(emp2);
		}

		public static bool operator !=(SearchQuery? emp1, SearchQuery? emp2)
		{
			if (emp1 is null && emp2 is null) { return false; }
			if (emp1 is null) { return true; }
			if (emp2 is null) { return true; }
			if (ReferenceEquals(emp1, emp2)) { return false; }
			return !emp1.Equals(emp2);
		}

		public override int GetHashCode()
		{
			// The plain XOR lets some different queries collide: Page=1, PageSize=2 and Page=2,
			// PageSize=1 give the same hash.
			int hash =
				cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(SearchText)
				^ AdvancedSearchText.GetHashCode()
				^ cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(CurrentItemUri)
				^ Scope.GetHashCode()
				^ SiteType.GetHashCode()
				^ DelStatus.GetHashCode()
				^ Page.GetHashCode()
				^ PageSize.GetHashCode()
				^ NonBrowsable.GetHashCode()
				^ cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(Parameters)
				^ cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(Sorting)
				^ cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(QueryContinue);

			return hash;
		}

		public void AddSearchParam(SearchParam? toAdd)
		{
			// A null parameter, a blank CommonName or null Values is ignored without any error.
			if (toAdd is null || string.IsNullOrWhiteSpace(toAdd.CommonName) || toAdd.Values is null) { return; }

			Parameters ??= new List<SearchParam>();
			// A duplicate is one with the same CommonName (ignoring case), Operator and ValType;
			// Values are not compared. This check runs before the Operator default below, so an
			// incoming None is compared as None.
			if (Parameters.Exists(sp => string.Equals(sp.CommonName, toAdd.CommonName, StringComparison.InvariantCultureIgnoreCase) && sp.Operator == toAdd.Operator && sp.ValType == toAdd.ValType)) { return; }
			// The defaults are written into the caller's own object, not into a copy.
			if (toAdd.Operator == SearchOperator.None) { toAdd.Operator = SearchOperator.Equal; }
			if (toAdd.Occurance == SearchOccurance.None) { toAdd.Occurance = SearchOccurance.Should; }

			Parameters.Add(toAdd);
		}


		/// <summary>
		/// For Comlex Queries with embedded grouping 
		/// </summary>
		public void AddSearchParamWithGrouping(SearchParam? toAdd, ref bool grouping)
		{
			// Group markers skip the name and Values check and are still added. The flag changes
			// before the duplicate check, so a GroupEnd marker is checked with grouping already
			// false.
			if (toAdd is null) { return; }

			if (IsGroupBegin(toAdd)) {
				grouping = true;
			}
			else if (IsGroupEnd(toAdd)) {
				grouping = false;
			}
			else if (string.IsNullOrWhiteSpace(toAdd.CommonName) || toAdd.Values is null) { return; }

			Parameters ??= new List<SearchParam>();
			// A duplicate is skipped only when grouping is false. For example, after a GroupBegin
			// marker, "Title" with Equal is added even if an identical entry exists outside the
			// group. After the GroupEnd marker, the same parameter is dropped again.
			if (Parameters.Exists(sp => !IsGroup(sp) && string.Equals(sp.CommonName, toAdd.CommonName, StringComparison.InvariantCultureIgnoreCase) && sp.Operator == toAdd.Operator && sp.ValType == toAdd.ValType) && grouping is false) { return; }
			if (toAdd.Operator == SearchOperator.None) { toAdd.Operator = SearchOperator.Equal; }
			if (toAdd.Occurance == SearchOccurance.None) { toAdd.Occurance = SearchOccurance.Should; }

			Parameters.Add(toAdd);
		}

		/// <summary>
		/// A marker needs both the group operator and a blank CommonName. A GroupBegin parameter
		/// that has a name is treated as an ordinary parameter.
		/// </summary>
		private bool IsGroup(SearchParam sp) => IsGroupBegin(sp) || IsGroupEnd(sp);
		private bool IsGroupBegin(SearchParam sp) => sp.Operator == SearchOperator.GroupBegin && string.IsNullOrWhiteSpace(sp.CommonName);
		private bool IsGroupEnd(SearchParam sp) => sp.Operator == SearchOperator.GroupEnd && string.IsNullOrWhiteSpace(sp.CommonName);


		public void RemoveSearchParam(SearchParam? toRemove)
		{
			// Nothing happens when the parameter or the list is null.
			if (toRemove is null || Parameters is null) { return; }
			// List.Remove deletes only the first element that SearchParam's Equals matches, and
			// does nothing if none matches.
			Parameters.Remove(toRemove);
		}
	}


}
