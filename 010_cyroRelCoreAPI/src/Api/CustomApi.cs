/*
 * Lists plugins and runs one by name over HTTP, with a GET and a POST form of the run call, and
 * each operation comes in a blocking and a task-based version. Each plain method forwards to its
 * WithHttpInfo partner and returns only the response's Data. The WithHttpInfo methods do the work:
 * they build a RequestOptions per call, add Content-Type and Accept, path, query and header
 * values, and whatever credentials Configuration holds. They then send the request through Client
 * or AsynchronousClient and pass the response to ExceptionFactory. Configuration, the two clients
 * and the exception hook are instance state shared by every call and set up by whichever
 * constructor runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class CustomApi : ICustomApi
    {
        /// <summary>
        /// Backing field for ExceptionFactory. The initial lambda returns null for any response,
        /// which raises nothing. Every constructor overwrites it with
        /// Configuration.DefaultExceptionFactory, so this lambda only holds until the constructor
        /// body assigns the property.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomApi"/> class.
        /// </summary>
        public CustomApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomApi"/> class
        /// using a base path, merged over the global configuration.
        /// </summary>
        public CustomApi(String basePath)
        {
            // The parameterless constructor arrives here with a null basePath; its (string)null
            // cast is what picks this overload over the Configuration one, since a bare null would
            // fit both. The new Configuration carries only BasePath, and every other setting this
            // instance later reads comes from whatever MergeConfigurations produces.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // The base path is read back from the merged result rather than from the argument, so
            // a null basePath still yields whatever base path the merge settled on.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // A second, separate ApiClient instance serves the async methods; both are built from
            // the same base path.
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Replaces the field's null-returning lambda, so every response from the calls below
            // is run through the library's default factory.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomApi"/> class
        /// using Configuration object, merged over the global configuration.
        /// </summary>
        public CustomApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // Rejects null before merging. The parameterless constructor goes through the string
            // overload instead and never reaches this check.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Same merge as the base-path constructor, except that the caller's whole
            // Configuration is merged rather than one holding only a base path.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            // As in the base-path constructor, two distinct ApiClient instances are built, one per
            // transport style, from the merged base path.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        public CustomApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required and checked in this order, so when several are null
            // the exception names client first.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The supplied objects are used as given. Unlike the other constructors, this one does
            // no merge with GlobalConfiguration.Instance and creates no ApiClient, so any
            // ISynchronousClient and IAsynchronousClient implementation can carry the requests.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // The exception hook is still reset to the default here; assign ExceptionFactory after
            // construction to use a different one.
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
        public String GetBasePath()
        {
            // Reads the current Configuration, so it follows any later reassignment of that
            // property. Client and AsynchronousClient keep the instances the constructor made and
            // are not rebuilt when Configuration changes.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        public cyroRel.Core.API.Client.IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.Core.API.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A delegate built with += or Delegate.Combine has more than one entry in its
                // invocation list. Invoking such a delegate returns only the last target's result,
                // while the request methods act on a single returned Exception. A multicast value
                // is therefore refused here, on every read, instead of having the other results
                // silently dropped.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // Null is allowed and returned as is; the request methods test for null and then
                // skip the exception check entirely.
                return _exceptionFactory;
            }
            // The setter does no validation. A multicast delegate is accepted here and only
            // rejected when read, which happens during each request.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// GET /api/v1/custom/{pluginName}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public Object ExecutePlugin(string pluginName, string swaggerQueryParam = null, string xImpersonation = null)
        {
            // Blocking GET wrapper. It drops the status and headers carried by the ApiResponse and
            // returns only the deserialized body. Anything thrown by the WithHttpInfo call,
            // including an exception produced by ExceptionFactory, propagates unchanged.
            cyroRel.Core.API.Client.ApiResponse<Object> localVarResponse = ExecutePluginWithHttpInfo(pluginName, swaggerQueryParam, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/custom/{pluginName}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<Object> ExecutePluginWithHttpInfo(string pluginName, string swaggerQueryParam = null, string xImpersonation = null)
        {
            // Each call builds its own RequestOptions from Configuration.DefaultHeaders before
            // anything specific to this request is added.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty because this GET sends no body. Whatever SelectHeaderContentType returns for
            // an empty list decides, through the null test below, whether any Content-Type is
            // added.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Fills Content-Type only when a value was selected and HeaderParameters does not
            // already hold one. An existing entry is kept, and a second Add with the same key is
            // avoided.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Same rule for Accept, driven by the single JSON entry in _accepts; an Accept already
            // present in HeaderParameters wins.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The key matches the {pluginName} placeholder in the path template passed to
            // Client.Get below, so keep the two in step if either is renamed. The argument is not
            // null-checked here.
            localVarRequestOptions.PathParameters.Add("pluginName", cyroRel.Core.API.Client.ClientUtils.ParameterToString(pluginName)); // path parameter
            // Optional arguments are only added when non-null, so an omitted swaggerQueryParam
            // produces no query entry at all rather than an empty one.
            if (swaggerQueryParam != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "swaggerQueryParam", swaggerQueryParam)); // query parameter
            // Impersonation travels as an X-Impersonation header, converted with ParameterToString
            // like the path value, and is skipped when null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The token follows the literal scheme word and a single space. For example,
                // AccessToken abc gives the header value Bearer abc. A null or empty token skips
                // this step.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key, with any prefix GetApiKeyWithPrefix applies, is sent as a query
                // parameter named key rather than as a header. The lookup runs twice, once for the
                // test and once for the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either field alone is enough to send Basic credentials. A null field
                // concatenates as an empty string in C#, so Username u with Password p encodes
                // u:p, and a null Username with Password p encodes :p.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Object>("/api/v1/custom/{pluginName}", localVarRequestOptions, this.Configuration);

            // Reading ExceptionFactory can itself throw InvalidOperationException if a multicast
            // delegate was assigned. The property is read twice here, once for the null test and
            // once for the call.
            if (this.ExceptionFactory != null)
            {
                // The operation name passed to the factory is fixed per endpoint. ExecutePlugin,
                // its WithHttpInfo form and both async forms all report as ExecutePlugin, so the
                // factory cannot tell blocking from async calls apart.
                Exception _exception = this.ExceptionFactory("ExecutePlugin", localVarResponse);
                // A null result means the response is returned to the caller as is. A non-null one
                // is thrown, so the caller never receives that response object.
                if (_exception != null) throw _exception;
            }

            // Returns the whole ApiResponse so callers that need status or headers can read them;
            // the plain ExecutePlugin keeps only Data.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/custom/{pluginName}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<Object> ExecutePluginAsync(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the async WithHttpInfo form and unwraps Data, just as the blocking wrapper
            // does. ConfigureAwait(false) lets the continuation run without resuming on a captured
            // synchronization context.
            cyroRel.Core.API.Client.ApiResponse<Object> localVarResponse = await ExecutePluginWithHttpInfoAsync(pluginName, swaggerQueryParam, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/custom/{pluginName}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Object>> ExecutePluginWithHttpInfoAsync(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Mirrors ExecutePluginWithHttpInfo step for step; only the transport call and the
            // cancellation token differ. Any change to headers, parameters or credentials has to
            // be made in both.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.PathParameters.Add("pluginName", cyroRel.Core.API.Client.ClientUtils.ParameterToString(pluginName)); // path parameter
            if (swaggerQueryParam != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "swaggerQueryParam", swaggerQueryParam)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Object>("/api/v1/custom/{pluginName}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The cancellation token reaches only GetAsync. The exception check runs after the
            // await completes, with the same operation name and null handling as the blocking
            // form.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("ExecutePlugin", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// POST /api/v1/custom/{pluginName}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public Object ExecutePluginParam(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, Object body = null)
        {
            // Same unwrapping as ExecutePlugin, for the POST form that can carry a body.
            cyroRel.Core.API.Client.ApiResponse<Object> localVarResponse = ExecutePluginParamWithHttpInfo(pluginName, swaggerQueryParam, xImpersonation, body);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/custom/{pluginName}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<Object> ExecutePluginParamWithHttpInfo(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, Object body = null)
        {
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Unlike the GET forms, a JSON content type is offered, because this request can carry
            // a body. The same ContainsKey guard below still lets an existing Content-Type entry
            // take precedence.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.PathParameters.Add("pluginName", cyroRel.Core.API.Client.ClientUtils.ParameterToString(pluginName)); // path parameter
            if (swaggerQueryParam != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "swaggerQueryParam", swaggerQueryParam)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The body is attached as given and may be null, which is the parameter's default.
            // This method does no serialization of its own; the object is handed to Client.Post
            // inside the options.
            localVarRequestOptions.Data = body;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Object>("/api/v1/custom/{pluginName}", localVarRequestOptions, this.Configuration);

            if (this.ExceptionFactory != null)
            {
                // Reported under the name ExecutePluginParam, distinct from the GET operation, so
                // a factory can tell the two endpoints apart even though they share a path.
                Exception _exception = this.ExceptionFactory("ExecutePluginParam", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// POST /api/v1/custom/{pluginName}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<Object> ExecutePluginParamAsync(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, Object body = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async counterpart of ExecutePluginParam. It forwards every argument, including body
            // and the cancellation token, and returns only Data.
            cyroRel.Core.API.Client.ApiResponse<Object> localVarResponse = await ExecutePluginParamWithHttpInfoAsync(pluginName, swaggerQueryParam, xImpersonation, body, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/custom/{pluginName}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Object>> ExecutePluginParamWithHttpInfoAsync(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, Object body = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same steps as ExecutePluginParamWithHttpInfo, with PostAsync and a cancellation
            // token; keep the two in step when editing either one.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.PathParameters.Add("pluginName", cyroRel.Core.API.Client.ClientUtils.ParameterToString(pluginName)); // path parameter
            if (swaggerQueryParam != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "swaggerQueryParam", swaggerQueryParam)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The body is assigned after the path, query and impersonation values and before
            // credentials are added. The order within RequestOptions does not change what each
            // part holds.
            localVarRequestOptions.Data = body;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Object>("/api/v1/custom/{pluginName}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("ExecutePluginParam", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/custom
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO> GetPlugins(string xImpersonation = null)
        {
            // Returns Data straight from the response without a null check. Callers get whatever
            // list, or lack of one, the client produced for the response.
            cyroRel.Core.API.Client.ApiResponse<List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO>> localVarResponse = GetPluginsWithHttpInfo(xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/custom
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO>> GetPluginsWithHttpInfo(string xImpersonation = null)
        {
            // The list endpoint has no path or query parameters of its own. Only the optional
            // impersonation header and any configured credentials are added on top of the default
            // headers.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body is sent, so the content-type list is empty, as in the other GET operation.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The impersonation header is added only when the argument is non-null, exactly as in
            // the plugin calls.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Here the API key is the only query parameter the request can carry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO>>("/api/v1/custom", localVarRequestOptions, this.Configuration);

            if (this.ExceptionFactory != null)
            {
                // Reported as GetPlugins for the factory. A thrown exception replaces the return
                // value, so the caller never sees the list.
                Exception _exception = this.ExceptionFactory("GetPlugins", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Callers that only need the list should use GetPlugins, which discards status and
            // headers.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/custom
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO>> GetPluginsAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async list wrapper. It awaits the WithHttpInfo form with ConfigureAwait(false) and
            // returns only Data.
            cyroRel.Core.API.Client.ApiResponse<List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO>> localVarResponse = await GetPluginsWithHttpInfoAsync(xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/custom
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO>>> GetPluginsWithHttpInfoAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same construction as GetPluginsWithHttpInfo, sent through AsynchronousClient with
            // the cancellation token.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO>>("/api/v1/custom", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (this.ExceptionFactory != null)
            {
                // Same operation name as the blocking list call, checked only after the awaited
                // request has completed.
                Exception _exception = this.ExceptionFactory("GetPlugins", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returns the full response for callers that need more than the deserialized list.
            return localVarResponse;
        }

    }
}
