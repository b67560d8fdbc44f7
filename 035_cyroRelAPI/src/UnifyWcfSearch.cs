using System;
using System.ServiceModel;
using cyroRel.API.UnifyWcfService;
using log4net;

namespace cyroRel.API
{
    /// <summary>
    /// Proxy of the UnifyWCF search operations, built as <see cref="UnifyWcf"/>: a cached channel factory with the
    /// per-channel user context, or a client with the user behaviour.
    /// </summary>
    public class UnifyWcfSearch : WcfProxy
    {
        private ChannelFactory<IUnifyWcfSearch> _factoryChannel;

        public UnifyWcfSearch(UnifyConfiguration config, ILog logger, string callerId, bool allowFactoryCache, string impersonationUser = null, string bearerToken = null)
            : base(logger, callerId, allowFactoryCache, impersonationUser, bearerToken, config)
        {
        }

        /// <summary>A new channel or client per get; the caller closes it.</summary>
        public IUnifyWcfSearch Channel
        {
            get
            {
                if (useFactory)
                {
                    var factory = TestOrCreateChannelFactory(ref _factoryChannel, Configuration.UnifyServiceUrl, Configuration.WebServiceTimeoutSeconds);
                    IUnifyWcfSearch channel = factory.CreateChannel();
                    AddCyroRelUserContext((IClientChannel)channel);
                    return channel;
                }

                var client = CreateClient(Configuration.UnifyServiceUrl, createWithUrl: (binding, endpoint) => new UnifyWcfSearchClient(binding, endpoint), sendTimeOut: TimeSpan.FromSeconds(Configuration.WebServiceTimeoutSeconds));
                AddBehaviorsClientBase(client);
                return client;
            }
        }
    }
}
