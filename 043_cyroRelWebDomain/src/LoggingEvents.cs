namespace cyroRel.Web.Domain
{
    /// <summary>
    /// Numeric values are the event ids written to the log, so existing numbers should stay fixed.
    /// The values are grouped by range: below 100 for access, argument and crypto events; 1000s for
    /// item and search operations; 5000s for provider, login, license, conversion and workflow
    /// events. A new event belongs in the range of its area and needs an unused number, because the
    /// enum itself allows two names to share a value.
    /// </summary>
    public enum LoggingEvents
    {
        /// <summary>
        /// Generic logging value
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// EventId for a wrong usage of a controller method by a not authorized account
        /// </summary>
        NOTAUTHORIZED = 10,

        /// <summary>
        /// EventId for a wrong usage of a controller method by a user that has not enough privileges
        /// </summary>
        FORBIDDEN = 11,

        /// <summary>
        /// EventId for wrong arguments call
        /// </summary>
        ARGUMENTERROR = 20,

        /// <summary>
        /// EventId for registering the log from method call
        /// </summary>
        METHOD = 25,

        /// <summary>
        /// EventId for crypto invalid decryption
        /// </summary>
        CRYPTO_INVALIDDECRYPTION = 31,

        /// <summary>
        /// EventId for crypto expired string
        /// </summary>
        CRYPTO_EXPIRED = 32,

        /// <summary>
        /// EventId for found secure params
        /// </summary>
        CRYPTO_FOUNDSECUREPARAMS = 33,

        /// <summary>
        /// EventId for validating found secure params
        /// </summary>
        CRYPTO_VALIDATESECUREDPARAMS = 34,

        /// <summary>
        /// EventId for invalid secure params
        /// </summary>
        CRYPTO_INVALIDSECUREPARAMS = 35,

        /// <summary>
        /// EventId for invalid user for secure url
        /// </summary>
        CRYPTO_INVALIDUSER = 36,

        /// <summary>
        /// EventId for invalid ip for secure url
        /// </summary>
        CRYPTO_INVALIDIP = 37,

        /// <summary>
        /// EventId for found encrypted string
        /// </summary>
        CRYPTO_FOUNDENCRYPTED = 38,

        /// <summary>
        /// Logging events for the GET item operation.
        /// </summary>
        GET_ITEM = 1000,

        /// <summary>
        /// Logging events for a too big CSV in the GET operation.
        /// </summary>
        GET_CSV_TOOBIG = 1001,

        /// <summary>
        /// Logging events for the POST item operation.
        /// </summary>
        INSERT_ITEM = 1100,

        /// <summary>
        /// Logging events for the PUT(update) item operation.
        /// </summary>
        UPDATE_ITEM = 1200,

        /// <summary>
        /// concurrency issues for the PUT(update) item operation.
        /// </summary>
        UPDATE_CONCURRENCY = 1201,

        /// <summary>
        /// Logging events for the DELETE item operation.
        /// </summary>
        DELETE_ITEM = 1300,

        /// <summary>
        /// Logging events for the Search parse.
        /// </summary>
        SEARCH_PARSE = 1500,

        /// <summary>
        /// Logging events for the Search request.
        /// </summary>
        SEARCH_REQUEST = 1510,

        /// <summary>
        /// Logging events for the Search result.
        /// </summary>
        SEARCH_RESULT = 1520,

        /// <summary>
        /// Logging events for the Search aggregation.
        /// </summary>
        SEARCH_AGGREGATION = 1530,

        /// <summary>
        /// Logging events for the autocompleter.
        /// </summary>
        SEARCH_SUGGESTION_NOTFOUND = 1540,

        /// <summary>
        /// Logging events for the ExamineAdapter can not be Loaded
        /// </summary>
        EA_CANNOTLOAD = 1600,

        /// <summary>
        /// Logging events for the ExamineAdapter can not be found
        /// </summary>
        EA_CANNOTFIND = 1610,

        /// <summary>
        /// Logging event for provider not connected
        /// </summary>
        PROVIDER_NOTCONNECTED = 5000,

        /// <summary>
        /// Logging event for provider not compatible
        /// </summary>
        PROVIDER_NOTCOMPATIBLE = 5001,

        /// <summary>
        /// Logging event for provider init error
        /// </summary>
        PROVIDER_INITERROR = 5002,

        /// <summary>
        /// Logging event for provider user not found
        /// </summary>
        PROVIDER_NOUSER = 5003,

        /// <summary>
        /// Logging event for login not found
        /// </summary>
        LOGIN_NOTFOUND = 5100,

        /// <summary>
        /// Logging event for login not allowed
        /// </summary>
        LOGIN_NOTALLOWED = 5101,

        /// <summary>
        /// Logging event for authentication error
        /// </summary>
        LOGIN_AUTHERROR = 5102,

        /// <summary>
        /// Logging event for "Invalid license"
        /// </summary>
        LICENSE_INVALID = 5200,

        /// <summary>
        /// Logging event for "Invalid license for this computer"
        /// </summary>
        LICENSE_INVALIDCOMPUTER = 5201,

        /// <summary>
        /// Logging event for "License expired"
        /// </summary>
        LICENSE_EXPIRED = 5202,

        /// <summary>
        /// Logging event for "Object converion failed because server error"
        /// </summary>
        RASTERCONVERSION_ERROR = 5300,

        /// <summary>
        /// Logging event for RestNative get worflow error. ClientWfApi
        /// </summary>
        WF_GETERROR = 5400,
    }
}
