/*
 * Turns a stored SearchForm into the DTOs used for the search form and for search requests. Both
 * public methods first build field definitions through getSearchFormAttributes. That method orders
 * the form's attributes, converts each one via SearchParamConversion, and then merges in
 * additional parameters keyed by common name. ConvertToSearchFormResultDTO adds layout, scope,
 * scoped item URI and sort, while ConvertToSearchRequestFilters copies each definition into a
 * SearchFilterDTO. Both methods do their work synchronously and wrap the result in a completed
 * task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Nornenia.Unify.Common;

using cyroRel.API;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Extensions;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class SearchFormConversion {
	public const string FREETEXT_NAME = "$SEARCHTEXT$";

	public async Task<SearchFormResultDTO> ConvertToSearchFormResultDTO(SearchForm searchForm, IHierarchyProvider provider, Func<string, string> maybeSecureItemUri) {
		ArgumentNullException.ThrowIfNull(searchForm, nameof(searchForm));
		ArgumentNullException.ThrowIfNull(maybeSecureItemUri, nameof(maybeSecureItemUri));

    	// The definitions are materialised once because they are enumerated several times below,
    	// for the layout name lists and for the attribute list.
    	var attrs = getSearchFormAttributes(searchForm, provider).ToArray();
		var scope = searchForm.ItemURI.ToSearchScope(searchForm.SearchContextForm);
		// The scope derived from the form's URI and search context is applied to the URI itself
		// before the URI goes through maybeSecureItemUri.
		var scopeItemUri = searchForm.ItemURI.ToScopedItemUri(scope);

	  // With the default layout, attributes whose Hidden is true are left out of the layout name
	  // list, and a null Hidden counts as visible. A custom layout receives every attribute name.
	  return await Task.FromResult(new SearchFormResultDTO {
			ItemUri = maybeSecureItemUri(scopeItemUri),
			Name = searchForm.Header,
			LayoutXml =  searchForm.IsDefaultLayout 
				? ExtraAttributesConversion.GetLayoutXml(null, attrs.Where(a => a.Hidden != true).Select(a => a.Name).ToList()) 
				: ExtraAttributesConversion.GetLayoutXml(searchForm.Layout, attrs.Select(a => a.Name).ToList()),
			Attributes = attrs.ToList(),
			Sorts = convertToSearchSort(searchForm),
			Scope = scope,
	  });
	}

  	public async Task<List<SearchFilterDTO>> ConvertToSearchRequestFilters(SearchForm searchForm, IHierarchyProvider provider) {
		ArgumentNullException.ThrowIfNull(searchForm, nameof(searchForm));
		ArgumentNullException.ThrowIfNull(provider, nameof(provider));

		var attrs = getSearchFormAttributes(searchForm, provider);
		return await Task.FromResult(convertToFilters(attrs).ToList());
	}

	/// <summary>
	/// Lazily yields one filter per definition, copying the fields one to one. Nothing runs until
	/// ToList enumerates it.
	/// </summary>
	private IEnumerable<SearchFilterDTO> convertToFilters(IEnumerable<SearchFieldDefinitionDTO> fieldDefinitions) {
		foreach (var fieldDefinition in fieldDefinitions) {
			yield return new SearchFilterDTO{
				Name = fieldDefinition.Name,
				ValueType = fieldDefinition.ValueType,
				Value = fieldDefinition.Value,
				BoostLeafNode = fieldDefinition.BoostLeafNode,
				NodeType = fieldDefinition.NodeType,
				Op = fieldDefinition.Op,
				KeywordField = fieldDefinition.KeywordField
			};
		}
	}

	/// <summary>
	/// Convert search item attributes
	/// 
	/// Add additional search params
	/// </summary>
	/// <param name="searchForm"></param>
	/// <param name="provider"></param>
	/// <returns></returns>
	private IEnumerable<SearchFieldDefinitionDTO> getSearchFormAttributes(SearchForm searchForm, IHierarchyProvider provider) {
		var helper = new SearchParamConversion(provider);
		// Keys are common names, so a later entry with the same common name overwrites the earlier
		// definition.
		var attributes = new Dictionary<string, SearchFieldDefinitionDTO>();
		foreach (var attribute in searchForm.Attributes.OrderBy(a => a.Order)) {
			attributes[attribute.FieldCommonName] = helper.CreateSearchFieldDefinitionDTO(attribute);
		}

		if (searchForm.AdditionalParams != null) {
			// Additional parameters get ids starting 100 past the attribute count. For example, 5
			// attributes give ids 105, 106 and so on.
			var i = searchForm.Attributes.Count + 100; 
			foreach (var param in searchForm.AdditionalParams) {
				// hidden is true only when the name is not already a form attribute. When the
				// parameter overrides an existing attribute, null is passed instead. In both cases
				// the additional parameter replaces the stored definition.
				attributes[param.CommonName] = helper.ConvertAdditionalParameterToSearchFieldDefinitionDTO(param, i++, !attributes.ContainsKey(param.CommonName) ? true : null, SearchFormFieldDisplayTypeEnum.Equals);
			}
		}

		return attributes.Values;
	}

	private List<SearchSortDTO> convertToSearchSort(SearchForm searchForm) {
		// There is no sort when neither a sort field nor a mail field is set. A named sort field
		// takes precedence over the mail field.
		if (string.IsNullOrWhiteSpace(searchForm.SortByField) && 
			searchForm.SortByMailField == MailField.NotSet) 
			return null;
		string name;
		TypeEnum type;
		if (!string.IsNullOrWhiteSpace(searchForm.SortByField)) {
			(name, type) = searchForm.SortByField.ExtractNameAndType();
		} else {
			(name, type) = extractNameAndTypeFrom(searchForm.SortByMailField);
		}

		// The result always holds exactly one sort, and its direction follows SortDescending.
		return new List<SearchSortDTO> {
			new SearchSortDTO {
				Name = name,
				ValueType = type.ToSearchValueType(),
				Direction = searchForm.SortDescending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending ,
			}
		};
	}

	private static (string name, TypeEnum type) extractNameAndTypeFrom(MailField mailField) {
		var	mfvs = MailFieldViewSettings.GetDefaultMailViewSettings().FirstOrDefault(@field => @field.Field == mailField);
		// A mail field not found in the default view settings yields a null name, while the type
		// is still looked up from the mail field itself.
		return (mfvs?.CommonName, MailFieldViewSettings.Type(mailField));
	}
}
