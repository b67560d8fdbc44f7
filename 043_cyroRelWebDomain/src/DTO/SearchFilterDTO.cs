/*
 * One search filter: a field name, its value and value type, and the operator in Op, which
 * defaults to Equals. NodeType defaults to Auto and a null leaf-node boost is left out of JSON.
 * The nested enums list the operators, file-size classes, item types, node kinds and relative date
 * ranges a filter can name.
 */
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
		/// Marked obsolete as an error, so any code naming these four members fails to compile.
		/// They keep their slots, so FromRelative and the members after it keep their numbers, for
		/// example ContextorContains stays 27.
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
		/// The explicit 100 restarts numbering, leaving 28 to 99 unassigned.
		/// </summary>
		NotEquals = 100,
		// members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions, SearchParamConversion, the *SearchParam helpers);
		// numbered from 201, unused in 048 SearchFormFieldDisplayTypeEnum (065 DtoExtensions casts by number)
		After = 201,
		Before = 202,
		Between = 203,
		BothWithEx = 204,
		CreatedThisMonth = 205,
		CreatedThisWeek = 206,
		CreatedToday = 207,
		EndsWithEx = 208,
		First30Days = 209,
		First90Days = 210,
		FirstYear = 211,
		GeoBbox = 212,
		GeoPoint = 213,
		GeoPolygon = 214,
		GeoShape = 215,
		GeoShapeBbox = 216,
		GeoShapePolygon = 217,
		GreaterThan = 218,
		GreaterThanOrEqual = 219,
		LessThan = 220,
		LessThanOrEqual = 221,
		NotContains = 222,
		/// <summary>
		/// 223 is skipped, so NotContains is 222 and NotZero is 224.
		/// </summary>
		NotZero = 224,
		ShowOnly = 225,
		StartsWithEx = 226,
		// member 065 ExtraAttributesFullTextLookupConversion names
		FullTextLookup = 227,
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

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public float? BoostLeafNode { get; set; }

	public SearchFormFieldDisplayTypeEnumDTO Op { get; set; } = SearchFormFieldDisplayTypeEnumDTO.Equals;

	public SearchFormFieldNodeTypeDTO NodeType { get; set; } = SearchFormFieldNodeTypeDTO.Auto;

	public bool KeywordField { get; set; }

	/// <summary>
	/// Shows only Name; the value and operator are not printed.
	/// </summary>
	public override string ToString()
	{
		return "[SearchFilterDTO] Name=" + Name;
	}
}
