/*
 * Gives lazy access to a fixed set of generated admin API clients that all share one
 * Configuration. Each property builds its client on first read from the shared configuration's
 * base path and returns that instance afterwards. The URL constructor validates both URLs and
 * merges a new base-path configuration with the global one. It then attaches synchronous and
 * asynchronous retry policies that renew the bearer token on 401 and back off on temporary server
 * errors. The Configuration constructor takes its argument as it is and adds no policies.
 */
using System;
using System.Net;
using cyroRel.Core.AdminAPI.Api;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.API.Common;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;
using Polly;
using RestSharp;

namespace cyroRel.Core.AdminAPI.Extensions.ClientProvider
{
    public class AdminApiClients : IAdminApiClients
    {
        // Providing lazy access to the APIs
        private readonly cyroRel.Core.AdminAPI.Client.Configuration config;
        private GroupsApi groups;
        private UsersApi users;
        private DocsApi docs;
        private NotificationsApi notifications;
        private RemindersApi reminders;
        private ReminderCustomActionsApi reminderCustomActions;
        private SettingsApi settings;
        private TextTemplatesApi textTemplates;

        #region IAdminApiClients Members

        // Provide public API-Methods. Lazy initialization of the API-Clients.
        public GroupsApi Groups
        {
            get
            {
                // The same lazy pattern is used by every property below: the client is created on
                // the first read and cached in its field.
                if (groups == null)
                {
                    groups = new GroupsApi(config.BasePath) {Configuration = config};
                }
                return groups;
            }
        }

        public UsersApi Users
        {
            get
            {
                if (users == null)
                {
                    users = new UsersApi(config.BasePath) {Configuration = config};
                }
                return users;
            }
        }

        public DocsApi Docs
        {
            get
            {
                if (docs == null)
                {
                    docs = new DocsApi(config.BasePath) {Configuration = config};
                }
                return docs;
            }
        }

        public NotificationsApi Notifications
        {
            get
            {
                if (notifications == null)
                {
                    notifications = new NotificationsApi(config.BasePath) {Configuration = config};
                }
                return notifications;
            }
        }

        public RemindersApi Reminders
        {
            get
            {
                if (reminders == null)
                {
                    reminders = new RemindersApi(config.BasePath) {Configuration = config};
                }
                return reminders;
            }
        }

        public ReminderCustomActionsApi ReminderCustomActions
        {
            get
            {
                if (reminderCustomActions == null)
                {
                    reminderCustomActions = new ReminderCustomActionsApi(config.BasePath) {Configuration = config};
                }
                return reminderCustomActions;
            }
        }

        public SettingsApi Settings
        {
            get
            {
                if (settings == null)
                {
                    settings = new SettingsApi(config.BasePath) {Configuration = config};
                }
                return settings;
            }
        }

        public TextTemplatesApi TextTemplates
        {
            get
            {
                if (textTemplates == null)
                {
                    textTemplates = new TextTemplatesApi(config.BasePath) {Configuration = config};
                }
                return textTemplates;
            }
        }
        #endregion
        /// <summary>
        /// The configuration is stored unchecked. A null value fails only when a client property is
        /// first read, on config.BasePath.
        /// </summary>
        public AdminApiClients(Configuration configuration)
        {
            config = configuration;
        }

        /// <summary>
        /// This overload uses no logger and no client credentials.
        /// </summary>
        public AdminApiClients(string cyroRelCore, string cyroRelIdentity) : this(cyroRelCore, cyroRelIdentity, null)
        {
        }

        /// <summary>
        /// Null, empty or whitespace URLs are rejected with ArgumentNullException naming the
        /// parameter.
        /// </summary>
        public AdminApiClients(string cyroRelCore, string cyroRelIdentity, ILogger log, string clientId = null, string clientSecret = null)
        {
            if (string.IsNullOrWhiteSpace(cyroRelCore))
            {
                throw new ArgumentNullException("cyroRelCore", "Missing cyroRelCore URL!");
            }
            if (string.IsNullOrWhiteSpace(cyroRelIdentity))
            {
                throw new ArgumentNullException("cyroRelIdentity", "Missing cyroRelIdentity URL!");
            }
            // The token fetcher is referenced only by the retry policies attached below.
            var accessTokenFetcher = new AccessTokenFetcher(log, cyroRelIdentity, true, true, clientId, clientSecret, null,
                LogLevel.Debug, null);
            config = new Configuration {BasePath = cyroRelCore};
            // Combines the global defaults with this base path, and the result is cast back to
            // Configuration.
            config = (Configuration) Configuration.MergeConfigurations(GlobalConfiguration.Instance, config);
            AddRetryPolicyForAccessToken(config, accessTokenFetcher);
        }

        private void AddRetryPolicyForAccessToken(Configuration config, IAccessTokenFetcher fetcher)
        {
            // A response is retried when it is a 401 or when Extensions.IsTemporaryServerError
            // accepts its status code.
            bool OnHandleResult(IRestResponse restResponse) =>
                restResponse.StatusCode == HttpStatusCode.Unauthorized ||
                Extensions.IsTemporaryServerError(restResponse.StatusCode);

            // The backoff grows linearly: retry 1 waits one RetryDefaultSleep, and retry 3 waits
            // three.
            var sleepTicks = Extensions.RetryDefaultSleep.Ticks;

            // Retry(3) allows up to three retries after the first request, so four requests at
            // most.
            config.RetryPolicy = Policy
                .HandleResult<IRestResponse>(OnHandleResult)
                .Retry(3, (result, retry) =>
                {
                    // A 401 is retried without delay. The old Authorization parameter is removed
                    // first, so the new header is not added alongside it.
                    if (result.Result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        RemoveExistingToken(result);

                        // The async fetch runs on a thread-pool thread while this thread blocks. A
                        // failure surfaces as an AggregateException from Wait.
                        var task = System.Threading.Tasks.Task.Run(async () => await fetcher.GetToken(true).ConfigureAwait(false));
                        task.Wait();
                        var newToken = task.Result;
                        // The shared configuration gets the new token too, so later requests built
                        // from it carry the new token.
                        SetNewToken(config, result, newToken);
                        return;
                    }
                    System.Threading.Thread.Sleep(new TimeSpan(sleepTicks * retry));
                });

            config.AsyncRetryPolicy = Policy
                .HandleResult<IRestResponse>(OnHandleResult)
                .RetryAsync(3, async (result, retry, ctx) =>
                {
                    // This is the same handling as the synchronous policy, with the token fetch
                    // and the delay awaited instead of blocking.
                    if (result.Result.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        RemoveExistingToken(result);

                        var newToken = await fetcher.GetToken(true).ConfigureAwait(false);
                        SetNewToken(config, result, newToken);
                    }
                    else
                    {
                        await System.Threading.Tasks.Task.Delay(new TimeSpan(sleepTicks * retry)).ConfigureAwait(false);
                    }
                });
        }

        private static bool RemoveExistingToken(DelegateResult<IRestResponse> result)
        {
            // FindIndex finds the first parameter named exactly "Authorization", and only that one
            // is removed.
            var existingTokenParamIdx = result.Result.Request.Parameters.FindIndex(parameter =>
                parameter.Name == "Authorization");
            if (existingTokenParamIdx >= 0)
            {
                result.Result.Request.Parameters.RemoveAt(existingTokenParamIdx);
                return true;
            }

            return false;
        }

        private static void SetNewToken(Configuration config, DelegateResult<IRestResponse> result, string newToken)
        {
            config.AccessToken = newToken;
            // The header value has the form "Bearer <token>".
            result.Result.Request.AddHeader("Authorization", "Bearer " + newToken);
        }
    }
}
