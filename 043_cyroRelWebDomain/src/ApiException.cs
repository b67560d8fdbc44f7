/*
 * Defines an exception that carries a status code (500 by default), a separate API message, a
 * logging event id and an arbitrary Extra payload besides the usual message and inner exception.
 * The richer constructors chain into simpler ones and then set StatusCode, EventId and Extra. A
 * subclass for concurrency conflicts uses status 412 and packs the current ETag and a name into
 * Extra.
 */
namespace cyroRel.Web.Domain
{

    public class ApiException : Exception
    {
        public int StatusCode { get; set; } = 500;

        public string ApiMessage { get; set; } = string.Empty;

        public LoggingEvents EventId { get; set; }

        public object Extra { get; set; }

        public ApiException() { }

        public ApiException(string message) : base(message) { }

        public ApiException(string message, System.Exception innerException)
        : base(message, innerException) { }

        public ApiException(string message, LoggingEvents eventId, int statusCode = 500,
          object extra = null) : this(message)
        {
            StatusCode = statusCode;
            EventId = eventId;
            Extra = extra;
        }

        /// <summary>
        /// A null ex gives a null Message and no inner exception.
        /// </summary>
        public ApiException(System.Exception ex, LoggingEvents eventId, int statusCode = 500,
    object extra = null) : this(ex?.Message, ex)
        {
            StatusCode = statusCode;
            EventId = eventId;
            Extra = extra;
        }

        /// <summary>
        /// The status is always 500 here; Message comes from ex, and apiMessage is stored on its
        /// own.
        /// </summary>
        public ApiException(LoggingEvents eventId, System.Exception ex, string apiMessage = "", object extra = null) : this(ex, eventId, 500, extra)
        {
            ApiMessage = apiMessage;
        }

        /// <summary>
        /// apiMessage becomes both Exception.Message and ApiMessage, so (eventId, 412, "reload")
        /// sets both to "reload".
        /// </summary>
        public ApiException(LoggingEvents eventId, int statusCode = 500, string apiMessage = "",
          object extra = null) : this(apiMessage, eventId, statusCode, extra)
        {
            ApiMessage = apiMessage;
        }
    }

    public class ApiConcurrencyConflictException : ApiException
    {
        /// <summary>
        /// Only named arguments or two strings reach this constructor. C# prefers an overload that
        /// needs no default values, so new ApiConcurrencyConflictException("x") binds to the
        /// message constructor, and a call with no arguments binds to the parameterless one; both
        /// keep StatusCode 500.
        /// </summary>
        public ApiConcurrencyConflictException(string currentEtag = null, string name = null) : base(
          eventId: LoggingEvents.UPDATE_CONCURRENCY,
          statusCode: 412, 
          apiMessage: "Conflicts exist with changes on the server, please reload (ETAG mismatch).",
          extra: new
          {
              ETag = currentEtag,
              Name = name
          })
        {
        }

        public ApiConcurrencyConflictException() : base()
        {
        }

        public ApiConcurrencyConflictException(string message) : base(message)
        {
        }

        public ApiConcurrencyConflictException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

}
