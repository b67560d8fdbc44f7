using System;
using System.Collections.Generic;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class CalendarsApi : ICalendarsApi, ICalendarsApiSync, cyroRel.Core.API.Client.IApiAccessor, ICalendarsApiAsync
    {
        /// <summary>
        /// The initial factory returns null for every response, which means no exception is raised.
        /// All three constructors replace it with Configuration.DefaultExceptionFactory, so this
        /// lambda is only in effect if no constructor has run its assignment yet.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarsApi"/> class
        /// using Configuration.Default.BasePath as base.
        /// </summary>
        public CalendarsApi() : this((string)null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarsApi"/> class
        /// using a specified basePath
        /// </summary>
        /// <param name="basePath">A base path for request - i.e. http://localhost:32869 </param>
        public CalendarsApi(string basePath)
        {
            // The instance settings are merged with GlobalConfiguration.Instance rather than used
            // alone. Values not set here, such as credentials and default headers, can therefore
            // come from the global instance. With the parameterless constructor basePath is null,
            // and the resulting base path depends on MergeConfigurations.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // Both clients are built from the merged base path, not from the raw argument.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // The synchronous and asynchronous paths use separate ApiClient instances. Replacing
            // one through its property does not affect the other.
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public CalendarsApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // Checked before merging so that a missing configuration fails here with the parameter
            // name, not later inside MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public CalendarsApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Unlike the other constructors, this one stores the given configuration as is,
            // without merging GlobalConfiguration.Instance. Global defaults do not apply to
            // instances built this way.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // The exception factory is still set to the default even when the clients are supplied
            // by the caller.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// The client for accessing this underlying API asynchronously.
        /// </summary>
        public cyroRel.Core.API.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// The client for accessing this underlying API synchronously.
        /// </summary>
        public cyroRel.Core.API.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads the current Configuration, so the result changes if that property is
            // reassigned after construction.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.Core.API.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A delegate combined from several handlers would return only the last handler's
                // exception, so this getter refuses any invocation list longer than one. Every
                // request path reads this property, so assigning a multicast delegate makes each
                // later call throw InvalidOperationException before any response is checked.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Позволяет заполнять ссылку на веб календарь для указанного признака (initiatorid)
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="otherUserId">Идентификатор пользователя, для которого создается веб календарь (Если другие пользователи, будет добавлен список доступных календарей) (optional)</param>
        /// <param name="includeReminders">Включать несделанные напоминания, запланированные на дату с нулевой длительностью (optional)</param>
        /// <param name="seachFormId">Принудительное задание формы поиска (optional</param>
        /// <param name="searchCommonName">Текст поиска (optional)</param>
        /// <param name="searchLoadItems">Загрузить события для выбранных элементов поиска (optional)</param>
        /// <param name="from">Дата начала загрузки событий. Если не задано - с текущей даты (optional)</param>
        /// <param name="to">Дата окончания загрузки событий. Место не задано - нет ограничений (optional)</param>
        /// <param name="xImpersonation">Impersonate and do requests on the user&#x27;s behalf without knowing or requiring the user&#x27;s credentials. Only vendors can use this parameter. (optional)</param>
        /// <param name="buildTokenRequest">Набор дополнительных фильтров для календаря (optional)</param>
        /// <returns>BuildTokenResult</returns>
        public cyroRel.Core.API.Model.BuildTokenResult BuildToken(int? otherUserId = default(int?), bool? includeReminders = default(bool?), int? seachFormId = default(int?), string searchCommonName = default(string), bool? searchLoadItems = default(bool?), DateTime? from = default(DateTime?), DateTime? to = default(DateTime?), string xImpersonation = default(string), BuildTokenRequest buildTokenRequest = default(BuildTokenRequest))
        {
            ApiResponse<BuildTokenResult> localVarResponse = BuildTokenWithHttpInfo(otherUserId, includeReminders, seachFormId, searchCommonName, searchLoadItems, from, to, xImpersonation, buildTokenRequest);
            // Only Data is returned, so the status code and headers are dropped. If the factory
            // let an error response through, this can be null.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Позволяет заполнять ссылку на веб календарь для указанного признака (initiatorid)
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="otherUserId">Идентификатор пользователя, для которого создается веб календарь (Если другие пользователи, будет добавлен список доступных календарей) (optional)</param>
        /// <param name="includeReminders">Включать несделанные напоминания, запланированные на дату с нулевой длительностью (optional)</param>
        /// <param name="seachFormId">Принудительное задание формы поиска (optional</param>
        /// <param name="searchCommonName">Текст поиска (optional)</param>
        /// <param name="searchLoadItems">Загрузить события для выбранных элементов поиска (optional)</param>
        /// <param name="from">Дата начала загрузки событий. Если не задано - с текущей даты (optional)</param>
        /// <param name="to">Дата окончания загрузки событий. Место не задано - нет ограничений (optional)</param>
        /// <param name="xImpersonation">Impersonate and do requests on the user&#x27;s behalf without knowing or requiring the user&#x27;s credentials. Only vendors can use this parameter. (optional)</param>
        /// <param name="buildTokenRequest">Набор дополнительных фильтров для календаря (optional)</param>
        /// <returns>ApiResponse of BuildTokenResult</returns>
        public cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.BuildTokenResult> BuildTokenWithHttpInfo(int? otherUserId = default(int?), bool? includeReminders = default(bool?), int? seachFormId = default(int?), string searchCommonName = default(string), bool? searchLoadItems = default(bool?), DateTime? from = default(DateTime?), DateTime? to = default(DateTime?), string xImpersonation = default(string), BuildTokenRequest buildTokenRequest = default(BuildTokenRequest))
        {
            // Each request starts from a fresh RequestOptions seeded with the configuration's
            // default headers. The later ContainsKey checks therefore let a default Content-Type
            // or Accept header take precedence over the values chosen here.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // These are the body media types the endpoint declares. SelectHeaderContentType picks
            // one of them for the Content-Type header.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The header is added only when a type was selected and no default header already
            // supplies one.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // As with Content-Type, an Accept value from the default headers is kept and not
            // overwritten.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Each optional filter is sent only when it is not null, so leaving it out omits the
            // query key entirely. An empty searchCommonName is not null and is still sent as an
            // empty value.
            if (otherUserId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "otherUserId", otherUserId));
            if (includeReminders != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "includeReminders", includeReminders));
            if (seachFormId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "seachFormId", seachFormId));
            if (searchCommonName != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "searchCommonName", searchCommonName));
            if (searchLoadItems != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "searchLoadItems", searchLoadItems));
            // from and to are passed through ParameterToMultiMap, which controls how the dates are
            // formatted in the query string.
            if (from != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "from", from));
            if (to != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "to", to));
            // The impersonation value goes in the X-Impersonation header, not the query. A null
            // value adds no header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The body is assigned even when it is null, in which case no filter object is
            // supplied.
            localVarRequestOptions.Data = buildTokenRequest;

            // authentication (JWT) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The three authentication blocks are independent, and each is applied whenever
                // its setting is non-empty. A configuration with several credential kinds set
                // contributes all of them to the same request.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API_KEY) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is sent as the query parameter "key", so it becomes part of the
                // request URL. The value comes from GetApiKeyWithPrefix, which includes any
                // configured prefix.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // The block runs when either the username or the password is non-empty. A null
                // part concatenates as an empty string: for example, Username "a" with Password
                // null encodes "a:", which is "YTo=".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<BuildTokenResult>("/api/v1/cals/build", localVarRequestOptions, this.Configuration);

            // A null factory is allowed and skips error mapping entirely. In that case the raw
            // response is returned whatever its status, and Data may be empty.
            if (ExceptionFactory != null)
            {
                // The operation name is passed so the factory can say which call failed. The same
                // name is used by the synchronous and asynchronous variants.
                Exception _exception = ExceptionFactory("BuildToken", localVarResponse);
                // Only a non-null result is thrown. A factory that returns null for a response
                // accepts it as a success.
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Позволяет заполнять ссылку на веб календарь для указанного признака (initiatorid)
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="otherUserId">Идентификатор пользователя, для которого создается веб календарь (Если другие пользователи, будет добавлен список доступных календарей) (optional)</param>
        /// <param name="includeReminders">Включать несделанные напоминания, запланированные на дату с нулевой длительностью (optional)</param>
        /// <param name="seachFormId">Принудительное задание формы поиска (optional</param>
        /// <param name="searchCommonName">Текст поиска (optional)</param>
        /// <param name="searchLoadItems">Загрузить события для выбранных элементов поиска (optional)</param>
        /// <param name="from">Дата начала загрузки событий. Если не задано - с текущей даты (optional)</param>
        /// <param name="to">Дата окончания загрузки событий. Место не задано - нет ограничений (optional)</param>
        /// <param name="xImpersonation">Impersonate and do requests on the user&#x27;s behalf without knowing or requiring the user&#x27;s credentials. Only vendors can use this parameter. (optional)</param>
        /// <param name="buildTokenRequest">Набор дополнительных фильтров для календаря (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of BuildTokenResult</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Model.BuildTokenResult> BuildTokenAsync(int? otherUserId = default(int?), bool? includeReminders = default(bool?), int? seachFormId = default(int?), string searchCommonName = default(string), bool? searchLoadItems = default(bool?), DateTime? from = default(DateTime?), DateTime? to = default(DateTime?), string xImpersonation = default(string), BuildTokenRequest buildTokenRequest = default(BuildTokenRequest), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context. The code after the await relies on none.
            ApiResponse<BuildTokenResult> localVarResponse = await BuildTokenWithHttpInfoAsync(otherUserId, includeReminders, seachFormId, searchCommonName, searchLoadItems, from, to, xImpersonation, buildTokenRequest, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Позволяет заполнять ссылку на веб календарь для указанного признака (initiatorid)
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="otherUserId">Идентификатор пользователя, для которого создается веб календарь (Если другие пользователи, будет добавлен список доступных календарей) (optional)</param>
        /// <param name="includeReminders">Включать несделанные напоминания, запланированные на дату с нулевой длительностью (optional)</param>
        /// <param name="seachFormId">Принудительное задание формы поиска (optional</param>
        /// <param name="searchCommonName">Текст поиска (optional)</param>
        /// <param name="searchLoadItems">Загрузить события для выбранных элементов поиска (optional)</param>
        /// <param name="from">Дата начала загрузки событий. Если не задано - с текущей даты (optional)</param>
        /// <param name="to">Дата окончания загрузки событий. Место не задано - нет ограничений (optional)</param>
        /// <param name="xImpersonation">Impersonate and do requests on the user&#x27;s behalf without knowing or requiring the user&#x27;s credentials. Only vendors can use this parameter. (optional)</param>
        /// <param name="buildTokenRequest">Набор дополнительных фильтров для календаря (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (BuildTokenResult)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.BuildTokenResult>> BuildTokenWithHttpInfoAsync(int? otherUserId = default(int?), bool? includeReminders = default(bool?), int? seachFormId = default(int?), string searchCommonName = default(string), bool? searchLoadItems = default(bool?), DateTime? from = default(DateTime?), DateTime? to = default(DateTime?), string xImpersonation = default(string), BuildTokenRequest buildTokenRequest = default(BuildTokenRequest), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The asynchronous variant builds the request exactly as BuildTokenWithHttpInfo does.
            // Any change to parameters or authentication must be made in both methods.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (otherUserId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "otherUserId", otherUserId));
            if (includeReminders != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "includeReminders", includeReminders));
            if (seachFormId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "seachFormId", seachFormId));
            if (searchCommonName != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "searchCommonName", searchCommonName));
            if (searchLoadItems != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "searchLoadItems", searchLoadItems));
            if (from != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "from", from));
            if (to != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "to", to));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            localVarRequestOptions.Data = buildTokenRequest;

            // authentication (JWT) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API_KEY) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<BuildTokenResult>("/api/v1/cals/build", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("BuildToken", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Выдает календарь на основе переданного токена или идентификатора текущего пользователя (выдает ICS)
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="calToken">Токен календаря (optional)</param>
        /// <param name="xImpersonation">Impersonate and do requests on the user&#x27;s behalf without knowing or requiring the user&#x27;s credentials. Only vendors can use this parameter. (optional)</param>
        /// <returns>List&lt;CalendarEvent&gt;</returns>
        public List<CalendarEvent> GetCalendar(string calToken = default(string), string xImpersonation = default(string))
        {
            ApiResponse<List<CalendarEvent>> localVarResponse = GetCalendarWithHttpInfo(calToken, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Выдает календарь на основе переданного токена или идентификатора текущего пользователя (выдает ICS)
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="calToken">Токен календаря (optional)</param>
        /// <param name="xImpersonation">Impersonate and do requests on the user&#x27;s behalf without knowing or requiring the user&#x27;s credentials. Only vendors can use this parameter. (optional)</param>
        /// <returns>ApiResponse of List&lt;CalendarEvent&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<CalendarEvent>> GetCalendarWithHttpInfo(string calToken = default(string), string xImpersonation = default(string))
        {
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // This GET sends no body, so no content types are offered. A Content-Type header is
            // added only if the selection still returns a value.
            string[] _contentTypes = new string[] {
            };
            // These are the response media types requested from the calendar endpoint, in the
            // order given.
            string[] _accepts = new string[] {
                "text/calendar",
                "text/ical"
            };
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // When calToken is null the query key is omitted. What the server returns then depends
            // on the credentials sent.
            if (calToken != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "calToken", calToken));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (JWT) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API_KEY) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<CalendarEvent>>("/api/v1/cals", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetCalendar", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Выдает календарь на основе переданного токена или идентификатора текущего пользователя (выдает ICS)
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="calToken">Токен календаря (optional)</param>
        /// <param name="xImpersonation">Impersonate and do requests on the user&#x27;s behalf without knowing or requiring the user&#x27;s credentials. Only vendors can use this parameter. (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of List&lt;CalendarEvent&gt;</returns>
        public async System.Threading.Tasks.Task<List<CalendarEvent>> GetCalendarAsync(string calToken = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // Only Data is returned, so the status code and headers are dropped.
            ApiResponse<List<CalendarEvent>> localVarResponse = await GetCalendarWithHttpInfoAsync(calToken, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Выдает календарь на основе переданного токена или идентификатора текущего пользователя (выдает ICS)
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="calToken">Токен календаря (optional)</param>
        /// <param name="xImpersonation">Impersonate and do requests on the user&#x27;s behalf without knowing or requiring the user&#x27;s credentials. Only vendors can use this parameter. (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;CalendarEvent&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<CalendarEvent>>> GetCalendarWithHttpInfoAsync(string calToken = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // This mirrors GetCalendarWithHttpInfo line for line. Both must stay in step.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "text/calendar",
                "text/ical"
            };
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (calToken != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "calToken", calToken));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (JWT) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API_KEY) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<CalendarEvent>>("/api/v1/cals", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetCalendar", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }
    }
}
