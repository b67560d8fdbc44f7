/*
 * Declares the blocking calendar calls, which match the asynchronous calendar interface minus its
 * CancellationToken. BuildToken yields a BuildTokenResult and GetCalendar a List<CalendarEvent>,
 * and each also has a WithHttpInfo form wrapping that type in ApiResponse.
 */
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;
using System;
using System.Collections.Generic;
namespace cyroRel.Core.API.Api
{
    public interface ICalendarsApiSync : IApiAccessor
    {
        BuildTokenResult BuildToken(int? otherUserId = null, bool? includeReminders = null, int? seachFormId = null, string searchCommonName = null, bool? searchLoadItems = null, DateTime? from = null, DateTime? to = null, string xImpersonation = null, BuildTokenRequest buildTokenRequest = null);
        ApiResponse<BuildTokenResult> BuildTokenWithHttpInfo(int? otherUserId = null, bool? includeReminders = null, int? seachFormId = null, string searchCommonName = null, bool? searchLoadItems = null, DateTime? from = null, DateTime? to = null, string xImpersonation = null, BuildTokenRequest buildTokenRequest = null);
        /// <summary>
        /// calToken and xImpersonation are both strings, so GetCalendar(null, t) puts t into
        /// xImpersonation and leaves calToken null.
        /// </summary>
        List<CalendarEvent> GetCalendar(string calToken = null, string xImpersonation = null);
        ApiResponse<List<CalendarEvent>> GetCalendarWithHttpInfo(string calToken = null, string xImpersonation = null);
    }
}
