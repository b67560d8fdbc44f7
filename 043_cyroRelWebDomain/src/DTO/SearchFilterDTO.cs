using Newtonsoft.Json;
using System;

namespace cyroRel.Web.Domain.DTO;

public class SearchFilterDTO
{
	public enum SearchFormFieldDisplayTypeEnumDTO
	{
		NotSet,
		Contextor,
		From,
		To,
		FromTo,
		FromToWithTime,
		FromWithTime,
		ToWithTime,
		Equals,
		EqualsWithTime,
		RelativeDate,

		/// <summary>
		/// Marked obsolete with error: true, so any code that names these members fails to compile.
		/// They keep their slots, so the numbers of the later members do not shift.
		/// </summary>
		[Obsolete("Not supported anymore!", error: true)]
		FromRelativeTo,

		[Obsolete("Not supported anymore!", error: true)]
		FromRelativeToWithTime,

		[Obsolete("Not supported anymore!", error: true)]
		FromToRelative,

		[Obsolete("Not supported anymore!", error: true)]
		FromWithTimeToRelative,

		FromRelative,
		ToRelative,
		Contains,
		StartsWith,
		EndsWith,
		GeoRadius,
		GeoArea,
		GeoRadiusIntersect,
		GeoRadiusWithin,
		GeoAreaIntersect,
		GeoAreaWithin,
		GeoAreaPoint,
		ContextorContains,
		/// <summary>
		/// Fixed at 100, apart from the sequence above, so adding members before it never changes
		/// its number.
		/// </summary>
		NotEquals = 100,
		// members cyroRel.Web.EnterpriseServices (065) names and no part declared (SearchExtensions, SearchParamConversion, the *SearchParam helpers)
		After = 101,
		Before = 102,
		Between = 103,
		BothWithEx = 104,
		CreatedThisMonth = 105,
		CreatedThisWeek = 106,
		CreatedToday = 107,
		EndsWithEx = 108,
		First30Days = 109,
		First90Days = 110,
		FirstYear = 111,
		GeoBbox = 112,
		GeoPoint = 113,
		GeoPolygon = 114,
		GeoShape = 115,
		GeoShapeBbox = 116,
		GeoShapePolygon = 117,
		GreaterThan = 118,
		GreaterThanOrEqual = 119,
		LessThan = 120,
		LessThanOrEqual = 121,
		NotContains = 122,
		NotZero = 124,
		ShowOnly = 125,
		StartsWithEx = 126,
		// member 065 ExtraAttributesFullTextLookupConversion names and no part declared
		FullTextLookup = 127,
	}

	public enum SearchFormFieldFileSizeDTO
	{
		NotSet,
		Empty,
		Tiny,
		Small,
		Medium,
		Large,
		Huge,
		VeryHuge
	}

	public enum SearchFormFieldItemTypeDTO
	{
		Unknown,
		Folder,
		Document
	}

	public enum SearchFormFieldNodeTypeDTO
	{
		AllNodes,
		LeafNode,
		CustomNode,
		Auto
	}

	public enum SearchFormFieldRelativeDateDTO
	{
		NotSet,
		Today,
		Yesterday,
		ThisWeek,
		LastWeek,
		ThisMonth,
		LastMonth,
		ThisYear,
		LastYear
	}

	public string Name { get; set; }

	public SearchValueTypeDTO ValueType { get; set; }

	public object Value { get; set; }

	/// <summary>
	/// Left out of the JSON when null.
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public float? BoostLeafNode { get; set; }

	/// <summary>
	/// Op defaults to Equals and NodeType defaults to Auto when not supplied.
	/// </summary>
	public SearchFormFieldDisplayTypeEnumDTO Op { get; set; } = SearchFormFieldDisplayTypeEnumDTO.Equals;

	public SearchFormFieldNodeTypeDTO NodeType { get; set; } = SearchFormFieldNodeTypeDTO.Auto;

	public bool KeywordField { get; set; }

	public override string ToString()
	{
		return "[SearchFilterDTO] Name=" + Name;
	}
}
