/*
 * Converts decimal search filters into SearchParam values and formats stored decimal values for
 * the search form. Text is read through the tokenizer and ToDecimal, which applies a fixed input
 * mask in raw mode and parses in the scope's original culture; arrays go through the parseArray
 * overloads. CreateSearchParam sets an operator only for Equals and for a two-value Between, and
 * leaves other operations as the base class set them. Any parse failure is wrapped in an
 * ApiException. CreateSearchFieldDefinitionDTO goes the other way and turns decimals into strings
 * with three decimals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Helpers;
using Infragistics.Controls.Editors;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class DecimalSearchParam : SearchParamConversionBase
{
    /// <summary>
    /// Built once per instance over the provider and a FakeUiState; it reads a scalar filter value
    /// before ToDecimal sees it.
    /// </summary>
    private readonly TokenizerEx tokenizer;
    private readonly ParsedMask parsedMask;
    private const string mask = "{double:-15.3:c}";

    public DecimalSearchParam(IHierarchyProvider provider) : base(provider)
    {
        this.tokenizer = new TokenizerEx(provider, new FakeUiState(), false, false);
        // The mask is parsed once, with the thread culture that is current when this instance is
        // created.
        this.parsedMask = new ParsedMask(DecimalSearchParam.mask, Thread.CurrentThread.CurrentCulture);
    }

    public override SearchParam CreateSearchParam(SearchFilterDTO filter)
    {
        ArgumentNullException.ThrowIfNull(filter);

        var searchParam = base.CreateSearchParam(filter);
        if (searchParam is null)
        {
            return null;
        }

        try
        {
            // A JArray or any other array takes the list path; a plain value is tokenized first.
            if (filter.Value is JArray || filter.Value is Array)
            {
                searchParam.Values = parseArray(filter.Value);
            }
            else
            {
                searchParam.Values = this.ToDecimal(this.tokenizer.Parse(filter.Value?.ToString(), null, null));
            }
        }
        catch (Exception ex)
        {
            // Every exception from either path, including one from a wrong array type, becomes an
            // ApiException carrying the SearchError event.
            throw new ApiException(
                $"Cannot parse '{filter.Name}'='{filter.Value}' into a decimal", ex)
            {
                EventId = LoggingEvents.SearchError,
                Extra = createErrorExtra(searchParam)
            };
        }

        switch (filter.Op)
        {
            case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Equals:
                searchParam.Operator = SearchOperator.In;
                break;
            // A Between whose list is null, for example because one end was blank, gives no
            // parameter; a list with a count other than two falls out of the switch and keeps the
            // base operator.
            case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Between when searchParam.Values == null:
                return null;
            case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Between when searchParam.Values is IList<decimal> { Count: 2 }:
                searchParam.Operator = SearchOperator.Between;
                break;
        }

        return searchParam;
    }

    protected override object convertSearchAttribute(SearchAttribute searchAttribute)
    {
        ArgumentNullException.ThrowIfNull(searchAttribute);

        // A null name counts as not ending in .Between.
        if (searchAttribute.Name?.EndsWith(".Between", StringComparison.OrdinalIgnoreCase) ?? false)
        {
            var split = searchAttribute.ValueString.Split(';');
            if (split.Length != 2)
            {
                throw new ApiException("Cannot parse '" + searchAttribute.ValueString + "' into a Between!",
                    LoggingEvents.SearchError, 500, createErrorExtra(searchAttribute));
            }

            try
            {
                // string[] does not convert to JArray, so this calls the object overload, which
                // parses each half with ToDecimal.
                return parseArray(split);
            }
            catch (Exception ex)
            {
                throw new ApiException(LoggingEvents.SearchError, ex, "Cannot parse into a Decimal!",
                    createErrorExtra(searchAttribute));
            }
        }

        return ToDecimal(searchAttribute.ValueString);
    }

    IList<decimal> parseArray(JArray input)
    {
        if (input == null)
        {
            return null;
        }
        var list = input.ToObject<List<string>>();
        // A single blank entry drops the whole list, so a half-filled range yields null rather
        // than one value.
        if (list.Any(r => String.IsNullOrWhiteSpace(r)))
        {
            return null;
        }

        return list.Select(ToDecimal).ToList();
    }

    IList<decimal> parseArray(object input)
    {
        if (input == null)
        {
            return null;
        }

        if (input is JArray array)
        {
            return this.parseArray(array);
        }

        // Input that is not a JArray must be a string array; any other type throws
        // InvalidCastException, which the callers wrap.
        var foo = ((string[])input).Select(ToDecimal).ToList();
        if (foo == null)
        {
            return null;
        }

        return foo;
    }

    decimal ToDecimal(string value)
    {
        // The raw masked text is parsed as a decimal in the scope's original culture, then
        // converted to double and back to decimal in that same culture.
        using (var cultureScope = new CultureScope())
        {
            /* itd.json contains el.d. with culture - hence we'll have to normalize it first via the default culture */
            return Convert.ToDecimal(Convert.ToDouble(
                    decimal.Parse(parsedMask.ApplyMask(value, InputMaskMode.Raw),
                        cultureScope.OriginalCulture),
                    cultureScope.OriginalCulture),
                cultureScope.OriginalCulture);
        }
    }

    string ToString(decimal value)
    {
        // N3 gives group separators and three decimals in the current culture, so 1234.5 shows as
        // 1,234.500 under English (United States).
        return value.ToString("N3", Thread.CurrentThread.CurrentCulture);
    }

    public override SearchFieldDefinitionDTO CreateSearchFieldDefinitionDTO(SearchFormAttribute attribute)
    {
        var result = base.CreateSearchFieldDefinitionDTO(attribute);

        switch (result.Value)
        {
            case decimal d:
                result.Value = ToString(d);
                break;
            // A list of decimals needs its own case, because variance does not make
            // IEnumerable<decimal> an IEnumerable<object>.
            case IEnumerable<decimal> dd:
                result.Value = dd.Select(ToString).ToList();
                break;
            case IEnumerable<object> oo:
                // Null entries become empty strings; all other entries are unboxed as decimal.
                result.Value = oo.Select(d => d != null ? ToString((decimal)d) : string.Empty)
                    .ToList();
                break;
            default:
            {
                // Lookup values pass through unchanged; any other value, including null, is
                // replaced with an empty string.
                if (result.Value is not LookupValueDTO)
                {
                    result.Value = string.Empty;
                }

                break;
            }
        }

        return result;
    }
}
