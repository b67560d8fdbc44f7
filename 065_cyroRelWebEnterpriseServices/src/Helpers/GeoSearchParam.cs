/*
 * Turns a geographic search filter into a SearchParam whose Values hold either a GeoCircle or a
 * GeoShape. CreateSearchParam picks the operator and lets the base class build the parameter. It
 * then hands the filter's text value to parseRadius or parseArea, which fill in Values and return
 * that same parameter. Malformed text ends in an ApiException with status 500.
 */
using System;

using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.Common.Search.Geo;

using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class GeoSearchParam : SearchParamConversionBase {
	public GeoSearchParam(IHierarchyProvider provider) : base(provider) { }

	public override SearchParam CreateSearchParam(SearchFilterDTO filter) {
		ArgumentNullException.ThrowIfNull(filter, nameof(filter));
		// A filter with no operator is treated as a radius search. GeoRadius is written back into
		// the caller's filter object, so the filter stays changed after the call.
		if (filter.Op == SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.NotSet)
			filter.Op = SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GeoRadius;

		var searchParam = base.CreateSearchParam(filter);
		// When the base conversion yields nothing, no geo value is parsed and null is passed on.
		if (searchParam == null)
			return null;

		switch (filter.Op){
			case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GeoRadius:
				// The radius operator expects "lat,lon,radius" text, not shape text.
				return parseRadius(searchParam, filter.Value?.ToString());

			case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GeoShapeBbox:
			case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GeoShape:
			case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GeoPoint:
			case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GeoPolygon:
			case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GeoShapePolygon:
			case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GeoBbox:
				return parseArea(searchParam, filter.Value?.ToString());
			default:
				throw new ApiException($"No idea how to convert '{filter.Name}' of type '{filter.ValueType}'",
					LoggingEvents.ARGUMENT_CONVERSION, 500,
					createErrorExtra(searchParam));
		}
	}

	/// <summary>
	/// Expects exactly three comma-separated parts. For "52.5,13.4,1000" the radius is 1000 and
	/// "52.5,13.4" is parsed as the centre. "52.5,13.4,1.5" throws, because the radius must be a
	/// whole number.
	/// </summary>
	private SearchParam parseRadius(SearchParam searchParam, string filterValue) {
		var parts = filterValue.Split(',');
		if (parts.Length != 3)
			throw new ApiException($"SearchRequestFilter of type {searchParam.ValType} requires Radius!",
				LoggingEvents.ARGUMENT_CONVERSION, 500,
				createErrorExtra(searchParam));

		if (!int.TryParse(parts[2], out var radius)) {
			throw new ApiException("SearchRequestFilter cannot parse radius from '" + filterValue + "'!",
				LoggingEvents.ARGUMENT_CONVERSION, 500,
				createErrorExtra(searchParam));
		}

		// The radius is checked before the coordinates, so ",,500" yields null (no filter) while
		// ",,abc" still throws.
		if (string.IsNullOrWhiteSpace(parts[0]) || string.IsNullOrWhiteSpace(parts[1]))
			return null;

		GeoPointValue requestPoint;
		try {
			requestPoint = GeoPointValue.FromInvariantString(parts[0] + ',' + parts[1]);
		} catch (Exception e) {
			throw new ApiException(LoggingEvents.ARGUMENT_CONVERSION, e,
				$"Failed to parse '{parts[0]},{parts[1]}'",
				createErrorExtra(searchParam));
		}
		searchParam.Values = new GeoCircle {
			Latitude = requestPoint.Latitude,
			Longitude = requestPoint.Longitude,
			Radius = radius,
		};
		return searchParam;
	}

	private SearchParam parseArea(SearchParam searchParam, string filterValue) {
		GeoShape shape;
		try {
			shape = GeoShape.FromInvariantString(filterValue);
		} catch (Exception e) {
			throw new ApiException(LoggingEvents.ARGUMENT_CONVERSION, e,
				"Failed to parse '" + filterValue + "'",
				createErrorExtra(searchParam));
		}

		searchParam.Values = shape;
		return searchParam;
	}
}
