/*
 * Turns a string search filter into a SearchParam. The base class builds the param, then the value
 * is run through a TokenizerEx and wrapped in asterisks according to the filter's display type.
 * The operator comes from a lookup table, and keyword fields turn Wildcard into KeywordWildcard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.API;
using cyroRel.Plugins;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
/// Searching for String in:
/// <ul>
///     <li>FolderFields</li>
///     <li>DocumentFields</li>
/// </ul>
/// </summary>
public class StringSearchParam : SearchParamConversionBase
{
    private TokenizerEx _tokenizer;

    /// <summary>
    /// The three "Ex" types map to Wildcard and get their asterisks from GetWildcardString.
    /// </summary>
    private readonly Dictionary<SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO, SearchOperator> _displayTypeToOperatorMap = new() {
        { SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Contains, SearchOperator.Contains },
        { SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.NotContains, SearchOperator.NotContains },
        { SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Equals, SearchOperator.Equal },
        { SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.NotEquals, SearchOperator.NotEquals },
        { SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.BothWithEx, SearchOperator.Wildcard },
        { SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.EndsWithEx, SearchOperator.Wildcard },
        { SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.StartsWithEx, SearchOperator.Wildcard }
    };

    public StringSearchParam(IHierarchyProvider provider) : base(provider)
    {
        // One tokenizer is built per instance and reused for every filter and array element.
        _tokenizer = new TokenizerEx(provider, new FakeUiState(), false);
    }

    public override SearchParam CreateSearchParam(SearchFilterDTO filter)
    {
        ArgumentNullException.ThrowIfNull(filter, nameof(filter));
        SearchParam result = base.CreateSearchParam(filter);
        // A null from the base class is passed through without setting values or an operator.
        if (result == null)
        {
            return null;
        }

        result.Values = ParseValue(filter);
        // Indexing the map throws KeyNotFoundException for any Op not listed in it.
        result.Operator = _displayTypeToOperatorMap[filter.Op];
        if (filter.KeywordField && result.Operator == SearchOperator.Wildcard)
        {
            result.Operator = SearchOperator.KeywordWildcard;
        }
        return result;
    }

    private object ParseValue(SearchFilterDTO filter)
    {
        // An array value yields one wildcard string per element, so a list of strings is stored as
        // Values.
        if (filter.Value is JArray array)
        {
            return array.Select(v => GetWildcardString(_tokenizer.Parse(v.ToString(), null, null, null, null, null, null), filter.Op)).ToList();
        }
        // A null Value reaches the tokenizer as null.
        return GetWildcardString(_tokenizer.Parse(filter.Value?.ToString(), null, null, null, null, null, null), filter.Op);
    }

    private static string GetWildcardString(string currentText, SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO op)
    {
        // Null or empty text is returned unchanged, so no bare "*" pattern is produced.
        if (string.IsNullOrEmpty(currentText))
        {
            return currentText;
        }
        // For "abc": NotContains and BothWithEx give "*abc*", EndsWithEx gives "abc*", and
        // StartsWithEx gives "*abc"; Contains, Equals and NotEquals keep "abc".
        switch(op)
        {
            case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.NotContains:
            case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.BothWithEx:
                return "*" + currentText + "*";
            case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.EndsWithEx:
                return currentText + "*";
            case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.StartsWithEx:
                return "*" + currentText;
            default:
                break;
        }
        return currentText;
    }
}
