/*
 * Adds an event id or an arbitrary extra object to an ApiError's Extensions under fixed keys. A
 * null ApiError is ignored.
 */
using cyroRel.Web.Domain;


namespace cyroRel.Web.Server.Helpers
{
	public static class ApiErrorExtensions
	{
		private const string EventId = "eventId";

		private const string Extra = "extra";

		public static void AddEventId(this ApiError apiError, LoggingEvents eventId)
		{
			apiError?.Extensions.Add(EventId, eventId);
		}

		public static void AddExtra(this ApiError apiError, object extra)
		{
			apiError?.Extensions.Add(Extra, extra);
		}
	}
}
