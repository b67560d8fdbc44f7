/*
 * Wraps the folder-template HTTP endpoints under /api/v1/templates in typed C# calls, each offered
 * in four forms: a synchronous and an asynchronous call that return only the deserialized body,
 * and matching WithHttpInfo variants that return the whole ApiResponse. The plain forms just
 * forward to their WithHttpInfo partner and unwrap Data, so all the real work lives in the
 * WithHttpInfo methods. Each of those checks any required arguments, builds a RequestOptions from
 * the configuration's default headers, picks Content-Type and Accept, adds query keys, an optional
 * X-Impersonation header and whichever credentials the configuration holds, sends through Client
 * or AsynchronousClient, and finally hands the response to ExceptionFactory, which may turn it
 * into a thrown exception. Configuration, both clients and the exception hook are instance state
 * read on every call, so replacing any of them through its setter affects all later requests made
 * by this object.
 */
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
    public class TemplatesApi : ITemplatesApi, ITemplatesApiSync, cyroRel.Core.API.Client.IApiAccessor, ITemplatesApiAsync
    {
        /// <summary>
        /// Hook consulted after every request. The initial lambda returns null for any response, so
        /// on its own it would never cause a throw, but each of the three constructors replaces it
        /// with Configuration.DefaultExceptionFactory. The property setter may later store null,
        /// and in that case every WithHttpInfo method skips the exception step and returns the
        /// response whatever it contains.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatesApi"/> class
        /// using the global configuration.
        /// </summary>
        public TemplatesApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatesApi"/> class
        /// using the given base path merged with the global configuration.
        /// </summary>
        public TemplatesApi(String basePath)
        {
            // Reached directly or through the parameterless constructor, which passes a null base
            // path. That one casts null to string because a bare null would fit both this overload
            // and the Configuration overload, and the call would be ambiguous. Here the
            // process-wide GlobalConfiguration.Instance is merged with a new Configuration
            // carrying only BasePath; how the two are combined, including what a null BasePath
            // does, is decided by MergeConfigurations.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // The synchronous client is built from the merged BasePath rather than the raw
            // argument, so it uses whatever base path the merge produced.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // A second, separate ApiClient serves the async methods; as constructed here, sync and
            // async calls do not share a client object, though both are created from the same base
            // path.
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Installs the shared default hook in place of the field initializer's null-returning
            // lambda, so the default hook decides from the very first call whether a response
            // becomes an exception.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatesApi"/> class
        /// using a Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public TemplatesApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // Rejects a null configuration before anything is assigned or merged, so construction
            // fails with ArgumentNullException naming the parameter.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is layered over GlobalConfiguration.Instance rather than
            // used directly; the merged result, not the argument object, becomes
            // this.Configuration and supplies headers, credentials and BasePath for every call.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            // As in the string constructor, the sync client is created from the merged BasePath,
            // not from the argument's own value.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // A distinct ApiClient for the async methods, built from the same merged base path as
            // the sync one.
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Same default hook as the other constructors; it can be swapped afterwards through
            // the ExceptionFactory property.
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatesApi"/> class
        /// using a client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public TemplatesApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // This constructor takes ready-made client objects of any ISynchronousClient and
            // IAsynchronousClient implementation and checks all three arguments for null before
            // storing any of them, so a failure leaves nothing half-assigned.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The clients are stored as given; no ApiClient is created here, so the address they
            // talk to is whatever they were built with by the caller.
            this.Client = client;
            // The async client is stored independently; passing the same object for both
            // parameters is allowed as long as it implements both interfaces.
            this.AsynchronousClient = asyncClient;
            // Unlike the other two constructors, this configuration is not merged with
            // GlobalConfiguration.Instance; only the values in this object feed default headers,
            // credentials and GetBasePath.
            this.Configuration = configuration;
            // Even with injected clients the default exception hook is installed, so behaviour on
            // error responses matches the other constructors.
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
            // Reads the current Configuration, which the public setter can replace after
            // construction. The clients built by the first two constructors were created from the
            // BasePath held at that time, so after such a replacement this value and the clients'
            // starting base path can differ.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public IReadableConfiguration Configuration {get; set;}

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.Core.API.Client.ExceptionFactory ExceptionFactory
        {
            // The getter guards every read. The delegate type can hold several targets, and
            // invoking a multicast delegate that returns a value yields only the last target's
            // result, so a multicast hook is refused here instead of being invoked.
            get
            {
                // GetInvocationList() has exactly one entry for an ordinary delegate; two or more,
                // for example after combining two hooks with +=, triggers the throw. A null field
                // skips the check and is returned as null.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // Because every WithHttpInfo method reads this property only after its
                    // response has arrived, a multicast hook makes each API call throw this
                    // InvalidOperationException after the request has already been sent to the
                    // server.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // A single-target delegate, or null, is handed back unchanged.
                return _exceptionFactory;
            }
            // The setter accepts anything, including null and multicast delegates; validation
            // happens only when the property is read.
            set { _exceptionFactory = value; }
        }

    /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="folderName"> (optional)</param>
    /// <param name="xImpersonation"> (optional)</param>
    /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
    /// <returns>string</returns>
    public string ApplyFolderTemplate(string itemUri, string templateName, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null)
    {
        // Delegates validation, request building and the exception hook to
        // ApplyFolderTemplateWithHttpInfo, so any ApiException, hook exception or client exception
        // from there propagates unchanged to the caller.
        ApiResponse<string> localVarResponse = ApplyFolderTemplateWithHttpInfo(itemUri, templateName, folderName, xImpersonation, hierarchyElementRecursiveDTO);
        // Only Data, the body typed as string, is returned; the status code and headers carried by
        // the ApiResponse are discarded.
        return localVarResponse.Data;
    }

    /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="folderName"> (optional)</param>
    /// <param name="xImpersonation"> (optional)</param>
    /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
    /// <returns>ApiResponse of string</returns>
    public cyroRel.Core.API.Client.ApiResponse< string > ApplyFolderTemplateWithHttpInfo(string itemUri, string templateName, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->ApplyFolderTemplate");
            // verify the required parameter 'templateName' is set
            if (templateName == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'templateName' when calling TemplatesApi->ApplyFolderTemplate");

            // itemUri and templateName are mandatory here: a null for either throws ApiException
            // with code 400 before any options are built and before anything is sent, while an
            // empty string passes both checks. The options object is then created from
            // Configuration.DefaultHeaders, and the per-call headers below are added to it.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body media types this endpoint accepts, in listed order; SelectHeaderContentType
            // chooses the one actually sent. The same four-entry list is used by every POST and
            // PATCH operation in this class.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Response media types offered in Accept; this endpoint lists text/plain before
            // application/json, and its body is read back as a plain string.
            string[] _accepts = new string[] {
                "text/plain",
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type already present among the default headers wins: the selected type is
            // added only when the selector returned a non-null value and no header of that name
            // exists yet, so this step never adds the key a second time.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Same rule for Accept: an Accept header from the defaults is left alone, and the
            // selected value is added only when none is present.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // templateName goes into the query string, not the path or the body; none of the
            // routes in this class has path parameters, so every identifier travels as a query
            // key.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // folderName is optional; when null, no folderName key appears in the query at all,
            // whereas an empty string is still sent as a key with an empty value.
            if (folderName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "folderName", folderName));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = hierarchyElementRecursiveDTO;
            // POST to /api/v1/templates/folder/apply with the optional
            // HierarchyElementRecursiveDTO as Data, which may be null. By now the options may
            // carry a Bearer Authorization header when AccessToken is non-empty, a query key named
            // key from GetApiKeyWithPrefix, and a Basic Authorization header built from Username +
            // ":" + Password whenever either is non-empty; Username "user" with an empty Password
            // gives "user:" before encoding. Anything Post throws propagates directly, since there
            // is no try block.
            var localVarResponse = this.Client.Post<string>("/api/v1/templates/folder/apply", localVarRequestOptions, this.Configuration);
            // The ExceptionFactory getter runs here and again on the next line, so a multicast
            // hook fails on this check; a null hook means the response is returned whatever its
            // status.
            if (ExceptionFactory != null)
            {
                // The hook receives the operation name ApplyFolderTemplate together with the
                // response object, so one shared hook can produce messages for every operation.
                Exception exception = ExceptionFactory("ApplyFolderTemplate", localVarResponse);
                // A null return means the hook accepts the response; any non-null exception object
                // is thrown from here, after the request has completed on the server.
                if (exception != null) throw exception;
            }
            // The full ApiResponse is returned so callers of this variant can inspect more than
            // the body; ApplyFolderTemplate keeps only Data.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        public async System.Threading.Tasks.Task<string> ApplyFolderTemplateAsync(string itemUri, string templateName, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the WithHttpInfoAsync variant with the same arguments and token.
            // ConfigureAwait(false) lets the continuation resume without returning to the caller's
            // synchronization context, which avoids deadlocks when a caller blocks on the returned
            // task.
            ApiResponse<string> localVarResponse = await ApplyFolderTemplateWithHttpInfoAsync(itemUri, templateName, folderName, xImpersonation, hierarchyElementRecursiveDTO, cancellationToken).ConfigureAwait(false);
            // Only the string body is returned; the ApiResponse wrapper is dropped, as in the
            // synchronous form.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (string)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<string>> ApplyFolderTemplateWithHttpInfoAsync(string itemUri, string templateName, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->ApplyFolderTemplate");
            // verify the required parameter 'templateName' is set
            if (templateName == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'templateName' when calling TemplatesApi->ApplyFolderTemplate");

            // Same null checks as the synchronous ApplyFolderTemplateWithHttpInfo, but because
            // this is an async method, the ApiException is stored in the returned task and
            // surfaces when the task is awaited, not at the call itself.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // This list must stay in step with the synchronous copy; if the endpoint's accepted
            // body types change, both methods need the same edit.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Same Accept candidates as the synchronous form: text/plain first, then
            // application/json.
            string[] _accepts = new string[] {
                "text/plain",
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A default Content-Type header again takes precedence over the selected one, exactly
            // as on the synchronous path.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A default Accept header is likewise kept, and the selected value is added only when
            // none exists.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // With itemUri above, the query keys here are spelled itemUri and templateName;
            // ApplyFolderTemplateNew sends itemURI instead, so the two operations do not accept
            // each other's key names.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // folderName is sent only when non-null; an empty string still produces the key.
            if (folderName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "folderName", folderName));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = hierarchyElementRecursiveDTO;

            // Same POST to /api/v1/templates/folder/apply, sent through AsynchronousClient with
            // the cancellation token passed along; how cancellation is honoured is up to
            // PostAsync.
            var localVarResponse = await this.AsynchronousClient.PostAsync<string>("/api/v1/templates/folder/apply", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The hook check runs after the await, so a multicast hook throws only once the
            // request has finished.
            if (ExceptionFactory != null)
            {
                // Uses the same operation name as the synchronous path, so a hook sees
                // ApplyFolderTemplate for both forms.
                Exception exception = ExceptionFactory("ApplyFolderTemplate", localVarResponse);
                // Thrown inside the async method, the hook's exception reaches the caller through
                // the awaited task.
                if (exception != null) throw exception;
            }

            // Returns the full response to callers that need more than the body.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="folderName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
        /// <returns>string</returns>
        public string ApplyFolderTemplateNew(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null)
        {
            // Forwards all seven arguments positionally to the WithHttpInfo variant; every
            // argument is optional, so even a call with none sends a request.
            ApiResponse<string> localVarResponse = ApplyFolderTemplateNewWithHttpInfo(itemURI, templateName, elementType, ID, folderName, xImpersonation, hierarchyElementRecursiveDTO);
            // Only the string body is returned to the caller.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="folderName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
        /// <returns>ApiResponse of string</returns>
        public cyroRel.Core.API.Client.ApiResponse< string > ApplyFolderTemplateNewWithHttpInfo(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null)
        {
            // Unlike ApplyFolderTemplate there are no required-argument checks: itemURI,
            // templateName, elementType and ID may all be null, and the request is sent with
            // whichever subset is supplied, since no local check rejects an incomplete set.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body media types, the same four-entry list used by every POST and PATCH operation in
            // this class.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Accept candidates text/plain then application/json; the body is deserialized as a
            // string.
            string[] _accepts = new string[] {
                "text/plain",
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type is added only when selected and not already supplied by the default
            // headers.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept follows the same rule, so a default Accept header overrides this list.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemURI != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemURI", itemURI));
            // templateName is one of several optional ways to identify the template here; nothing
            // requires at least one of them to be present.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // elementType is a nullable enum; comparing it with null tests HasValue, and the
            // wrapped value itself is handed to ParameterToMultiMap under the key elementType.
            if (elementType != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "elementType", elementType));
            // ID is a nullable Guid handled the same way, sent under the upper-case key ID only
            // when it has a value.
            if (ID != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "ID", ID));
            // Optional folderName, sent only when non-null, as in ApplyFolderTemplate; the
            // optional X-Impersonation header that follows is added through ParameterToString only
            // when that argument is non-null.
            if (folderName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "folderName", folderName));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = hierarchyElementRecursiveDTO;
            // POSTs to /api/v1/templates/folderTemplate/apply, a different route from
            // ApplyFolderTemplate's /folder/apply; the optional HierarchyElementRecursiveDTO is
            // the body and may be null.
            var localVarResponse = this.Client.Post<string>("/api/v1/templates/folderTemplate/apply", localVarRequestOptions, this.Configuration);
            // Skipped entirely when ExceptionFactory has been set to null.
            if (ExceptionFactory != null)
            {
                // The hook is told ApplyFolderTemplateNew, which keeps its failures distinct from
                // those of ApplyFolderTemplate.
                Exception exception = ExceptionFactory("ApplyFolderTemplateNew", localVarResponse);
                // Any exception the hook builds is thrown after the POST has completed.
                if (exception != null) throw exception;
            }
            // The full response goes back to the caller.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="folderName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        public async System.Threading.Tasks.Task<string> ApplyFolderTemplateNewAsync(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async WithHttpInfo form with ConfigureAwait(false), passing every
            // optional selector and the token through unchanged.
            ApiResponse<string> localVarResponse = await ApplyFolderTemplateNewWithHttpInfoAsync(itemURI, templateName, elementType, ID, folderName, xImpersonation, hierarchyElementRecursiveDTO, cancellationToken).ConfigureAwait(false);
            // Returns only the string body.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="folderName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (string)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<string>> ApplyFolderTemplateNewWithHttpInfoAsync(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async twin of ApplyFolderTemplateNewWithHttpInfo: no argument is checked, so nothing
            // in this method throws before the options are built.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body types identical to the synchronous copy; edit both together.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // text/plain is preferred over application/json in the Accept candidates, matching the
            // synchronous form.
            string[] _accepts = new string[] {
                "text/plain",
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A default Content-Type takes precedence over the selected one.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A default Accept takes precedence over the selected one.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemURI != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemURI", itemURI));
            // Optional templateName, added only when non-null.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // Nullable enum elementType is sent only when it has a value.
            if (elementType != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "elementType", elementType));
            // Nullable Guid ID is sent only when it has a value, under the key ID.
            if (ID != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "ID", ID));
            // folderName is the last query key this operation can add before the header and
            // credentials.
            if (folderName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "folderName", folderName));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = hierarchyElementRecursiveDTO;

            // POST through AsynchronousClient to the same folderTemplate/apply route, with the
            // cancellation token passed along.
            var localVarResponse = await this.AsynchronousClient.PostAsync<string>("/api/v1/templates/folderTemplate/apply", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked only after the awaited POST returns.
            if (ExceptionFactory != null)
            {
                // Same operation name, ApplyFolderTemplateNew, as the synchronous path.
                Exception exception = ExceptionFactory("ApplyFolderTemplateNew", localVarResponse);
                // The hook's exception faults the returned task.
                if (exception != null) throw exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderTemplateDTO"> (optional)</param>
        /// <returns>FolderTemplateDTO</returns>
        public FolderTemplateDTO CreateFolderTemplate(string itemUri, string xImpersonation = null, FolderTemplateDTO folderTemplateDTO = null)
        {
            // Synchronous convenience form; returns the FolderTemplateDTO deserialized from the
            // response body.
            ApiResponse<FolderTemplateDTO> localVarResponse = CreateFolderTemplateWithHttpInfo(itemUri, xImpersonation, folderTemplateDTO);
            // Status code and headers are discarded here; use CreateFolderTemplateWithHttpInfo to
            // see them.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderTemplateDTO"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTO</returns>
        public cyroRel.Core.API.Client.ApiResponse< FolderTemplateDTO > CreateFolderTemplateWithHttpInfo(string itemUri, string xImpersonation = null, FolderTemplateDTO folderTemplateDTO = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->CreateFolderTemplate");

            // Only itemUri is required, and a null throws ApiException 400 before any work. The
            // template itself travels as the optional body, so a call without folderTemplateDTO
            // still POSTs, with Data left null.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Same four body media types as the other POST and PATCH operations.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Accept candidates are application/json and application/json+hateoas; text/plain is
            // not offered for this operation.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers win over the selected Content-Type.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers win over the selected Accept value.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = folderTemplateDTO;
            // POST to /api/v1/templates/folder. The same route is used with DELETE, GET and PATCH
            // by DeleteFolderTemplate, ListFolderTemplates and UpdateFolderTemplate, so the HTTP
            // verb alone decides which of these operations the server performs.
            var localVarResponse = this.Client.Post<FolderTemplateDTO>("/api/v1/templates/folder", localVarRequestOptions, this.Configuration);
            // A null hook skips error translation for this call.
            if (ExceptionFactory != null)
            {
                // The hook sees the operation name CreateFolderTemplate and the response typed as
                // FolderTemplateDTO.
                Exception exception = ExceptionFactory("CreateFolderTemplate", localVarResponse);
                // A non-null hook result is thrown after the POST has completed.
                if (exception != null) throw exception;
            }
            // Returns the full ApiResponse of FolderTemplateDTO.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderTemplateDTO"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of FolderTemplateDTO</returns>
        public async System.Threading.Tasks.Task<FolderTemplateDTO> CreateFolderTemplateAsync(string itemUri, string xImpersonation = null, FolderTemplateDTO folderTemplateDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async WithHttpInfo form without capturing the synchronization context.
            ApiResponse<FolderTemplateDTO> localVarResponse = await CreateFolderTemplateWithHttpInfoAsync(itemUri, xImpersonation, folderTemplateDTO, cancellationToken).ConfigureAwait(false);
            // Only the FolderTemplateDTO body is returned.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="folderTemplateDTO"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<FolderTemplateDTO>> CreateFolderTemplateWithHttpInfoAsync(string itemUri, string xImpersonation = null, FolderTemplateDTO folderTemplateDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->CreateFolderTemplate");

            // itemUri is again the only required argument; its null check throws inside the async
            // method, so the ApiException arrives through the returned task.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body media types kept identical to the synchronous copy.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Same two Accept candidates as the synchronous form, json and json+hateoas.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers win over the selected Content-Type.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers win over the selected Accept value.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = folderTemplateDTO;

            // Async POST to /api/v1/templates/folder, deserializing the response as
            // FolderTemplateDTO and passing the cancellation token through.
            var localVarResponse = await this.AsynchronousClient.PostAsync<FolderTemplateDTO>("/api/v1/templates/folder", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after the awaited POST completes.
            if (ExceptionFactory != null)
            {
                // Same operation name as the synchronous path.
                Exception exception = ExceptionFactory("CreateFolderTemplate", localVarResponse);
                // Thrown from the async method, so it faults the task.
                if (exception != null) throw exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>FolderTemplateDTOWithSummary</returns>
        public FolderTemplateDTOWithSummary DeleteFolderTemplate(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null)
        {
            // Returns a FolderTemplateDTOWithSummary from a DELETE call; all selectors are
            // optional, so with no arguments the DELETE is sent without any template-selecting
            // query keys.
            ApiResponse<FolderTemplateDTOWithSummary> localVarResponse = DeleteFolderTemplateWithHttpInfo(itemURI, templateName, elementType, ID, xImpersonation);
            // Only the summary body is returned.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTOWithSummary</returns>
        public cyroRel.Core.API.Client.ApiResponse< FolderTemplateDTOWithSummary > DeleteFolderTemplateWithHttpInfo(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null)
        {
            // No argument is checked: the template to delete is chosen only by whichever query
            // values happen to be non-null. Making any selector required would mean adding the
            // check here and in the async twin alike.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty Content-Type candidates, since this request carries no body. Whatever
            // SelectHeaderContentType returns for an empty list, the null test below decides
            // whether a Content-Type header is added.
            string[] _contentTypes = new string[] {
            };
            // Only application/json is offered for the summary response.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // With an empty candidate list, a Content-Type appears only if the selector still
            // returns a value or the defaults supply one.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is set to the single candidate unless a default already exists.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemURI != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemURI", itemURI));
            // templateName selects the template when given; it is not required here, unlike in
            // UpdateFolderTemplate.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // elementType is sent only when the nullable enum has a value.
            if (elementType != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "elementType", elementType));
            // ID is sent only when the nullable Guid has a value; the same credentials block as in
            // every other operation follows.
            if (ID != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "ID", ID));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Delete<FolderTemplateDTOWithSummary>("/api/v1/templates/folder", localVarRequestOptions, this.Configuration);
            // Client.Delete just above sent the DELETE to /api/v1/templates/folder with no Data
            // set; its FolderTemplateDTOWithSummary response is what the hook inspects now.
            if (ExceptionFactory != null)
            {
                // The hook is told DeleteFolderTemplate.
                Exception exception = ExceptionFactory("DeleteFolderTemplate", localVarResponse);
                // A non-null hook result is thrown after the DELETE has already run on the server.
                if (exception != null) throw exception;
            }
            // Returns the full response, including the summary body.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of FolderTemplateDTOWithSummary</returns>
        public async System.Threading.Tasks.Task<FolderTemplateDTOWithSummary> DeleteFolderTemplateAsync(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async form, forwarding every optional selector and the token.
            ApiResponse<FolderTemplateDTOWithSummary> localVarResponse = await DeleteFolderTemplateWithHttpInfoAsync(itemURI, templateName, elementType, ID, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Returns only the summary body.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTOWithSummary)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<FolderTemplateDTOWithSummary>> DeleteFolderTemplateWithHttpInfoAsync(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async twin with no argument checks; the request is built exactly as in
            // DeleteFolderTemplateWithHttpInfo.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty candidates again: a DELETE with no body.
            string[] _contentTypes = new string[] {
            };
            // Single Accept candidate, application/json.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type is added only if the selector returns one for the empty list.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A default Accept header is kept if present.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemURI != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemURI", itemURI));
            // Optional templateName query key.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // Optional elementType query key, sent only when it has a value.
            if (elementType != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "elementType", elementType));
            // Optional ID query key, sent only when it has a value.
            if (ID != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "ID", ID));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.DeleteAsync<FolderTemplateDTOWithSummary>("/api/v1/templates/folder", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // DeleteAsync to the same /api/v1/templates/folder route has completed by the time
            // this check runs.
            if (ExceptionFactory != null)
            {
                // Same operation name as the synchronous path, DeleteFolderTemplate.
                Exception exception = ExceptionFactory("DeleteFolderTemplate", localVarResponse);
                // The hook's exception faults the returned task.
                if (exception != null) throw exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
        /// <returns>string</returns>
        public string FoldersCreateFromTemplate(string itemUri, string templateName, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null)
        {
            // Synchronous form; apart from route and operation name it builds exactly the same
            // request as ApplyFolderTemplate, with the same required arguments, body and string
            // result.
            ApiResponse<string> localVarResponse = FoldersCreateFromTemplateWithHttpInfo(itemUri, templateName, folderName, xImpersonation, hierarchyElementRecursiveDTO);
            // Only the string body is returned.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
        /// <returns>ApiResponse of string</returns>
        public cyroRel.Core.API.Client.ApiResponse< string > FoldersCreateFromTemplateWithHttpInfo(string itemUri, string templateName, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->FoldersCreateFromTemplate");
            // verify the required parameter 'templateName' is set
            if (templateName == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'templateName' when calling TemplatesApi->FoldersCreateFromTemplate");

            // itemUri and templateName must be non-null, or ApiException 400 is thrown before any
            // options exist; each message names FoldersCreateFromTemplate.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Same four body media types as ApplyFolderTemplate.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // text/plain is offered before application/json, as for the other string-returning
            // operations.
            string[] _accepts = new string[] {
                "text/plain",
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers win over the selected Content-Type.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers win over the selected Accept value.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // templateName is always added at this point, because the null check above has already
            // thrown for a null value.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // folderName is optional; absent when null.
            if (folderName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "folderName", folderName));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = hierarchyElementRecursiveDTO;
            // POST to /api/v1/templates/folders, the plural route, unlike ApplyFolderTemplate's
            // /folder/apply; the HierarchyElementRecursiveDTO body, which may be null, and the
            // string result are the same.
            var localVarResponse = this.Client.Post<string>("/api/v1/templates/folders", localVarRequestOptions, this.Configuration);
            // A null hook skips the check.
            if (ExceptionFactory != null)
            {
                // The hook is told FoldersCreateFromTemplate.
                Exception exception = ExceptionFactory("FoldersCreateFromTemplate", localVarResponse);
                // Thrown after the POST has completed.
                if (exception != null) throw exception;
            }
            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        public async System.Threading.Tasks.Task<string> FoldersCreateFromTemplateAsync(string itemUri, string templateName, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async form with ConfigureAwait(false).
            ApiResponse<string> localVarResponse = await FoldersCreateFromTemplateWithHttpInfoAsync(itemUri, templateName, folderName, xImpersonation, hierarchyElementRecursiveDTO, cancellationToken).ConfigureAwait(false);
            // Returns the string body only.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="folderName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="hierarchyElementRecursiveDTO"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (string)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<string>> FoldersCreateFromTemplateWithHttpInfoAsync(string itemUri, string templateName, string folderName = null, string xImpersonation = null, HierarchyElementRecursiveDTO hierarchyElementRecursiveDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->FoldersCreateFromTemplate");
            // verify the required parameter 'templateName' is set
            if (templateName == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'templateName' when calling TemplatesApi->FoldersCreateFromTemplate");

            // Same two null checks as the synchronous form, surfaced through the returned task.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body types identical to the synchronous copy.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Accept candidates identical to the synchronous copy.
            string[] _accepts = new string[] {
                "text/plain",
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // templateName is known to be non-null here after the check above.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // folderName is added only when given.
            if (folderName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "folderName", folderName));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = hierarchyElementRecursiveDTO;

            // Async POST to /api/v1/templates/folders with the cancellation token.
            var localVarResponse = await this.AsynchronousClient.PostAsync<string>("/api/v1/templates/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the await returns.
            if (ExceptionFactory != null)
            {
                // Same operation name as the synchronous path.
                Exception exception = ExceptionFactory("FoldersCreateFromTemplate", localVarResponse);
                // Faults the returned task.
                if (exception != null) throw exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>FolderTemplateDTOWithSummary</returns>
        public FolderTemplateDTOWithSummary FoldersGetSummary(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null)
        {
            // Same parameters and result type as ReadFolderTemplate and DeleteFolderTemplate; only
            // the route and HTTP verb differ.
            ApiResponse<FolderTemplateDTOWithSummary> localVarResponse = FoldersGetSummaryWithHttpInfo(itemURI, templateName, elementType, ID, xImpersonation);
            // Returns only the summary body.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTOWithSummary</returns>
        public cyroRel.Core.API.Client.ApiResponse< FolderTemplateDTOWithSummary > FoldersGetSummaryWithHttpInfo(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null)
        {
            // No argument is checked; a GET with no selectors is sent as is.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty candidates: a GET without a body.
            string[] _contentTypes = new string[] {
            };
            // Single Accept candidate, application/json.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type is added only if the selector yields one for the empty list or none
            // comes from the defaults.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default Accept is kept when present.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemURI != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemURI", itemURI));
            // Optional templateName.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // Optional elementType, sent only when it has a value.
            if (elementType != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "elementType", elementType));
            // Optional ID, sent only when it has a value.
            if (ID != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "ID", ID));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Get<FolderTemplateDTOWithSummary>("/api/v1/templates/folders/summary", localVarRequestOptions, this.Configuration);
            // Client.Get just above targets /api/v1/templates/folders/summary; ReadFolderTemplate
            // uses the singular /folder/summary, so keep the two routes distinct when editing
            // either method.
            if (ExceptionFactory != null)
            {
                // The hook is told FoldersGetSummary.
                Exception exception = ExceptionFactory("FoldersGetSummary", localVarResponse);
                // Thrown after the GET has completed.
                if (exception != null) throw exception;
            }
            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of FolderTemplateDTOWithSummary</returns>
        public async System.Threading.Tasks.Task<FolderTemplateDTOWithSummary> FoldersGetSummaryAsync(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async form, forwarding selectors and token.
            ApiResponse<FolderTemplateDTOWithSummary> localVarResponse = await FoldersGetSummaryWithHttpInfoAsync(itemURI, templateName, elementType, ID, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Returns only the summary body.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTOWithSummary)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<FolderTemplateDTOWithSummary>> FoldersGetSummaryWithHttpInfoAsync(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async twin with no argument checks.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty candidates: no request body.
            string[] _contentTypes = new string[] {
            };
            // Single Accept candidate.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type handling as in the synchronous form.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept handling as in the synchronous form.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemURI != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemURI", itemURI));
            // Optional templateName.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // Optional elementType.
            if (elementType != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "elementType", elementType));
            // Optional ID.
            if (ID != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "ID", ID));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<FolderTemplateDTOWithSummary>("/api/v1/templates/folders/summary", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after GetAsync to /api/v1/templates/folders/summary has completed.
            if (ExceptionFactory != null)
            {
                // Same operation name as the synchronous path.
                Exception exception = ExceptionFactory("FoldersGetSummary", localVarResponse);
                // Faults the returned task.
                if (exception != null) throw exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;FolderTemplateDTO&gt;</returns>
        public List<FolderTemplateDTO> FoldersGetTemplates(string itemUri, string xImpersonation = null)
        {
            // Returns only the deserialized List<FolderTemplateDTO>, without status or headers.
            ApiResponse<List<FolderTemplateDTO>> localVarResponse = FoldersGetTemplatesWithHttpInfo(itemUri, xImpersonation);
            // The list comes straight from Data.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;FolderTemplateDTO&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse< List<FolderTemplateDTO> > FoldersGetTemplatesWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->FoldersGetTemplates");

            // itemUri is required; a null throws ApiException 400 naming FoldersGetTemplates, and
            // nothing is sent.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty candidates: a GET without a body.
            string[] _contentTypes = new string[] {
            };
            // Accept candidates json and json+hateoas, the same pair used by ListFolderTemplates.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence over any selected Content-Type.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence over the selected Accept value.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<FolderTemplateDTO>>("/api/v1/templates/folders", localVarRequestOptions, this.Configuration);
            // Client.Get above targets /api/v1/templates/folders, the plural route, while
            // ListFolderTemplates GETs the singular /folder with identical arguments, media types
            // and result type; the route is the only difference between the two request builders.
            if (ExceptionFactory != null)
            {
                // The hook is told FoldersGetTemplates.
                Exception exception = ExceptionFactory("FoldersGetTemplates", localVarResponse);
                // Thrown after the GET has completed.
                if (exception != null) throw exception;
            }
            // Returns the full response with the list as Data.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;FolderTemplateDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<FolderTemplateDTO>> FoldersGetTemplatesAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async form with ConfigureAwait(false).
            ApiResponse<List<FolderTemplateDTO>> localVarResponse = await FoldersGetTemplatesWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Returns only the list.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;FolderTemplateDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<FolderTemplateDTO>>> FoldersGetTemplatesWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->FoldersGetTemplates");

            // Same itemUri check as the synchronous form, surfaced through the task.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty candidates: no body.
            string[] _contentTypes = new string[] {
            };
            // Same Accept pair as the synchronous form.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<List<FolderTemplateDTO>>("/api/v1/templates/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after GetAsync to /api/v1/templates/folders has completed.
            if (ExceptionFactory != null)
            {
                // Same operation name as the synchronous path.
                Exception exception = ExceptionFactory("FoldersGetTemplates", localVarResponse);
                // Faults the returned task.
                if (exception != null) throw exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;FolderTemplateDTO&gt;</returns>
        public List<FolderTemplateDTO> ListFolderTemplates(string itemUri, string xImpersonation = null)
        {
            // Returns only the deserialized List<FolderTemplateDTO>.
            ApiResponse<List<FolderTemplateDTO>> localVarResponse = ListFolderTemplatesWithHttpInfo(itemUri, xImpersonation);
            // The list comes straight from Data.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;FolderTemplateDTO&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse< List<FolderTemplateDTO> > ListFolderTemplatesWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->ListFolderTemplates");

            // itemUri is required; a null throws ApiException 400 naming ListFolderTemplates
            // before any options exist.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty candidates: a GET without a body.
            string[] _contentTypes = new string[] {
            };
            // Accept candidates json and json+hateoas.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<FolderTemplateDTO>>("/api/v1/templates/folder", localVarRequestOptions, this.Configuration);
            // Client.Get above targets the singular /api/v1/templates/folder, the same route that
            // CreateFolderTemplate POSTs to and DeleteFolderTemplate deletes on; here the GET verb
            // selects listing.
            if (ExceptionFactory != null)
            {
                // The hook is told ListFolderTemplates.
                Exception exception = ExceptionFactory("ListFolderTemplates", localVarResponse);
                // Thrown after the GET has completed.
                if (exception != null) throw exception;
            }
            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;FolderTemplateDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<FolderTemplateDTO>> ListFolderTemplatesAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async form with ConfigureAwait(false).
            ApiResponse<List<FolderTemplateDTO>> localVarResponse = await ListFolderTemplatesWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Returns only the list.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;FolderTemplateDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<FolderTemplateDTO>>> ListFolderTemplatesWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->ListFolderTemplates");

            // Same itemUri check as the synchronous form, surfaced through the task.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty candidates: no body.
            string[] _contentTypes = new string[] {
            };
            // Same Accept pair as the synchronous form.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<List<FolderTemplateDTO>>("/api/v1/templates/folder", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after GetAsync to /api/v1/templates/folder has completed.
            if (ExceptionFactory != null)
            {
                // Same operation name as the synchronous path.
                Exception exception = ExceptionFactory("ListFolderTemplates", localVarResponse);
                // Faults the returned task.
                if (exception != null) throw exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>FolderTemplateDTOWithSummary</returns>
        public FolderTemplateDTOWithSummary ReadFolderTemplate(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null)
        {
            // Forwards the optional selectors to ReadFolderTemplateWithHttpInfo; with none, the
            // GET is still sent.
            ApiResponse<FolderTemplateDTOWithSummary> localVarResponse = ReadFolderTemplateWithHttpInfo(itemURI, templateName, elementType, ID, xImpersonation);
            // Returns only the summary body.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTOWithSummary</returns>
        public cyroRel.Core.API.Client.ApiResponse< FolderTemplateDTOWithSummary > ReadFolderTemplateWithHttpInfo(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null)
        {
            // No argument is checked; which template is read depends on the non-null query values
            // only.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty candidates: a GET without a body.
            string[] _contentTypes = new string[] {
            };
            // Single Accept candidate, application/json.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemURI != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemURI", itemURI));
            // Optional templateName.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // Optional elementType, sent only when it has a value.
            if (elementType != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "elementType", elementType));
            // Optional ID, sent only when it has a value.
            if (ID != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "ID", ID));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Get<FolderTemplateDTOWithSummary>("/api/v1/templates/folder/summary", localVarRequestOptions, this.Configuration);
            // Client.Get above targets /api/v1/templates/folder/summary, the singular counterpart
            // of FoldersGetSummary's route.
            if (ExceptionFactory != null)
            {
                // The hook is told ReadFolderTemplate.
                Exception exception = ExceptionFactory("ReadFolderTemplate", localVarResponse);
                // Thrown after the GET has completed.
                if (exception != null) throw exception;
            }
            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of FolderTemplateDTOWithSummary</returns>
        public async System.Threading.Tasks.Task<FolderTemplateDTOWithSummary> ReadFolderTemplateAsync(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async form, forwarding selectors and token.
            ApiResponse<FolderTemplateDTOWithSummary> localVarResponse = await ReadFolderTemplateWithHttpInfoAsync(itemURI, templateName, elementType, ID, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Returns only the summary body.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTOWithSummary)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<FolderTemplateDTOWithSummary>> ReadFolderTemplateWithHttpInfoAsync(string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async twin with no argument checks.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty candidates: no body.
            string[] _contentTypes = new string[] {
            };
            // Single Accept candidate.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemURI != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemURI", itemURI));
            // Optional templateName.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // Optional elementType.
            if (elementType != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "elementType", elementType));
            // Optional ID.
            if (ID != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "ID", ID));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<FolderTemplateDTOWithSummary>("/api/v1/templates/folder/summary", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after GetAsync to /api/v1/templates/folder/summary has completed.
            if (ExceptionFactory != null)
            {
                // Same operation name as the synchronous path.
                Exception exception = ExceptionFactory("ReadFolderTemplate", localVarResponse);
                // Faults the returned task.
                if (exception != null) throw exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>FolderTemplateDTOWithSummary</returns>
        public FolderTemplateDTOWithSummary UpdateFolderTemplate(string itemUri, string templateName, List<Operation> operation, string xImpersonation = null)
        {
            // itemUri, templateName and operation are all required; the operation list becomes the
            // PATCH body, and the result is the summary body only.
            ApiResponse<FolderTemplateDTOWithSummary> localVarResponse = UpdateFolderTemplateWithHttpInfo(itemUri, templateName, operation, xImpersonation);
            // Status and headers are dropped.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTOWithSummary</returns>
        public cyroRel.Core.API.Client.ApiResponse< FolderTemplateDTOWithSummary > UpdateFolderTemplateWithHttpInfo(string itemUri, string templateName, List<Operation> operation, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->UpdateFolderTemplate");
            // verify the required parameter 'templateName' is set
            if (templateName == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'templateName' when calling TemplatesApi->UpdateFolderTemplate");
            // verify the required parameter 'operation' is set
            if (operation == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'operation' when calling TemplatesApi->UpdateFolderTemplate");

            // Three null checks precede this, for itemUri, templateName and the operation list,
            // each throwing ApiException 400 with its own parameter name. An empty list is not
            // null, so it passes and is sent as an empty body list.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // application/json-patch+json heads the body media types; the body here is the
            // operation list.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Accept candidates json and json+hateoas.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence over the selected Content-Type.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence over the selected Accept value.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // templateName joins itemUri in the query; the operations themselves go only in the
            // body, never in the query.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = operation;
            // PATCH to /api/v1/templates/folder with the operation list as Data; the response is
            // deserialized as FolderTemplateDTOWithSummary.
            var localVarResponse = this.Client.Patch<FolderTemplateDTOWithSummary>("/api/v1/templates/folder", localVarRequestOptions, this.Configuration);
            // A null hook skips the check.
            if (ExceptionFactory != null)
            {
                // The hook is told UpdateFolderTemplate.
                Exception exception = ExceptionFactory("UpdateFolderTemplate", localVarResponse);
                // Thrown after the PATCH has been applied on the server side of the call.
                if (exception != null) throw exception;
            }
            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of FolderTemplateDTOWithSummary</returns>
        public async System.Threading.Tasks.Task<FolderTemplateDTOWithSummary> UpdateFolderTemplateAsync(string itemUri, string templateName, List<Operation> operation, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async form with ConfigureAwait(false).
            ApiResponse<FolderTemplateDTOWithSummary> localVarResponse = await UpdateFolderTemplateWithHttpInfoAsync(itemUri, templateName, operation, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Returns only the summary body.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTOWithSummary)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<FolderTemplateDTOWithSummary>> UpdateFolderTemplateWithHttpInfoAsync(string itemUri, string templateName, List<Operation> operation, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling TemplatesApi->UpdateFolderTemplate");
            // verify the required parameter 'templateName' is set
            if (templateName == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'templateName' when calling TemplatesApi->UpdateFolderTemplate");
            // verify the required parameter 'operation' is set
            if (operation == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'operation' when calling TemplatesApi->UpdateFolderTemplate");

            // Same three null checks as the synchronous form, surfaced through the returned task.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body types identical to the synchronous copy.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Accept candidates identical to the synchronous copy.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemUri != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // templateName is always present here after the check above.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = operation;

            // Async PATCH to /api/v1/templates/folder with the operation list and cancellation
            // token.
            var localVarResponse = await this.AsynchronousClient.PatchAsync<FolderTemplateDTOWithSummary>("/api/v1/templates/folder", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after the awaited PATCH returns.
            if (ExceptionFactory != null)
            {
                // Same operation name as the synchronous path.
                Exception exception = ExceptionFactory("UpdateFolderTemplate", localVarResponse);
                // Faults the returned task.
                if (exception != null) throw exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>FolderTemplateDTOWithSummary</returns>
        public FolderTemplateDTOWithSummary UpdateFolderTemplateNew(List<Operation> operation, string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null)
        {
            // The operation list comes first in the parameter list and is the only required
            // argument; the optional selectors after it are passed positionally to the
            // WithHttpInfo form.
            ApiResponse<FolderTemplateDTOWithSummary> localVarResponse = UpdateFolderTemplateNewWithHttpInfo(operation, itemURI, templateName, elementType, ID, xImpersonation);
            // Returns only the summary body.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of FolderTemplateDTOWithSummary</returns>
        public cyroRel.Core.API.Client.ApiResponse< FolderTemplateDTOWithSummary > UpdateFolderTemplateNewWithHttpInfo(List<Operation> operation, string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null)
        {
            // verify the required parameter 'operation' is set
            if (operation == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'operation' when calling TemplatesApi->UpdateFolderTemplateNew");

            // Only the operation list is checked; the template may be identified by any mix of
            // itemURI, templateName, elementType and ID, and none of them is enforced locally.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Same body media types as UpdateFolderTemplate, with json-patch+json first.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Accept candidates json and json+hateoas.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemURI != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemURI", itemURI));
            // Optional templateName, added only when non-null.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // Optional elementType, sent only when it has a value.
            if (elementType != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "elementType", elementType));
            // Optional ID, sent only when it has a value, under the key ID.
            if (ID != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "ID", ID));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = operation;
            // PATCH to /api/v1/templates/folderTemplate rather than UpdateFolderTemplate's
            // /folder, with the operation list as body.
            var localVarResponse = this.Client.Patch<FolderTemplateDTOWithSummary>("/api/v1/templates/folderTemplate", localVarRequestOptions, this.Configuration);
            // A null hook skips the check.
            if (ExceptionFactory != null)
            {
                // The hook is told UpdateFolderTemplateNew.
                Exception exception = ExceptionFactory("UpdateFolderTemplateNew", localVarResponse);
                // Thrown after the PATCH has completed.
                if (exception != null) throw exception;
            }
            // Returns the full response.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of FolderTemplateDTOWithSummary</returns>
        public async System.Threading.Tasks.Task<FolderTemplateDTOWithSummary> UpdateFolderTemplateNewAsync(List<Operation> operation, string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async form, forwarding the operation list, selectors and token.
            ApiResponse<FolderTemplateDTOWithSummary> localVarResponse = await UpdateFolderTemplateNewWithHttpInfoAsync(operation, itemURI, templateName, elementType, ID, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Returns only the summary body.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemURI"> (optional)</param>
        /// <param name="templateName"> (optional)</param>
        /// <param name="elementType"> (optional)</param>
        /// <param name="ID"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (FolderTemplateDTOWithSummary)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<FolderTemplateDTOWithSummary>> UpdateFolderTemplateNewWithHttpInfoAsync(List<Operation> operation, string itemURI = null, string templateName = null, ElementType? elementType = null, Guid? ID = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'operation' is set
            if (operation == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'operation' when calling TemplatesApi->UpdateFolderTemplateNew");

            // Same single null check on the operation list, surfaced through the returned task.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body types identical to the synchronous copy.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Accept candidates identical to the synchronous copy.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Default headers take precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Default headers take precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any
            // add query parameter, if any
            if (itemURI != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemURI", itemURI));
            // Optional templateName.
            if (templateName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "templateName", templateName));
            // Optional elementType.
            if (elementType != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "elementType", elementType));
            // Optional ID.
            if (ID != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "ID", ID));
            // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (appid) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            localVarRequestOptions.Data = operation;

            // Async PATCH to /api/v1/templates/folderTemplate with the operation list and
            // cancellation token.
            var localVarResponse = await this.AsynchronousClient.PatchAsync<FolderTemplateDTOWithSummary>("/api/v1/templates/folderTemplate", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after the awaited PATCH returns.
            if (ExceptionFactory != null)
            {
                // Same operation name as the synchronous path.
                Exception exception = ExceptionFactory("UpdateFolderTemplateNew", localVarResponse);
                // Faults the returned task.
                if (exception != null) throw exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

    }
}
