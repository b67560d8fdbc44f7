/*
 * Turns date search filters from the web form into SearchParam values, and turns stored date
 * search attributes back into display text. CreateSearchParam first lets the base class build the
 * parameter, then sets its values and operator by the filter's operation. Single dates become
 * comparisons, relative periods become RelativeDate values, and ranges and single days become
 * Between lists. All text goes through parse, which tries the current culture and then German, and
 * returns a DateTime of unspecified kind whose clock is in UTC; parseToString and parseArray build
 * on it. Input that cannot be read gives null or an ApiException, depending on the operation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using RelativeDate = Nornenia.Unify.Common.Search.RelativeDate;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class DateTimeSearchParam : SearchParamConversionBase
{
    public DateTimeSearchParam(IHierarchyProvider provider) : base(provider)
    {
    }

    public override SearchParam CreateSearchParam(SearchFilterDTO filter)
    {
        {
            // A null from the base class means no parameter, so the method returns null before it
            // looks at the operation.
            var searchParam = base.CreateSearchParam(filter);
            if (searchParam is null)
            {
                return null;
            }

            ArgumentNullException.ThrowIfNull(filter);
            switch (filter.Op)
            {
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Before:
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.After:
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GreaterThan:
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.LessThan:
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.LessThanOrEqual:
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GreaterThanOrEqual:
                {
                    // A value that cannot be parsed gives no parameter.
                    var date = parse(filter.Value?.ToString());
                    if (date is null)
                    {
                        return null;
                    }

                    searchParam.Values = date;
                    // LessThanOrEqual is the only listed operation left for the default arm, so it
                    // maps to LessOrEqual.
                    searchParam.Operator = filter.Op switch
                    {
                        SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Before or SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.LessThan => SearchOperator.Less,
                        SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.After or SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GreaterThan => SearchOperator.Greater,
                        SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.GreaterThanOrEqual => SearchOperator.GreaterOrEqual,
                        _ => SearchOperator.LessOrEqual
                    };
                    break;
                }
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.CreatedToday:
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.CreatedThisWeek:
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.CreatedThisMonth:
                {
                    // Enum.TryParse accepts the member name or its number as text; a null or
                    // unknown value ends in an ApiException with status 500 rather than a null
                    // result.
                    if (!Enum.TryParse(typeof(RelativeDate), filter.Value?.ToString(),
                            out var parsedRelativeDate) || parsedRelativeDate is not RelativeDate relativeDate)
                    {
                        throw new ApiException(
                            $"Cannot parse '{filter.Name}'='{filter.Value}' into a RelativeDate",
                            LoggingEvents.SearchError, 500, createErrorExtra(searchParam));
                    }

                    // NotSet parses without error but means no period was chosen, so the filter is
                    // dropped.
                    if (relativeDate == RelativeDate.NotSet)
                    {
                        return null;
                    }

                    searchParam.Values = relativeDate;
                    searchParam.ValType = Nornenia.Unify.Common.Search.ValueType.RelativeDate;
                    break;
                }
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Between:
                {
                    try
                    {
                        // parseArray yields null when the value is null, is neither a JArray nor a
                        // DateTime array, or holds any entry that cannot be read as a date.
                        var dts = parseArray(filter?.Value);
                        if (dts == null)
                        {
                            return null;
                        }

                        // The last date is moved to the final tick of its day, so a range ending
                        // on a given day includes all of that day's times; the first date keeps
                        // its parsed time.
                        dts[^1] = dts.Last().AddDays(1).AddTicks(-1);

                        searchParam.Values = dts;
                        searchParam.Operator = SearchOperator.Between;
                    }
                    catch (Exception ex)
                        when (ex is JsonReaderException or InvalidCastException)
                    {
                        // Only JSON read errors and invalid casts are wrapped here; any other
                        // exception passes through unchanged.
                        throw new ApiException(LoggingEvents.SearchError, ex,
                            $"Cannot parse '{filter.Name}'='{filter.Value}' into a FromTo", createErrorExtra(searchParam));
                    }

                    break;
                }
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.ShowOnly:
                {
                    try
                    {
                        // Unlike Between, the dates are stored exactly as parsed, with no
                        // end-of-day shift on the last one.
                        searchParam.Values = parseArray(filter?.Value);
                        if (searchParam.Values == null)
                        {
                            return null;
                        }
                    }
                    catch (Exception ex)
                        when (ex is JsonReaderException or InvalidCastException)
                    {
                        throw new ApiException(LoggingEvents.SearchError, ex,
                            $"Cannot parse '{filter.Name}'='{filter.Value}' into a FromTo", createErrorExtra(searchParam));
                    }

                    break;
                }
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.NotEquals:
                    {
                        // NotEquals has no date form and is refused with status 500.
                        throw new ApiException(
                            $"No idea how to convert '{filter.Name}' of type '{filter.ValueType}'",
                            LoggingEvents.SearchError, 500, createErrorExtra(searchParam));
                    }
                    case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Equals:
                    case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.NotZero:
                    {
                        // This covers one whole day, from its first tick to its last. It is sent
                        // with the Between operator and returns null when the value is not a date.
                        var value = parse(filter.Value?.ToString());
                        if (value is DateTime dt)
                        {
                            searchParam.Values = new List<DateTime>() { dt, dt.AddDays(1).AddTicks(-1) };
                            searchParam.Operator = SearchOperator.Between;
                            break;
                        }
                    return null;
                }
                // These operations share the default arm and are refused in the same way as any
                // unknown operation.
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.First30Days:
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.First90Days:
                case SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.FirstYear:
                    default:
                        throw new ApiException(
                            $"No idea how to convert '{filter.Name}' of type '{filter.ValueType}'",
                            LoggingEvents.SearchError, 500, createErrorExtra(searchParam));
            }

            return searchParam;
        }
    }

    protected override object convertSearchAttribute(SearchAttribute searchAttribute)
    {
        ArgumentNullException.ThrowIfNull(searchAttribute);
        // A name ending in .Between, in any letter case, marks a ValueString of exactly two dates
        // separated by a semicolon; any other number of parts is an error.
        if (searchAttribute.Name.EndsWith(".Between", StringComparison.OrdinalIgnoreCase))
        {
            var split = searchAttribute.ValueString.Split(';');
            if (split.Length != 2)
            {
                throw new ApiException("Cannot parse '" + searchAttribute.ValueString + "' into a Between!",
                    LoggingEvents.SearchError,
                    500, createErrorExtra(searchAttribute));
            }
            try
            {
                return new[] { parseToString(split[0]), parseToString(split[1]) };
            }
            catch(Exception ex)
            {
                throw new ApiException(LoggingEvents.SearchError, ex, "Cannot parse into a DateTime!", createErrorExtra(searchAttribute));
            }
        }

        // A single value that is not a date is returned as the raw string instead of null.
        return parseToString(searchAttribute.ValueString) ?? searchAttribute.ValueString;
    }

    private object parse(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return null;
        }

        // AssumeUniversal reads text without an offset as UTC, and TryParse then reports it in
        // local time; ToUniversalTime turns it back. The clock value therefore matches the text, a
        // stated offset is converted to UTC, and the kind is then cleared to Unspecified.
        if (DateTime.TryParse(input, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal, out var dt))
        {
            return DateTime.SpecifyKind(dt.ToUniversalTime(), DateTimeKind.Unspecified);
        }

        // Text that the current culture rejects gets a second try with German formats, such as
        // day-first dates separated by dots.
        if (DateTime.TryParse(input, new CultureInfo("de"), DateTimeStyles.AssumeUniversal, out var dt2))
        {
            return DateTime.SpecifyKind(dt2.ToUniversalTime(), DateTimeKind.Unspecified);
        }

        return null;
    }

    private object parseToString(string input)
    {
        // ToLocalTime treats the Unspecified value as UTC and converts it to local time, formatted
        // with the short date and time pattern "g"; unreadable input gives null.
        return (parse(input) as DateTime?)?.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
    }

    private List<DateTime> parseArray(object input)
    {
        if (input == null)
        {
            return null;
        }

        if (input is JArray)
        {
            var array = input as JArray;
            // Each token is cast to string and parsed, and a single unreadable entry makes the
            // whole result null rather than a shorter list.
            var list = array?.Select(r => parse((string)r) as DateTime?).ToList();
            if (list.Any(r => !r.HasValue || (r is not DateTime)))
            {
                return null;
            }

            return list.Select(r => r.Value).ToList();
        }

        // A DateTime array is copied into a list; any other type gives null.
        return (input as DateTime[])?.ToList();
    }
}
