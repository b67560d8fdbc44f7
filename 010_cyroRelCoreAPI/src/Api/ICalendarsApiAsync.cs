/*
 * Declares the awaitable calendar calls: BuildTokenAsync yields a BuildTokenResult and
 * GetCalendarAsync yields a List<CalendarEvent>. Each has a WithHttpInfo form that returns the
 * same result wrapped in ApiResponse.
 */
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace cyroRel.Core.API.Api
{
    public interface ICalendarsApiAsync : IApiAccessor
    {
        /// <summary>
        /// Every parameter is optional. otherUserId and seachFormId are both int?, and from and to
        /// are both DateTime?, so swapping either pair still compiles; named arguments prevent
        /// that.
        /// </summary>
        Task<BuildTokenResult> BuildTokenAsync(int? otherUserId = null, bool? includeReminders = null, int? seachFormId = null, string searchCommonName = null, bool? searchLoadItems = null, DateTime? from = null, DateTime? to = null, string xImpersonation = null, BuildTokenRequest buildTokenRequest = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<BuildTokenResult>> BuildTokenWithHttpInfoAsync(int? otherUserId = null, bool? includeReminders = null, int? seachFormId = null, string searchCommonName = null, bool? searchLoadItems = null, DateTime? from = null, DateTime? to = null, string xImpersonation = null, BuildTokenRequest buildTokenRequest = null, CancellationToken cancellationToken = default);
        Task<List<CalendarEvent>> GetCalendarAsync(string calToken = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<List<CalendarEvent>>> GetCalendarWithHttpInfoAsync(string calToken = null, string xImpersonation = null, CancellationToken cancellationToken = default);
    }
}
