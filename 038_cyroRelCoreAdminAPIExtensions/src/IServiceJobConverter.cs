using System;
using System.Collections.Generic;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Utils.VirtualDataPresenter;
using ApiDayOfWeek = cyroRel.Core.AdminAPI.Model.DayOfWeek;

namespace cyroRel.Core.AdminAPI.Extensions
{
    /// <summary>
    ///     Interface for service job operations and conversions.
    /// </summary>
    public interface IServiceJobConverter
    {
        /// <summary>
        ///     Converts <see cref="ServiceJobTime" /> to <see cref="TimeSpan" /> or null if conversion is unnecessary.
        /// </summary>
        TimeSpan? ToTimeSpan(ServiceJobTime time);

        /// <summary>
        ///     Converts <see cref="TimeSpan" /> to <see cref="ServiceJobTime" />.
        /// </summary>
        /// <param name="time">Time to convert.</param>
        ServiceJobTime ToServiceJobTime(TimeSpan? time);

        /// <summary>
        ///     Convert from generic paging request to <see cref="ServiceJobFilterSort" />. Prior to calling this function, use
        ///     <see cref="ServiceJobProvider" />SortFilter() to make sure that request contain correct sorting and filtering
        ///     vectors.
        /// </summary>
        (ServiceJobFilterSort filterSort, int? pageSize, int? requestedIndex) ToApiRequest(VirtualPresenterPageRequest request);

        /// <summary>
        ///     Convert from generic filter and sort to api dto.
        /// </summary>
        ServiceJobFilterSort ToApiRequest(ICollection<VirtualPresenterFilter> filter,
            ICollection<VirtualPresenterSort> sort);

        /// <summary>
        ///     Converts <see cref="System.DayOfWeek" /> to <see cref="ApiDayOfWeek" />
        /// </summary>
        ApiDayOfWeek? ToApiDayOfWeek(System.DayOfWeek dayOfWeek);

        /// <summary>
        ///     Converts <see cref="ApiDayOfWeek" /> to <see cref="System.DayOfWeek" />
        /// </summary>
        System.DayOfWeek? ToDayOfWeek(ApiDayOfWeek dayOfWeek);
    }

    /// <summary>
    ///     Interface for service job converter internals.
    /// </summary>
    public interface IServiceJobConverterInternal
    {
        /// <summary>
        ///     Convert from generic filter to internal filter dto.
        /// </summary>
        ServiceJobFilter ToApiFilter(ICollection<VirtualPresenterFilter> filter);

        /// <summary>
        ///     Convert from generic sort to internal sort dto.
        /// </summary>
        ServiceJobSort ToApiSort(ICollection<VirtualPresenterSort> sort);

        /// <summary>
        /// When direction is null the result is empty, and error is used for a value that cannot be
        /// mapped; both default to null.
        /// </summary>
        ListSortDirection? ToApiListSortDirection(System.ComponentModel.ListSortDirection? direction,
            ListSortDirection? empty = null, ListSortDirection? error = null);

        /// <summary>
        /// Reverse of ToApiListSortDirection, with the same empty and error fallbacks.
        /// </summary>
        System.ComponentModel.ListSortDirection? ToListSortDirection(ListSortDirection? direction,
            System.ComponentModel.ListSortDirection? empty = null,
            System.ComponentModel.ListSortDirection? error = null);
    }
}
