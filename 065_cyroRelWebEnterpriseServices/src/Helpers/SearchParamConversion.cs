/*
 * Routes each search filter to a converter chosen by its value type, and builds search form field
 * definitions from parameters and attributes. Each branch creates a fresh converter with the same
 * hierarchy provider and returns its result unchanged, apart from the hashtag rename for string
 * filters. Value types without a branch fall back to the base class.
 */
using System;

using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using ValueType = Nornenia.Unify.Common.Search.ValueType;

using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Extensions;


namespace cyroRel.Web.EnterpriseServices.Helpers;

public class SearchParamConversion : SearchParamConversionBase {
	public SearchParamConversion(IHierarchyProvider provider) : base(provider) { }
	public override SearchParam CreateSearchParam(SearchFilterDTO filter) {
		ArgumentNullException.ThrowIfNull(filter, nameof(filter));

		// Integer and Long share the decimal converter, and GeoDistance and GeoPolygon share the
		// geo converter.
		switch (filter.ValueType) {
			case SearchValueTypeDTO.FileSize:
				return new FileSizeSearchParam(provider).CreateSearchParam(filter);
			case SearchValueTypeDTO.ItemType:
				return new ItemTypeSearchParam(provider).CreateSearchParam(filter);
			case SearchValueTypeDTO.Date:
				return new DateTimeSearchParam(provider).CreateSearchParam(filter);
			case SearchValueTypeDTO.RelativeDate:
				return new RelativeDateSearchParam(provider).CreateSearchParam(filter);
			case SearchValueTypeDTO.Integer:
			case SearchValueTypeDTO.Long:
				return new DecimalSearchParam(provider).CreateSearchParam(filter);
			case SearchValueTypeDTO.String:
			case SearchValueTypeDTO.Text:
			case SearchValueTypeDTO.RegEx:
			case SearchValueTypeDTO.Like:
				var searchParam = new StringSearchParam(provider).CreateSearchParam(filter);
				// The "#" field is renamed to search hashtags.
				if (filter.Name == "#" && searchParam != null)
					searchParam.CommonName = "hashtags";
				return searchParam;
			case SearchValueTypeDTO.GeoDistance:
			case SearchValueTypeDTO.GeoPolygon:
				return new GeoSearchParam(provider).CreateSearchParam(filter);
			default:
				return base.CreateSearchParam(filter);
		}
	}

	public override SearchFieldDefinitionDTO ConvertAdditionalParameterToSearchFieldDefinitionDTO(SearchParam searchParam, 
		int id, bool? hidden, SearchFormFieldDisplayTypeEnum searchOperator = SearchFormFieldDisplayTypeEnum.Equals
			) {
		// Only Integer, String and Like parameters are handled here. Values is replaced by its
		// string form before the base class builds the field, so the parameter passed in is
		// modified.
		switch (searchParam?.ValType) {
			case ValueType.Integer:
				searchParam.Values = searchParam.Values?.ToString();
				// Integer parameters always become range fields, whatever searchOperator the
				// caller passed. String and Like parameters always become equals fields.
				return base.ConvertAdditionalParameterToSearchFieldDefinitionDTO(searchParam,id, hidden, SearchFormFieldDisplayTypeEnum.Range);
			case ValueType.String:
			case ValueType.Like:
				searchParam.Values = searchParam.Values?.ToString();
				return base.ConvertAdditionalParameterToSearchFieldDefinitionDTO(searchParam, id, hidden, SearchFormFieldDisplayTypeEnum.Equals);
		}
		throw new ApiException($"SearchForm setting {searchParam.CommonName} of type {searchParam.ValType} not implemented!", 
			LoggingEvents.SERVICE_CLASS_MISSING, 500, null);
	}

	public override SearchFieldDefinitionDTO CreateSearchFieldDefinitionDTO(SearchFormAttribute attribute) {
		// DateTime, Int and Decimal attributes get specialised definitions. Any other field type,
		// or a null attribute, is left to the base class.
		switch (attribute?.FieldType) {
			case SearchFormFieldTypeEnum.DateTime:
				return new DateTimeSearchParam(provider).CreateSearchFieldDefinitionDTO(attribute);
			case SearchFormFieldTypeEnum.Int:
			case SearchFormFieldTypeEnum.Decimal:
				return new DecimalSearchParam(provider).CreateSearchFieldDefinitionDTO(attribute);
			default:
				return base.CreateSearchFieldDefinitionDTO(attribute);
		}
	}
}
