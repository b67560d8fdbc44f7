/*
 * Builds the typed clients for the core API's resource endpoints and caches them, and every client
 * is handed one shared Configuration. The string constructors check both URLs and create an
 * AccessTokenFetcher for the identity URL. They then merge a new Configuration with
 * GlobalConfiguration.Instance and attach sync and async retry policies to it. On a 401 response a
 * policy removes the request's Authorization parameter, fetches a token with GetToken(true), and
 * stores it both in the Configuration and on the request before retrying. On a temporary server
 * error it waits for a delay that grows with each retry.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Net;
using System.Threading.Tasks;
using cyroRel.Core.API.Api;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Common;
using Newtonsoft.Json;
using Polly;
using RestSharp;

namespace cyroRel.Core.API.Extensions.ClientProvider
{
    public class CoreApiClients : ICoreApiClients
    {
        /// <summary>
        /// Every lazily built client receives this object as its Configuration, so policies and the
        /// access token set here travel with each of them.
        /// </summary>
        private readonly Configuration config;

        #region constructors
        /// <summary>
        /// Takes the configuration as given, and no token fetcher or retry policy is added to it.
        /// </summary>
        public CoreApiClients(Configuration configuration)
        {
            config = configuration;
        }

        /// <summary>
        /// Passes a null logger and leaves clientId and clientSecret at their null defaults.
        /// </summary>
        public CoreApiClients(string cyroRelCore, string cyroRelIdentity) : this(cyroRelCore, cyroRelIdentity, null) { }
        
        public CoreApiClients(string cyroRelCore, string cyroRelIdentity, ILogger log, string clientId = null, string clientSecret = null)
        {
            // IsNullOrWhiteSpace rejects null, empty and blank values alike, so "  " throws here
            // as well.
            if (string.IsNullOrWhiteSpace(cyroRelCore))
                throw new ArgumentNullException(nameof(cyroRelCore), "Missing cyroRelCore URL!");

            if (string.IsNullOrWhiteSpace(cyroRelIdentity))
                throw new ArgumentNullException(nameof(cyroRelIdentity), "Missing cyroRelIdentity URL!");

            var fetcher = new AccessTokenFetcher(log, cyroRelIdentity, clientId: clientId, clientSecret: clientSecret);

            config = new Configuration()
            {
                BasePath = cyroRelCore
            };

            // Merging with the global instance keeps its other settings while BasePath comes from
            // cyroRelCore; the cast assumes the merge returns a Configuration.
            config = (Configuration)Configuration.MergeConfigurations(GlobalConfiguration.Instance, config);

            // The policies go on the merged object, because that is the one the clients are given.
            AddRetryPolicyForAccessToken(config, fetcher);
        }
        #endregion

        private void AddRetryPolicyForAccessToken(Configuration config, IAccessTokenFetcher fetcher)
        {
            // Decides which responses are retried: a 401, or any status that
            // Extensions.IsTemporaryServerError accepts. Any other result is returned to the
            // caller unchanged.
            bool OnHandleResult(IRestResponse restResponse)
            {
                return restResponse.StatusCode == HttpStatusCode.Unauthorized || Extensions.IsTemporaryServerError(restResponse.StatusCode);
            }

            // Polly counts retries after the first call, so a request is sent at most four times.
            const int defaultRetryCount = 3;
            // The delay is this value times the 1-based retry number, so it grows linearly. With a
            // one-second default the waits are 1, 2 and 3 seconds.
            var sleepTicks = Extensions.RetryDefaultSleep.Ticks;

            // onRetry runs before each new attempt. A 401 returns without sleeping, so the retry
            // goes out at once with the new token.
            config.RetryPolicy =
                Policy.HandleResult<IRestResponse>(OnHandleResult)
                    .Retry(defaultRetryCount,
                        onRetry: (result, retry) =>
                        {
                            // If the status code is 401:
                            // Delete old token, fetch new token and set new token in RestSharp.RestClient
                            // and in Configuration
                            if (result.Result.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                // Removes the first Authorization parameter, so the retried
                                // request does not carry the rejected token next to the new one.
                                RemoveExistingToken(result);
                                // Running the fetch on the thread pool and then waiting blocks
                                // only this thread and avoids the caller's synchronization
                                // context. If the fetch fails, Wait rethrows the failure wrapped
                                // in an AggregateException.
                                var task = Task.Run(async () => await fetcher.GetToken(true).ConfigureAwait(false));
                                task.Wait();
                                var newToken = task.Result;
                                SetNewToken(config, result, newToken);
                                return;
                            }

                            System.Threading.Thread.Sleep(new TimeSpan(sleepTicks * retry));
                        });

            // Uses the same predicate and count as the sync policy, but awaits the token fetch and
            // uses Task.Delay in place of a blocking sleep.
            config.AsyncRetryPolicy =
                Policy.HandleResult<IRestResponse>(OnHandleResult)
                    .RetryAsync(defaultRetryCount,
                        onRetryAsync: async (result, retry, ctx) =>
                        {
                            if (result.Result.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                RemoveExistingToken(result);
                                var newToken = await fetcher.GetToken(true).ConfigureAwait(false);
                                SetNewToken(config, result, newToken);
                                return;
                            }

                            await Task.Delay(new TimeSpan(sleepTicks * retry)).ConfigureAwait(false);
                        });
        }

        /// <summary>
        /// Returns true only when a parameter was removed, but both callers ignore the result.
        /// </summary>
        private static bool RemoveExistingToken(DelegateResult<IRestResponse> result)
        {
            var index = result.Result.Request.Parameters.FindIndex(parameter => parameter.Name == "Authorization");

            if (index >= 0)
            {
                result.Result.Request.Parameters.RemoveAt(index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the token to the shared configuration first, so later requests use it, and then
        /// to the pending request that is about to be retried.
        /// </summary>
        private static void SetNewToken(Configuration config, DelegateResult<IRestResponse> result, string newToken)
        {
            config.AccessToken = newToken;
            // The scheme and the token are separated by a single space, for example "Bearer abc".
            result.Result.Request.AddHeader("Authorization", "Bearer " + newToken );
        }


        /// <summary>
        /// Each of these fields stays null until its matching property is first read.
        /// </summary>
        private CalendarsApi calendar;
        
        private CustomApi custom;

        private GroupsApi groups;

        private UsersApi users;

        private DocsApi docs;

        private FoldersApi folders;

        private SettingsApi settings;

        private FormatsApi formats;

        private JobsApi jobs;

        private LinksApi links;

        private NotesApi notes;

        private RemindersApi reminders;

        private RightsApi rights;

        private SearchApi search;

        private TemplatesApi templates;

        private SharesApi shares;

        /// <summary>
        /// On first read this creates the client from config.BasePath and the shared configuration,
        /// and later reads return that same instance.
        /// </summary>
        public CalendarsApi Calendar =>
            calendar ??= new CalendarsApi(config.BasePath)
            {
                Configuration = config
            };
        
        public CustomApi Custom =>
            custom ??= new CustomApi(config.BasePath)
            {
                Configuration = config
            };

        public GroupsApi Groups =>
            groups ??= new GroupsApi(config.BasePath)
            {
                Configuration = config
            };

        public UsersApi Users =>
            users ??= new UsersApi(config.BasePath)
            {
                Configuration = config
            };

        public DocsApi Docs =>
            docs ??= new DocsApi(config.BasePath)
            {
                Configuration = config
            };

        public FoldersApi Folders =>
            folders ??= new FoldersApi(config.BasePath)
            {
                Configuration = config
            };

        public SettingsApi Settings =>
            settings ??= new SettingsApi(config.BasePath)
            {
                Configuration = config
            };

        public FormatsApi Formats =>
            formats ??= new FormatsApi(config.BasePath)
            {
                Configuration = config
            };

        public JobsApi Jobs =>
            jobs ??= new JobsApi(config.BasePath)
            {
                Configuration = config
            };

        public LinksApi Links =>
            links ??= new LinksApi(config.BasePath)
            {
                Configuration = config
            };

        public NotesApi Notes =>
            notes ??= new NotesApi(config.BasePath)
            {
                Configuration = config
            };

        public RemindersApi Reminders =>
            reminders ??= new RemindersApi(config.BasePath)
            {
                Configuration = config
            };

        public RightsApi Rights =>
            rights ??= new RightsApi(config.BasePath)
            {
                Configuration = config
            };

        public SearchApi Search =>
            search ??= new SearchApi(config.BasePath)
            {
                Configuration = config
            };

        /// <summary>
        /// Follows the same lazy pattern as the clients above.
        /// </summary>
        public TemplatesApi Templates =>
            templates ??= new TemplatesApi(config.BasePath)
            {
               Configuration = config
            };

        public SharesApi Shares =>
            shares ??= new SharesApi(config.BasePath)
            {
                Configuration = config
            };
    }
}
