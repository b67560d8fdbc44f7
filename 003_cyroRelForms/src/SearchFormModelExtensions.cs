using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using SearchValueType = Nornenia.Unify.Common.Search.ValueType;
using AttributeValueType = Nornenia.Unify.Common.ValueType;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.Forms
{
    /// <summary>
    /// Search-form generation members of the model types (C# 14 extension members, so the static ones are called on the
    /// type):
    /// - SearchFormAttribute.ConvertToSearchParams / ConvertToSearchParamsString / ConvertToSearchAttributesString: a
    ///   form field's defaults (DefaultSearchAttributeString) are one search attribute per entry in SearchAttribute's
    ///   text form "Name:Value", read as SearchParamConversionBase reads them; GetValueForSearch: the value as
    ///   searched, wrapped into the field's lookup search value when the field has a lookup (as DisplayTextBoxViewModel
    ///   does).
    /// - SearchForm.GetCommonNameOrSearchBoxName: the member name of an attribute in the rendered form
    ///   (SearchFormControl.GetObject); the search box has no common name and is named "$SEARCHTEXT$", as the web
    ///   services name it. GetDefaultLayout: the CSV layout (SearchFormControl.FormMaker, MakeCsvForm: one row per
    ///   line) listing the visible attributes in their order, one per row; GetDefaultSearchBoxFormatLayout: that layout
    ///   for a form holding only the search box.
    /// - ResultBuckets.GetValueType: the search value type of an aggregation's field type;
    ///   SearchFormFieldTypeEnum.ToValueType: the attribute value type of a form field type (null when it has none).
    /// </summary>
    public static class SearchFormModelExtensions
    {
        /// <summary>The member name of the search box in a rendered search form.</summary>
        public const string SearchBoxName = "$SEARCHTEXT$";

        extension(SearchFormAttribute)
        {
            /// <summary>The search parameters of a field's defaults ("Name:Value" each); unreadable entries are skipped.</summary>
            public static List<SearchParam> ConvertToSearchParams(IEnumerable<string> defaultSearchAttributes)
            {
                var result = new List<SearchParam>();
                foreach (var input in defaultSearchAttributes ?? Enumerable.Empty<string>())
                {
                    var error = string.Empty;
                    var attribute = new SearchAttribute(input, SearchAttributeDisplayType.Original, ref error, null, null);
                    if (!string.IsNullOrEmpty(error) || string.IsNullOrEmpty(attribute.Name))
                    {
                        continue;
                    }

                    result.Add(new SearchParam
                    {
                        CommonName = attribute.Name,
                        Values = attribute.ValueString,
                        ValType = SearchValueType.String,
                        Occurance = SearchOccurance.Must,
                        Operator = SearchOperator.Equal,
                    });
                }

                return result;
            }

            /// <summary>The defaults text of search parameters: one "Name:Value" per value (group markers and nameless parameters are left out).</summary>
            public static List<string> ConvertToSearchParamsString(List<SearchParam> searchParams)
            {
                var result = new List<string>();
                foreach (var searchParam in searchParams ?? new List<SearchParam>())
                {
                    if (string.IsNullOrEmpty(searchParam?.CommonName))
                    {
                        continue;
                    }

                    var values = searchParam.Values is SearchLookupValue lookup ? lookup.Values : searchParam.Values;
                    IEnumerable<object> items = values is string || values is not IEnumerable enumerable ? new[] { values } : enumerable.Cast<object>();
                    foreach (var value in items.Where(v => v != null))
                    {
                        result.Add(new SearchAttribute(searchParam.CommonName, value, SearchAttributeDisplayType.Original, AttributeValueType.NotSet,
                            SearchAttributeType.NotSet, SearchAttributeOperator.Equals, SearchFormFieldDisplayTypeEnum.NotSet).DisplayForm);
                    }
                }

                return result;
            }

            /// <summary>The defaults text of search attributes: their text forms.</summary>
            public static List<string> ConvertToSearchAttributesString(IEnumerable<SearchAttribute> searchAttributes) =>
                (searchAttributes ?? Enumerable.Empty<SearchAttribute>()).Where(a => a != null).Select(a => a.DisplayForm).ToList();
        }

        extension(SearchFormAttribute attribute)
        {
            /// <summary>The value as searched: the lookup search value for a field with a lookup, else the value itself (also for no attribute).</summary>
            public object GetValueForSearch(object value) => attribute?.Lookup != null ? attribute.Lookup.CreateSearchValue(value) : value;
        }

        extension(Nornenia.Unify.Common.SearchForm)
        {
            public static string GetCommonNameOrSearchBoxName(SearchFormAttribute attribute) =>
                attribute.SearchFormAttributeType == SearchFormAttributeType.SearchBox || string.IsNullOrEmpty(attribute.FieldCommonName)
                    ? SearchBoxName
                    : attribute.FieldCommonName;

            public static string GetDefaultSearchBoxFormatLayout() => SearchBoxName;
        }

        extension(Nornenia.Unify.Common.SearchForm form)
        {
            public string GetDefaultLayout() =>
                string.Join(Environment.NewLine, (form.Attributes ?? new List<SearchFormAttribute>())
                    .Where(a => a != null && a.IsVisible)
                    .OrderBy(a => a.Order)
                    .Select(Nornenia.Unify.Common.SearchForm.GetCommonNameOrSearchBoxName));
        }

        /// <summary>The search value type of an aggregation's field (same-named members; Text → String, Int → Integer, Bool → Boolean; else NotSet).</summary>
        public static SearchValueType GetValueType(this ResultBuckets buckets) => buckets?.FieldType switch
        {
            TypeEnum.String => SearchValueType.String,
            TypeEnum.Int => SearchValueType.Integer,
            TypeEnum.Bool => SearchValueType.Boolean,
            null => SearchValueType.NotSet,
            var t => Enum.TryParse<SearchValueType>(t.Value.ToString(), out var v) ? v : SearchValueType.NotSet,
        };

        /// <summary>The attribute value type of a form field type by meaning; null for a type that has none.</summary>
        public static AttributeValueType? ToValueType(this SearchFormFieldTypeEnum fieldType) => fieldType switch
        {
            SearchFormFieldTypeEnum.String or SearchFormFieldTypeEnum.Mixed or SearchFormFieldTypeEnum.Text or SearchFormFieldTypeEnum.BigText
                or SearchFormFieldTypeEnum.String1 or SearchFormFieldTypeEnum.Text1 or SearchFormFieldTypeEnum.StringLitteral => AttributeValueType.String,
            SearchFormFieldTypeEnum.DateTime or SearchFormFieldTypeEnum.Date1 => AttributeValueType.DateTime,
            SearchFormFieldTypeEnum.Decimal or SearchFormFieldTypeEnum.Double or SearchFormFieldTypeEnum.Numeric or SearchFormFieldTypeEnum.Int1 => AttributeValueType.Decimal,
            SearchFormFieldTypeEnum.GeoPoint => AttributeValueType.GeoPoint,
            SearchFormFieldTypeEnum.GeoArea => AttributeValueType.GeoArea,
            SearchFormFieldTypeEnum.StringFieldOnly => AttributeValueType.StringFieldOnly,
            SearchFormFieldTypeEnum.DecimalFieldOnly => AttributeValueType.DecimalFieldOnly,
            _ => null,
        };
    }
}
