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

        // Event names that 002, 031 and 065 use;
        // their numbers are not known, so they are numbered from 10000 on in name order.
        API_ERROR = 10000,
        ARGUMENT_CONVERSION = 10001,
        AccessDenied = 10002,
        ApiMethod = 10003,
        ApiModel = 10004,
        CONNECTOR_ERROR_AXONIVY = 10005,
        CUSTOM_ERROR = 10006,
        CUSTOM_INFO = 10007,
        ChangeNotPossible = 10008,
        Common_Error = 10009,
        Common_Internal_Error = 10010,
        CreateNewDocument = 10011,
        DataProviderCallFail = 10012,
        Delete = 10013,
        DeletionNotPossible = 10014,
        DocumentGet = 10015,
        DocumentSearch = 10016,
        DocumentServicesError = 10017,
        DocumentServicesRequest = 10018,
        DownloadContent = 10019,
        ERROR_EXPECTED = 10020,
        EXTERNAL_USER_ERROR = 10021,
        EndPointProcessing = 10022,
        ExtraAttributeLoadError = 10023,
        FileParsingError = 10024,
        GENERAL = 10025,
        GENERAL_ERROR = 10026,
        GENERAL_SEARCH = 10027,
        GENERIC_EXCEPTION = 10028,
        General = 10029,
        GetActivity = 10030,
        GetArchiveTargets = 10031,
        GetForm = 10032,
        GetHierarchy = 10033,
        GetLookupValues = 10034,
        HierarchyProviderFolderWithLinksError = 10035,
        HttpGet = 10036,
        HttpGetWarning = 10037,
        HttpPatch = 10038,
        HttpPost = 10039,
        INFO = 10040,
        INTERNAL_ERROR = 10041,
        ITEM_ACTIONS = 10042,
        IdentityTokenRequestFailed = 10043,
        IncomingRequest = 10044,
        InitializeProvider = 10045,
        InvalidInput = 10046,
        ItemNoteCreateFail = 10047,
        ItemNoteDeleteFail = 10048,
        ItemNoteUpdateFail = 10049,
        LexiconOperation = 10050,
        LogApiFeature = 10051,
        NotAuthorized = 10052,
        NotFound = 10053,
        NotSupported = 10054,
        OfflineItemsListing = 10055,
        OperationFailed = 10056,
        PARSE_ERROR = 10057,
        POST = 10058,
        ParseError = 10059,
        RecentSearchCount = 10060,
        SEARCH_AGGREGATIONS = 10061,
        SEARCH_EXECUTE = 10062,
        SEARCH_NO_RESULTS = 10063,
        SERVICE_CLASS_MISSING = 10064,
        SHARE_ERROR = 10065,
        SHARE_NOTIFY_ERROR = 10066,
        SaveError = 10067,
        Search = 10068,
        SearchError = 10069,
        SerializationParseError = 10070,
        ServerError = 10071,
        Share = 10072,
        SidebarItemService = 10073,
        Timeout = 10074,
        UIProcessing = 10075,
        USER_PREFERENCES = 10076,
        Unauthorized = 10077,
        UnauthorizedAccess = 10078,
        Unexpected = 10079,
        Unhandled = 10080,
        UnhandledException = 10081,
        Unknown = 10082,
        UserSettingsSet = 10083,
        VALIDATION = 10084,
        ValidateForm = 10085,
        Validating = 10086,
        Validation = 10087,
        ValidationExpired = 10088,
        ValidationIP = 10089,
        ValidationUser = 10090,
        VariableValidation = 10091,
        WRN_TEMPLATE_NOT_FOUND = 10092,
        Workflow = 10093,
        WorkflowProvider = 10094,
    }
}
