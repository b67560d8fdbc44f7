/*
 * Performs document lock, unlock and delete operations against a WCF service through a client
 * built from the configuration loaded from file. The constructor points that configuration at the
 * environment whose Core URL matches the Core API client's base path. Every operation goes through
 * an ExecuteWcf helper, which takes the client's Channel, runs the delegate on it and closes it in
 * a finally block through SaveClose.
 */
using Microsoft.Extensions.Logging;

using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Core.API.Extensions.ClientProvider;
using Nornenia.WCF;
using DocumentDeleteResult = Nornenia.WCF.DocumentDeleteResult;
using System.ServiceModel;

namespace cyroRel.DORMELIA.CMIS
{
    public class WcfServerAccess : ICyroRelWcf
    {
        private readonly NorneniaWcf norneniaWcfClient;
        private readonly UnifyWcf norneniaUnifyClient;
        private readonly ILogger<WcfServerAccess> log;

        public WcfServerAccess(ICoreApiClients coreApiClients, ILogger<WcfServerAccess> logger)
        {
            if (coreApiClients == null)
                throw new ArgumentNullException(nameof(coreApiClients));
            if (logger == null)
                throw new ArgumentNullException(nameof(logger));

            // Missing configuration or a missing CoreUrl in the current environment throws
            // ArgumentException. A URL mismatch with no matching environment below throws the same
            // way.
            var cyroRelSettings = UnifyConfiguration.LoadFromFile() ?? throw new ArgumentException("Could not load cyroRel configuration");
            var coreUrlAppSettings = new Uri(coreApiClients.Settings.Configuration.BasePath);

            var coreUrlCyroRelSettings = new Uri(cyroRelSettings.CurrentEnvironment.CoreUrl
                                                 ?? throw new ArgumentException("CoreUrl is not configured"));
            // The URLs are compared as Uri objects, not strings. When they differ, the first
            // environment whose non-empty CoreUrl equals the Core API base path is selected by
            // name before the WCF clients are created from the settings.
            if (coreUrlCyroRelSettings != coreUrlAppSettings)
            {
                var environmentToUse = cyroRelSettings.EnvironmentAddresses.Values
                    .FirstOrDefault(x => !string.IsNullOrEmpty(x.CoreUrl) && new Uri(x.CoreUrl) == coreUrlAppSettings)
                                           ?? throw new ArgumentException($"The cyroRel Core Url from the settings does not have a match in the environments (Url: {coreUrlAppSettings}");
                cyroRelSettings.EnvironmentName = environmentToUse.Name;
            }

            norneniaWcfClient = new NorneniaWcf(cyroRelSettings);
            norneniaUnifyClient = new UnifyWcf(cyroRelSettings);
            log = logger;
            log.LogInformation("WcfServerAccess created: Environment: {environment} Url: {coreUrl}", cyroRelSettings.EnvironmentName, coreUrlCyroRelSettings);

            // The identity lookup is a real service call made during construction, and only when
            // Information logging is enabled. A failure in it propagates out of the constructor.
            if (log.IsEnabled(LogLevel.Information))
            {
                var userInfo = ExecuteWcf(wcf => wcf.WhoAmIEx());
                log.LogInformation("WcfServerAccess created: User: {Name} ({Id})", userInfo?.Name, userInfo?.Id);
            }
        }

        public async Task CheckOut(string itemUri, string clientMachine)
        {
            await ExecuteWcfAsync(WcfProxy => WcfProxy.DocumentLockAsync(itemUri, clientMachine)).ConfigureAwait(false);
        }

        public async Task CheckIn(string itemUri)
        {
            await ExecuteWcfAsync(WcfProxy => WcfProxy.DocumentUnlockAsync(itemUri)).ConfigureAwait(false);
        }

        public async Task<List<string>> DeleteDocuments(List<string> docItemUri, bool purge = true)
        {
            return await ExecuteWcfAsync(async wcfProxy =>
            {
                var result = await wcfProxy.DocumentDeleteAsync(docItemUri, purge).ConfigureAwait(false);

                // If the protection of an item that failed to purge ends within a second,
                // retry once after a short delay.
                var failedPurge = result?.Items?.FirstOrDefault(item => item is DocumentDeleteResult.FailedPurgedItem) as DocumentDeleteResult.FailedPurgedItem;
                // Math.Abs makes the window two-sided. A protection that ends up to one second
                // from now, or ended up to one second ago, triggers one retry of the whole list
                // after 500 ms; a ProtectedUntil three seconds ahead does not.
                if (failedPurge != null && Math.Abs((failedPurge.ProtectedUntil - DateTime.UtcNow).TotalSeconds) <= 1)
                {
                    await Task.Delay(500).ConfigureAwait(false);
                    result = await wcfProxy.DocumentDeleteAsync(docItemUri, purge).ConfigureAwait(false);
                }

                // Returns the URIs of items that were neither purged nor deleted, with "<unknown>"
                // for a null URI. A null result or item list gives an empty list.
                return result?.Items == null
                    ? new List<string>()
                    : result.Items
                        .Where(item => item is not DocumentDeleteResult.PurgedItem && item is not DocumentDeleteResult.DeletedItem)
                        .Select(item => item.ItemUri ?? "<unknown>")
                        .ToList();
            }).ConfigureAwait(false);
        }

        private T ExecuteWcf<T>(Func<INorneniaWCF, T> func)
        {
            // The same proxy is used for the delegate and for closing, so each call closes the
            // channel it ran on, whether the delegate returned or threw.
            var wcfProxy = norneniaWcfClient.Channel;
            try
            {
                return func.Invoke(wcfProxy);
            }
            finally
            {
                SaveClose(wcfProxy);
            }
        }

        private void ExecuteWcf(Action<INorneniaWCF> action)
        {
            var wcfProxy = norneniaWcfClient.Channel;
            try
            {
                action.Invoke(wcfProxy);
            }
            finally
            {
                SaveClose(wcfProxy);
            }
        }

        private async Task<T> ExecuteWcfAsync<T>(Func<INorneniaWCF, Task<T>> func)
        {
            var wcfProxy = norneniaWcfClient.Channel;
            try
            {
                // Awaiting inside the try keeps the channel open until the asynchronous call has
                // finished.
                var result = await func.Invoke(wcfProxy).ConfigureAwait(false);
                return result;
            }
            finally
            {
                SaveClose(wcfProxy);
            }
        }

        private async Task ExecuteWcfAsync(Func<INorneniaWCF, Task> func)
        {
            var wcfProxy = norneniaWcfClient.Channel;
            try
            {
                await func.Invoke(wcfProxy).ConfigureAwait(false);
            }
            finally
            {
                SaveClose(wcfProxy);
            }
        }

        private static void SaveClose(INorneniaWCF norneniaWCF)
        {
            if (norneniaWCF != null)
                SaveClose((ICommunicationObject)norneniaWCF);
        }

        private static void SaveClose(cyroRel.API.UnifyWcfService.IUnifyWcf wcfProxy)
        {
            if (wcfProxy != null)
                SaveClose((ICommunicationObject)wcfProxy);
        }

        private static void SaveClose(ICommunicationObject communicationObject)
        {
            var state = communicationObject?.State;
            // Faulted and Closed channels are not closed again. In WCF, Close on a faulted channel
            // throws, and here that exception would come out of the finally block.
            if (state is not (CommunicationState.Faulted or CommunicationState.Closed))
                communicationObject?.Close();
        }
    }
}
