/*
 * Gives callers an IUnifyWcf proxy for Configuration.UnifyServiceUrl, choosing between two paths.
 * With factory caching on, a ChannelFactory held in factoryChannel opens a new channel on each get
 * and adds the user context extension. Otherwise a new UnifyWcfClient is built and given the
 * tracing and identity behaviors.
 */
using cyroRel.API.UnifyWcfService;
using log4net;
using System;
using System.ServiceModel;

namespace cyroRel.API
{
    public class UnifyWcf : WcfProxy
    {
        protected ChannelFactory<IUnifyWcf> factoryChannel;

        public UnifyWcf(UnifyConfiguration config, ILog logger, string callerId, bool allowFactoryCache,
            string impersonationUser = null, string bearerToken = null)
            : base(logger, callerId, allowFactoryCache, impersonationUser, bearerToken, config)
        {
        }

        public UnifyWcf(UnifyConfiguration config, bool allowFactoryCache,
            string impersonationUser = null, string bearerToken = null)
            : base(null, "<notset>", allowFactoryCache, impersonationUser, bearerToken, config)
        {
        }

        public UnifyWcf(UnifyConfiguration config)
            : this(config, null, "<notset>", true) { }

        internal ChannelFactory<IUnifyWcf> FactoryChannel => factoryChannel;

        public IUnifyWcf Channel
        {
            get
            {
                if (useFactory)
                {
                    // The ref argument lets the helper store the chosen factory in factoryChannel,
                    // so later gets reuse it until it faults.
                    var factory = TestOrCreateChannelFactory(ref factoryChannel, Configuration.UnifyServiceUrl, Configuration.WebServiceTimeoutSeconds);
                    IUnifyWcf channel = factory.CreateChannel();
                    AddCyroRelUserContext((IClientChannel)channel);
                    return channel;
                }

                var client = CreateClient(Configuration.UnifyServiceUrl, createWithUrl: (binding, endpoint) => new UnifyWcfClient(binding, endpoint), sendTimeOut: TimeSpan.FromSeconds(Configuration.WebServiceTimeoutSeconds));
                AddBehaviorsClientBase(client);

                return client;
            }
        }

        public IUnifyWcf ChannelCheckServiceVersionTestConnection(string newWebURL)
        {
            var client = CreateClientTestConnection(newWebURL + "/UnifyWCF.svc", createWithUrl: (binding, endpoint) => new UnifyWcfClient(binding, endpoint),
                sendTimeOut: TimeSpan.FromSeconds(10));
            AddBehaviorsClientBase(client);
            return client;
        }
    }
}
