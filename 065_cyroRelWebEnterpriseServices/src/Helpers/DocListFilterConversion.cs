/*
 * Turns document-list filter requests into DocListFilter conditions, checking each request against
 * the schema's property names and types. ConvertFilters walks the requests in order and skips
 * those that are unset or unknown. It then dispatches on the property type, then on the name
 * "Groesse", and then on the comparison flag. Date and size requests are expanded by helper
 * methods into one or two bound filters, so one request can yield zero, one or two filters. Each
 * request is converted inside its own try block, so a bad value drops only that request and the
 * rest still convert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public static class DocListFilterConversion
{
    private static readonly ILogger _log = Log.ForContext(typeof(DocListFilterConversion));

    /// <summary>
    /// Maps the four relational flags to their filter operators; it is read only in the switch case
    /// that already limits the flag to these four keys, so the indexer cannot miss.
    /// </summary>
    private static readonly Dictionary<ComparisonOperator, DocListFilterOperator> opMapping =
        new()
        {
            { ComparisonOperator.LessThan, DocListFilterOperator.Less },
            { ComparisonOperator.LessThanOrEqualsTo, DocListFilterOperator.LessOrEqual },
            { ComparisonOperator.GreaterThan, DocListFilterOperator.Greater },
            { ComparisonOperator.GreaterThanOrEqualsTo, DocListFilterOperator.GreaterOrEqual }
        };

    /// <summary>
    /// Returns null when either argument is null; otherwise it returns a new list, which is empty
    /// when no request yields a filter. Requests may be changed in place, because the two user-name
    /// properties get their Values replaced.
    /// </summary>
    public static IList<DocListFilter> ConvertFilters(DocListSchema schema, IList<DocListFilterRequestDTO> filters)
    {
        if (filters == null || schema == null)
        {
            return null;
        }

        var newFilters = new List<DocListFilter>();

        foreach (var filter in filters)
        {
            try
            {
                // Check if filter has any values, if not it means the filter is not set
                if (filter.Values == null || !filter.Values.Any() || filter.Values.ElementAt(0).ToString().Trim().Length == 0)
                {
                    continue;
                }

                // The schema lookup ignores case, but the name checks below compare filter.Name
                // case-sensitively, so only the exact spelling reaches those special branches.
                var type = getPropertyType(schema, filter.Name);

                // Skip, if property not exists in schema
                if (type == null)
                {
                    continue;
                }

                // For these two properties the first value is a JSON object describing a user. It
                // gets a "$type" entry set to the User principal type name before conversion, and
                // Values is replaced by a one-element array holding the display name, so later
                // branches compare against that text. A first value that is not a JObject leaves
                // Values unchanged. JObject.Add throws if "$type" is already present, and the
                // catch below then skips the request.
                if (filter.Name == "Erstellt_von" || filter.Name == "Geaendert_von")
                {
                    var tokenUser = filter.Values.ElementAt(0) as JObject;
                    if (tokenUser is not null)
                    {
                        tokenUser.Add("$type", PrincipalType.User.ToString());
                        var user = tokenUser.ToObject<UserPrincipalDTO>();
                        filter.Values = new[] { user.DisplayName };
                    }
                }

                // Boolean
                if (type == DocListPropertyType.BooleanValue)
                {
                    // Any text other than "true" in any casing, such as "1" or "yes", becomes
                    // false rather than being skipped.
                    var value = filter.Values?.ElementAt(0)?.ToString();

                    // Skip
                    if (string.IsNullOrEmpty(value))
                    {
                        continue;
                    }

                    newFilters.Add(new DocListFilter
                    {
                        Operator = DocListFilterOperator.Equal,
                        PropertyName = filter.Name,
                        Value = value.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase)
                    });
                }
                // Date
                else if (type == DocListPropertyType.DateTimeValue)
                {
                    // Date requests bypass the operator switch below; the helper widens explicit
                    // dates to whole days.
                    newFilters
                        .AddRange(convertDateFilters(filter)); // This could be a 'between' operator, converted into multiple filters
                    ;
                }
                else if (filter.Name == "Groesse")
                {
                    newFilters.AddRange(convertSizeFilter(filter));
                }
                else
                {
                    // Number, String
                    switch (filter.ComparisonOperatorFlag)
                    {
                        // Equals
                        case ComparisonOperator.Equals:
                        // Not Equal
                        case ComparisonOperator.NotEquals:

                            // NotEquals reuses the Equal operator with Not set.
                            newFilters.Add(new DocListFilter
                            {
                                Operator = DocListFilterOperator.Equal,
                                Not = filter.ComparisonOperatorFlag == ComparisonOperator.NotEquals,
                                PropertyName = filter.Name,
                                Value = convertNumbersFromString(type.Value, filter.Values.ElementAt(0))
                            });

                            break;

                        // Less than "<", less than or equal "<=", greater than ">", greater than or equal ">="
                        case ComparisonOperator.LessThan:
                        case ComparisonOperator.LessThanOrEqualsTo:
                        case ComparisonOperator.GreaterThan:
                        case ComparisonOperator.GreaterThanOrEqualsTo:
                            newFilters.Add(new DocListFilter
                            {
                                Operator = opMapping[filter.ComparisonOperatorFlag],
                                PropertyName = filter.Name,
                                Value = convertNumbersFromString(type.Value, filter.Values.ElementAt(0))
                            });

                            break;
                        // Between <= x  <= ... or //Not between
                        case ComparisonOperator.Between:
                        case ComparisonOperator.NotBetween:
                            // Needs exactly two values with a non-empty second one. The exception
                            // is caught below, so the request is logged and skipped and the whole
                            // call does not fail.
                            if (filter.Values.Count() != 2 ||
                                string.IsNullOrEmpty(filter.Values.ElementAt(1)?.ToString()))
                            {
                                throw new ApiException("Between operator requires 2 values!",
                                    LoggingEvents.VariableValidation, 500);
                            }

                            // The range becomes two inclusive filters on the same property: a
                            // lower bound from the first value and an upper bound from the second.
                            // For NotBetween, each of the two filters carries Not.
                            newFilters.Add(new DocListFilter
                            {
                                Operator = DocListFilterOperator.GreaterOrEqual,
                                Not = filter.ComparisonOperatorFlag == ComparisonOperator.NotBetween,
                                PropertyName = filter.Name,
                                Value = convertNumbersFromString(type.Value, filter.Values.ElementAt(0))
                            });

                            newFilters.Add(new DocListFilter
                            {
                                Operator = DocListFilterOperator.LessOrEqual,
                                Not = filter.ComparisonOperatorFlag == ComparisonOperator.NotBetween,
                                PropertyName = filter.Name,
                                Value = convertNumbersFromString(type.Value, filter.Values.ElementAt(1))
                            });

                            break;
                        // Begins with
                        case ComparisonOperator.StartsWith:
                        case ComparisonOperator.DoesNotStartWith:
                            // Text operators pass the raw first value on without numeric parsing.
                            newFilters.Add(new DocListFilter
                            {
                                Operator = DocListFilterOperator.StartsWith,
                                Not = filter.ComparisonOperatorFlag == ComparisonOperator.DoesNotStartWith,
                                PropertyName = filter.Name,
                                Value = filter.Values.ElementAt(0)
                            });

                            break;
                        // Ends with
                        case ComparisonOperator.EndsWith:
                        case ComparisonOperator.DoesNotEndWith:
                            newFilters.Add(new DocListFilter
                            {
                                Operator = DocListFilterOperator.EndsWith,
                                Not = filter.ComparisonOperatorFlag == ComparisonOperator.DoesNotEndWith,
                                PropertyName = filter.Name,
                                Value = filter.Values.ElementAt(0)
                            });

                            break;
                        // Contains operator
                        case ComparisonOperator.Contains:
                        case ComparisonOperator.DoesNotContain:
                            newFilters.Add(new DocListFilter
                            {
                                Operator = DocListFilterOperator.Contains,
                                Not = filter.ComparisonOperatorFlag == ComparisonOperator.DoesNotContain,
                                PropertyName = filter.Name,
                                Value = filter.Values.ElementAt(0)
                            });

                            break;
                        // All and any unhandled flag add no filter for this request.
                        case ComparisonOperator.All:
                        default:
                            // Do nothing
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs filter.Operator (not the flag the switch used) together with the joined
                // values, then continues with the next request.
                _log.Error(ex,
                    "Error while setting filter name={name}, operator={operator}, values=[{values}], skipping!",
                    filter.Name, filter.Operator, filter.Values?.ToStringJoin(", "));
            }
        }

        return newFilters;
    }


    /// <summary>
    /// Only string values for non-string property types are parsed. decimal.Parse uses
    /// NumberStyles.Any and the current culture, so "1,5" is 1.5 under a culture whose decimal
    /// separator is a comma. Unparsable text throws FormatException, which ConvertFilters catches.
    /// </summary>
    private static object convertNumbersFromString(DocListPropertyType type, object value)
    {
        if (type != DocListPropertyType.StringValue && value is string)
        {
            return decimal.Parse(value.ToString(), System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.CurrentCulture);
        }

        return value;
    }

    /// <summary>
    /// Except for DateRelative, the first value must already be a boxed DateTime. A string or any
    /// other type makes the cast throw, and the catch in ConvertFilters skips the request.
    /// </summary>
    private static IList<DocListFilter> convertDateFilters(DocListFilterRequestDTO filter)
    {
        var newFilters = new List<DocListFilter>();
        DateTime date = default;


        if (filter.ComparisonOperatorFlag != ComparisonOperator.DateRelative)
        {
            date = (DateTime)filter.Values.ElementAt(0);
        }

        switch (filter.ComparisonOperatorFlag)
        {
            // Equals
            case ComparisonOperator.Equals:
                // Equals matches any time on that day, from 00:00:00.000 to 23:59:59.999
                // inclusive.
                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.GreaterOrEqual,
                    Not = false,
                    PropertyName = filter.Name,
                    Value = changeTimeBegin(date)
                });
                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.LessOrEqual,
                    Not = false,
                    PropertyName = filter.Name,
                    Value = changeTimeEnd(date)
                });
                break;
            // Less than "<"
            case ComparisonOperator.LessThan:
                // Comparing with the start of the day excludes the whole given day.
                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.Less,
                    PropertyName = filter.Name,
                    Value = changeTimeBegin(date)
                });
                break;

            // Greater than ">"
            case ComparisonOperator.GreaterThan:
                // Comparing with the end of the day excludes the whole given day.
                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.Greater,
                    PropertyName = filter.Name,
                    Value = changeTimeEnd(date)
                });
                break;

            // Greater then or equal ">=";
            case ComparisonOperator.GreaterThanOrEqualsTo:
                // Inclusive bounds use the start of the day for lower limits and the end of the
                // day for upper limits, so the given day is included.
                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.GreaterOrEqual,
                    PropertyName = filter.Name,
                    Value = changeTimeBegin(date)
                });

                break;
            // Less then or equal "<=";
            case ComparisonOperator.LessThanOrEqualsTo:
                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.LessOrEqual,
                    PropertyName = filter.Name,
                    Value = changeTimeEnd(date)
                });
                break;
            // Between <= x  <= ...
            case ComparisonOperator.Between:
                if (filter.Values.Count() != 2 || string.IsNullOrEmpty(filter.Values.ElementAt(1)?.ToString()))
                {
                    throw new ApiException(LoggingEvents.VariableValidation, 500,
                        "Between operator requires 2 values!");
                }

                // The second date is unboxed only after the count check. The range runs from the
                // start of the first day to the end of the second day.
                var dateSecond = (DateTime)filter.Values.ElementAt(1);
                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.GreaterOrEqual,
                    Not = false,
                    PropertyName = filter.Name,
                    Value = changeTimeBegin(date)
                });

                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.LessOrEqual,
                    Not = false,
                    PropertyName = filter.Name,
                    Value = changeTimeEnd(dateSecond)
                });

                break;


            case ComparisonOperator.DateRelative:

                // The value is a RelativeDate member name matched without regard to case; null or
                // an unknown name makes Enum.Parse throw.
                var relativeDate = (RelativeDate)Enum.Parse(typeof(RelativeDate), filter.Values.ElementAt(0)?.ToString(),
                    true);
                // NotSet adds no filter.
                if (relativeDate == RelativeDate.NotSet)
                {
                    break;
                }

                // The resolved bounds are used as given, without the start-of-day and end-of-day
                // adjustment applied to explicit dates.
                relativeDate.ResolveRelativeDate(out var from, out var until);
                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.GreaterOrEqual,
                    PropertyName = filter.Name,
                    Value = from
                });

                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.LessOrEqual,
                    PropertyName = filter.Name,
                    Value = until
                });
                break;
            // NotEquals, the text operators and any other flag produce an empty list.
            default:
                break;
        }

        return newFilters;
    }

    /// <summary>
    /// Enum.TryParse is case-sensitive here and also accepts numeric text. A number with no
    /// matching member still passes TryParse, reaches the default branch and throws.
    /// </summary>
    private static List<DocListFilter> convertSizeFilter(DocListFilterRequestDTO filter)
    {
        ArgumentNullException.ThrowIfNull(filter);
        var newFilters = new List<DocListFilter>();

        long from = 0, until = 0;
        if (!Enum.TryParse<FileSize>(filter.Values.ElementAt(0).ToString(), out var fileSize))
        {
            throw new ArgumentException(
                $"The predefined size '{filter.Values.ElementAt(0)}' is invalid!");
        }

        switch (fileSize)
        {
            // Empty is an exact match on 0 and returns early.
            case FileSize.Empty:
                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.Equal,
                    PropertyName = filter.Name,
                    Value = 0
                });

                return newFilters;
            // The bounded ranges are inclusive and contiguous: each from is the previous until
            // plus one, e.g. Small starts at 10241 right after Tiny ends at 10240.
            case FileSize.Tiny:
                from = 1;
                until = 10240;

                break;

            case FileSize.Small:
                from = 10241;
                until = 102400;

                break;

            case FileSize.Medium:
                from = 102401;
                until = 1048576;

                break;

            case FileSize.Large:
                from = 1048577;
                until = 16777216;

                break;

            case FileSize.Huge:
                from = 16777217;
                until = 134217728;

                break;

            // VeryHuge has only a lower bound, one above Huge's upper bound, and returns early.
            case FileSize.VeryHuge:
                newFilters.Add(new DocListFilter
                {
                    Operator = DocListFilterOperator.GreaterOrEqual,
                    PropertyName = filter.Name,
                    Value = 134217729
                });

                return newFilters;
            default:
                throw new ArgumentException(
                    $"The predefined size '{filter.Values.ElementAt(0)}' is invalid!");
        }

        // Reached only by the bounded cases, which have set both from and until.
        newFilters.Add(new DocListFilter
        {
            Operator = DocListFilterOperator.GreaterOrEqual,
            PropertyName = filter.Name,
            Value = from
        });

        newFilters.Add(new DocListFilter
        {
            Operator = DocListFilterOperator.LessOrEqual,
            PropertyName = filter.Name,
            Value = until
        });

        return newFilters;
    }

    /// <summary>
    /// PropertyNames and PropertyTypes are parallel lists read at the same index; if a name occurs
    /// twice, the first match wins. Null means the name is absent, and the caller then skips the
    /// request.
    /// </summary>
    private static DocListPropertyType? getPropertyType(DocListSchema schema, string propertyName)
    {
        var index = schema.PropertyNames.FindIndex(name =>
            string.Equals(name, propertyName, StringComparison.OrdinalIgnoreCase));
        if (index == -1)
        {
            return null;
        }

        return schema.PropertyTypes[index];
    }

    /// <summary>
    /// Keeps the calendar date and the Kind and replaces only the time of day.
    /// </summary>
    private static DateTime changeTime(DateTime dateTime, int hours, int minutes, int seconds, int milliseconds)
    {
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hours, minutes, seconds, milliseconds,
            dateTime.Kind);
    }

    private static DateTime changeTimeBegin(DateTime dateTime)
    {
        return changeTime(dateTime, 00, 00, 00, 00);
    }

    private static DateTime changeTimeEnd(DateTime dateTime)
    {
        // End of day at millisecond precision, 23:59:59.999.
        return changeTime(dateTime, 23, 59, 59, 999);
    }
}
