/*
 * Translates between the virtual presenter's page requests and the admin API's job filter and sort
 * model, and also converts times of day, weekdays and sort directions. ToApiRequest splits a page
 * request into a filter-and-sort object plus page size and index. The filter accepts only Time
 * with >= or <, and LogType with In. The sort accepts a single column from a fixed list.
 * Unsupported input is logged and then thrown as an exception. Calls between the methods go
 * through MeX and MeI rather than this, so each step can be replaced on its own.
 */
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Utils;
using cyroRel.Utils.VirtualDataPresenter;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace cyroRel.Core.AdminAPI.Extensions
{
    public class ServiceJobConverter : IServiceJobConverter, IServiceJobConverterInternal
    {
        #region Properties

        /// <summary>
        /// Can be null, because Extensions builds its shared instance with no logger.
        /// </summary>
        private ILogger Log { get; }
        /// <summary>
        /// The public constructor points both MeX and MeI at this instance. The internal
        /// constructor can substitute either interface, so one conversion step can be checked while
        /// the others are replaced.
        /// </summary>
        private IServiceJobConverter MeX { get; }
        private IServiceJobConverterInternal MeI { get; }
        #endregion

        #region Constructors

        public ServiceJobConverter(ILogger log) : this(log: log, meForTest: null, meInternalForTest: null) { }

        internal ServiceJobConverter(ILogger log,
            IServiceJobConverter meForTest,
            IServiceJobConverterInternal meInternalForTest)
        {
            Log = log;
            MeX = meForTest ?? this;
            MeI = meInternalForTest ?? this;
        }
        #endregion

        #region IServiceJobConverter
        /// <summary>
        /// TimeSpan normalises out-of-range parts, so Hours 25 gives one day and one hour; a total
        /// beyond TimeSpan's range throws.
        /// </summary>
        public TimeSpan? ToTimeSpan(ServiceJobTime time)
        {
            if (time != null)
            {
                return new TimeSpan(time.Hours, time.Minutes, time.Seconds);
            }
            return null;
        }
        /// <summary>
        /// Only the Hours, Minutes and Seconds components are copied, so days and fractions are
        /// dropped: one day, 2 h 30 min 15.5 s becomes 2:30:15.
        /// </summary>
        public ServiceJobTime ToServiceJobTime(TimeSpan? time)
        {
            if (time != null)
            {
                return new ServiceJobTime(0, 0, 0)
                {
                    Hours = time.Value.Hours,
                    Minutes = time.Value.Minutes,
                    Seconds = time.Value.Seconds
                };
            }
            return null;
        }

        ///<inheritdoc cref="IServiceJobConverter.ToApiRequest(VirtualPresenterPageRequest)"/>
        public (ServiceJobFilterSort filterSort, int? pageSize, int? requestedIndex) ToApiRequest(VirtualPresenterPageRequest request)
        {
            // A null request yields three nulls, which means no filter, no sort and no paging.
            return request == null
                ? (null, null, null)
                : (MeX.ToApiRequest(request.Filter, request.Sort), request.PageSize, request.RequestedIndex);
        }
        ///<inheritdoc cref="IServiceJobConverter.ToApiRequest(ICollection{VirtualPresenterFilter}, ICollection{VirtualPresenterSort})"/>
        public ServiceJobFilterSort ToApiRequest(ICollection<VirtualPresenterFilter> filter, ICollection<VirtualPresenterSort> sort)
        {
            // Either part can come back null when its input is empty.
            return new ServiceJobFilterSort
            {
                Filter = MeI.ToApiFilter(filter),
                Sort = MeI.ToApiSort(sort)
            };
        }
        #endregion

        #region IServiceJobConverterInternal
        ///<inheritdoc cref="IServiceJobConverterInternal.ToApiFilter(ICollection{VirtualPresenterFilter})"/>
        ServiceJobFilter IServiceJobConverterInternal.ToApiFilter(ICollection<VirtualPresenterFilter> filter)
        {
            // A null or empty collection means no filter and yields null rather than an empty
            // filter object.
            if (filter?.Any() != true) return null;
            var result = new ServiceJobFilter(startDate: null, endDate: null, logTypes: null);

            // Each entry is offered to the three matchers in turn. The first matcher that accepts
            // it writes its field, so a later entry for the same field overwrites an earlier one.
            // An entry that no matcher accepts, such as a negated filter or Time with >, stops the
            // whole conversion.
            foreach (var virtualFilter in filter)
            {
                var propertyName = virtualFilter.PropertyName?.Trim();

                if (IsStartDate(propertyName, virtualFilter, result)) { }
                else if (IsEndDate(propertyName, virtualFilter, result)) { }
                else if (IsLogTypeDate(propertyName, virtualFilter, result)) { }
                else // Не получилось сконвертировать фильтр.
                {
                    Log.WithError("Cannot convert filter {filter} into {apiFilterType}").Args(virtualFilter, typeof(ServiceJobFilter)).Log();
                    throw new InvalidOperationException($"Cannot convert filter {virtualFilter.FormatValue()} into {typeof(ServiceJobFilter)}");
                }
            }
            return result;
        }
        ///<inheritdoc cref="IServiceJobConverterInternal.ToApiSort(ICollection{VirtualPresenterSort})"/>
        ServiceJobSort IServiceJobConverterInternal.ToApiSort(ICollection<VirtualPresenterSort> sort)
        {
            // Null entries are ignored, and a list with no real entries means no sort.
            var sorts = sort?.Where(f => f != null).ToArray();
            if (sorts?.Any() != true) return null;
            if (sorts.Length != 1)
            {
                Log.WithError("Cannot sort by multiple columns: {sort}").Args(sorts).Log();
                throw new NotImplementedException("Cannot sort by multiple columns: " + sorts.FormatValue());
            }
            var propertyName = sorts[0].PropertyName?.Trim();

            // No fallback values are passed, so null here covers both an unparseable direction and
            // a missing one; both are rejected.
            var direction = MeI.ToApiListSortDirection(sorts[0].Direction);
            if (direction == null)
            {
                Log.WithError("Cannot convert sort direction {direction} into {apiDirectionType}").Args(sorts[0].Direction, typeof(Model.ListSortDirection)).Log();
                throw new InvalidOperationException($"Cannot convert direction of sort {sorts[0].Direction.FormatValue()} into {typeof(Model.ListSortDirection)}");
            }

            // The match ignores case, and the stored name comes from the list, so "errortext" is
            // sent as "ErrorText"; any name not in the list, including null, throws.
            foreach (var sortValue in ValidSortPropertyNames)
            {
                if (string.Equals(sortValue, propertyName, StringComparison.OrdinalIgnoreCase))
                {
                    return new ServiceJobSort(propertyName: null, direction: null)
                    {
                        PropertyName = sortValue,
                        Direction = direction,
                    };
                }
            }
            Log.WithError("Cannot convert sort {sort} into {apiSortType}").Args(sorts[0], typeof(ServiceJobSort)).Log();
            throw new InvalidOperationException($"Cannot convert sort {sorts[0].FormatValue()} into {typeof(ServiceJobSort)}");
        }

        ///<inheritdoc cref="IServiceJobConverterInternal.ToApiListSortDirection(System.ComponentModel.ListSortDirection?, Model.ListSortDirection?, Model.ListSortDirection?)"/>
        Model.ListSortDirection? IServiceJobConverterInternal.ToApiListSortDirection(System.ComponentModel.ListSortDirection? direction, Model.ListSortDirection? empty, Model.ListSortDirection? error)
        {
            // A null direction returns null straight away. Otherwise the direction is matched to
            // the other enum by its member name, for example Ascending, with case ignored.
            return direction == null ? null : TryParseEnum<Model.ListSortDirection>(direction, empty, error);
        }

        ///<inheritdoc cref="IServiceJobConverterInternal.ToListSortDirection(Model.ListSortDirection?, System.ComponentModel.ListSortDirection?, System.ComponentModel.ListSortDirection?)"/>
        System.ComponentModel.ListSortDirection? IServiceJobConverterInternal.ToListSortDirection(Model.ListSortDirection? direction, System.ComponentModel.ListSortDirection? empty, System.ComponentModel.ListSortDirection? error)
        {
            return direction == null ? null : TryParseEnum<System.ComponentModel.ListSortDirection>(direction, empty, error);
        }

        /// <summary>
        /// Matches by member name rather than numeric value, so Monday maps to the member named
        /// Monday; no fallback values are given.
        /// </summary>
        public Model.DayOfWeek? ToApiDayOfWeek(System.DayOfWeek dayOfWeek)
        {
            return TryParseEnum<Model.DayOfWeek>(dayOfWeek);
        }
        public System.DayOfWeek? ToDayOfWeek(Model.DayOfWeek dayOfWeek)
        {
            return TryParseEnum<System.DayOfWeek>(dayOfWeek);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Accepts only Time with &gt;= and no negation; a null value clears StartDate. Once the
        /// filter is accepted, a value that is not a DateTime throws here instead of falling
        /// through to the other matchers.
        /// </summary>
        private bool IsStartDate(string propertyName, VirtualPresenterFilter filter, ServiceJobFilter result)
        {
            if (!string.Equals(propertyName, "Time", StringComparison.OrdinalIgnoreCase) ||
                filter.Operator != VirtualPresenterFilterOperator.GreaterOrEqual ||
                filter.Not)
            {
                return false;
            }

            if (filter.Value == null)
            {
                result.StartDate = null;
                return true;
            }

            if (filter.Value is DateTime dateValue)
            {
                result.StartDate = dateValue;
                return true;
            }

            Log.WithError("Cannot convert filter {filter} into {apiFilterType}: Value is not DataTime: {value} {valueType}").Args(filter, typeof(ServiceJobFilter), filter.Value, filter.Value?.GetType()).Log();
            throw new InvalidOperationException($"Cannot convert filter {filter.FormatValue()} into {typeof(ServiceJobFilter)}: Value is not DataTime: {filter.Value} {filter.Value?.GetType()}");
        }

        /// <summary>
        /// Mirrors IsStartDate for Time with the &lt; operator, writing EndDate.
        /// </summary>
        private bool IsEndDate(string propertyName, VirtualPresenterFilter filter, ServiceJobFilter result)
        {
            if (!string.Equals(propertyName, "Time", StringComparison.OrdinalIgnoreCase) ||
                filter.Operator != VirtualPresenterFilterOperator.Less ||
                filter.Not)
            {
                return false;
            }

            if (filter.Value == null)
            {
                result.EndDate = null;
                return true;
            }

            if (filter.Value is DateTime dateValue)
            {
                result.EndDate = dateValue;
                return true;
            }

            Log.WithError("Cannot convert filter {filter} into {apiFilterType}: Value is not DataTime: {value} {valueType}").Args(filter, typeof(ServiceJobFilter), filter.Value, filter.Value?.GetType()).Log();
            throw new InvalidOperationException($"Cannot convert filter {filter.FormatValue()} into {typeof(ServiceJobFilter)}: Value is not DataTime: {filter.Value} {filter.Value?.GetType()}");
        }

        /// <summary>
        /// Accepts only LogType with the In operator and no negation; a null value clears LogTypes.
        /// </summary>
        private bool IsLogTypeDate(string propertyName, VirtualPresenterFilter filter, ServiceJobFilter result)
        {
            if (!string.Equals(propertyName, "LogType", StringComparison.OrdinalIgnoreCase) ||
                filter.Operator != VirtualPresenterFilterOperator.In ||
                filter.Not)
            {
                return false;
            }

            if (filter.Value == null)
            {
                result.LogTypes = null;
                return true;
            }

            if (filter.Value is ICollection<string> logTypes)
            {
                // A List<string> is used as it is; other string collections, arrays among them,
                // are copied with ToList.
                result.LogTypes = logTypes as List<string> ?? logTypes?.ToList();
                return true;
            }

            // Covers values that arrive as a JSON array, reading each token as a string.
            if (filter.Value is Newtonsoft.Json.Linq.JArray jArray)
            {
                result.LogTypes = jArray.Select(f => f.Value<string>()).ToList();
                return true;
            }

            Log.WithError("Cannot convert filter {filter} into {apiFilterType}: Value is not a collection of strings: {value} {valueType}").Args(filter, typeof(ServiceJobFilter), filter.Value, filter.Value?.GetType()).Log();
            throw new InvalidOperationException($"Cannot convert filter {filter.FormatValue()} into {typeof(ServiceJobFilter)}: Value is not a collection of strings: {filter.Value} {filter.Value?.GetType()}");
        }

        private T? TryParseEnum<T>(object value, T? empty = null, T? error = null) where T : struct
        {
            // Strings pass through unchanged; any other value is turned into text by
            // interpolation, so an enum member becomes its name.
            return TryParseEnum(value as string ?? $"{value}", empty, error);
        }
        private T? TryParseEnum<T>(string value, T? empty = null, T? error = null) where T : struct
        {
            return value.TryParseEnum(ignoreCase: true, empty: empty, error);
        }

        #endregion

        #region Constants

        /// <summary>
        /// Sort columns the API accepts, in the exact spelling that ToApiSort sends.
        /// </summary>
        private static readonly string[] ValidSortPropertyNames = new[]
        {
            "Id",
            "Time",
            "Document",
            "LogType",
            "ErrorType",
            "ErrorText",
        };
        #endregion
    }
}
