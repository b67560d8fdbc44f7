/*
 * Gives callers an INorneniaWCF proxy built on the shared WcfProxy plumbing. With caching on, the
 * Channel getter takes a ChannelFactory, remembered in factoryChannel, and opens a new channel
 * that carries the user context. Otherwise it builds a new NorneniaWCFClient and attaches the
 * tracing and identity behaviors. A separate method builds a short-timeout client for any base
 * URL.
 */
using System;
using System.ServiceModel;
using log4net;
using cyroRel.API.Service;

namespace cyroRel.API
{
    public class NorneniaWcf : WcfProxy
    {
        protected ChannelFactory<INorneniaWCF> factoryChannel;

        public NorneniaWcf(UnifyConfiguration config, ILog logger, string callerId, bool allowFactoryCache,
            string impersonationUser = null, string bearerToken = null)
            : base(logger, callerId, allowFactoryCache, impersonationUser, bearerToken, config)
        {
        }

        public NorneniaWcf(UnifyConfiguration config, bool allowFactoryCache,
            string impersonationUser = null, string bearerToken = null)
            : base(null, "<notset>", allowFactoryCache, impersonationUser, bearerToken, config)
        {
        }

        /// <summary>
        /// Passes a null logger, which the base replaces with its named logger, and turns factory
        /// caching on.
        /// </summary>
        public NorneniaWcf(UnifyConfiguration config)
            : this(config, null, "<notset>", true) { }

        internal ChannelFactory<INorneniaWCF> FactoryChannel => factoryChannel;

        public INorneniaWCF Channel
        {
            get
            {
                // Each get returns a new proxy; with caching on, only the factory is reused, keyed
                // on URL, timeout and whether impersonation and bearer token are set.
                if (useFactory)
                {
                    var factory = TestOrCreateChannelFactory(ref factoryChannel, Configuration.WebServiceUrl, Configuration.WebServiceTimeoutSeconds);
                    INorneniaWCF channel = factory.CreateChannel(); // default binding behaviours
                    AddCyroRelUserContext((IClientChannel)channel);
                    return channel;
                }

                var client = CreateClient(Configuration.WebServiceUrl, createWithUrl: (binding, endpoint) => new NorneniaWCFClient(binding, endpoint), sendTimeOut: TimeSpan.FromSeconds(Configuration.WebServiceTimeoutSeconds));
                AddBehaviorsClientBase(client);

                return client;
            }
        }

        public INorneniaWCF ChannelCheckWhoAmIExTestConnection(string newWebURL)
        {
            var client = CreateClient(newWebURL + "/NorneniaWCF.svc", createWithUrl: (binding, endpoint) => new NorneniaWCFClient(binding, endpoint),
                sendTimeOut: TimeSpan.FromSeconds(10));
            AddBehaviorsClientBase(client);
            return client;
        }
    }
}
