/*
 * Turns prefixed URL strings into WCF bindings, endpoint addresses and channel factories, and
 * keeps one process-wide cache of factories. TryParseUrl reads the prefix (http, https,
 * basic.http(s), bin.http(s), net.tcp, net.tcpa, net.pipe), rewrites the address with a path
 * suffix and tags it with a scheme, and CreateBinding maps that tag to one of the Create*Binding
 * builders. TestOrCreateChannelFactory first reuses the caller's own factory slot, then the shared
 * dictionary, and replaces any faulted factory it finds. The cache key records only whether a
 * bearer token and an impersonation user are set, not their values, so the values reach each
 * channel through AddCyroRelUserContext. ClientBase proxies get them directly through
 * AddBehaviorsClientBase.
 */
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    /// <summary>
    /// Base for service proxies: each instance holds one identity (bearer token and/or
    /// impersonation user), and that identity changes the chosen address suffix, the binding
    /// credentials and the endpoint behaviors.
    /// </summary>
    public abstract class WcfProxy
    {
        /// <summary>
        /// Static, so it is shared by every instance and subclass in the process. Values are stored
        /// as the non-generic ChannelFactory and cast back to ChannelFactory&lt;T&gt; on read; this
        /// works because the key includes T's assembly-qualified name.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ChannelFactory> factories =
            new ConcurrentDictionary<string, ChannelFactory>();

        protected readonly bool useFactory;
        /// <summary>
        /// Written padded to width 11 at the start of every log line from this class, and
        /// "&lt;notset&gt;" when the constructor receives null.
        /// </summary>
        private readonly string callerId;
        protected readonly ILog _log;
        public UnifyConfiguration Configuration { get; }

        public string ImpersonationUser { get; }
        public string BearerToken { get; }

        /// <summary>
        /// A null log falls back to a logger named after this class, so later logging calls never
        /// receive a null log.
        /// </summary>
        protected WcfProxy(ILog log, string callerId, bool allowFactoryCache,
            string impersonationUser, string bearerToken, UnifyConfiguration configuration)
        {
            ImpersonationUser = impersonationUser;
            BearerToken       = bearerToken;
            useFactory        = allowFactoryCache;
            _log              = log ?? LogManager.GetLogger("cyroRel.API.WcfProxy");
            this.callerId     = callerId ?? "<notset>";
            this.Configuration = configuration;
        }

        /// <summary>
        /// Url is the rewritten address, with the path suffix already added. Scheme is a tag for
        /// CreateBinding and is not always a real URI scheme, as with "basic.https" or "net.tcpa".
        /// </summary>
        public class ConnectionSettings
        {
            public Uri    Url;
            public string Scheme;
        }

        /// <summary>
        /// Parses the string, builds the matching binding and address, and passes both to the
        /// caller's delegate, which constructs the client. Strings without a known prefix end in
        /// NotImplementedException, because configuration names are not resolved here.
        /// </summary>
        public T CreateClient<T>(string urlOrName,
            Func<Binding, EndpointAddress, T> createWithUrl,
            TimeSpan sendTimeOut)
        {
            ConnectionSettings settings = TryParseUrl(urlOrName);
            if (settings != null)
            {
                Binding binding = CreateBinding(settings, sendTimeOut: sendTimeOut);
                var endpointAddress = new EndpointAddress(settings.Url);
                return createWithUrl.Invoke(binding, endpointAddress);
            }

            throw new NotImplementedException();
        }

        public ChannelFactory<T> TestOrCreateChannelFactory<T>(ref ChannelFactory<T> factoryToTest, string urlOrName, int timeOutSeconds)
        {
            // Validate state
            ChannelFactory<T> existingFactory = factoryToTest;
            if (existingFactory != null)
            {
                // A faulted factory in the caller's slot is only logged. Control then falls
                // through to the shared cache, which may hold the same faulted instance and
                // replace it below.
                if (existingFactory.State == CommunicationState.Faulted)
                    Extensions.WarnFunc(_log, () =>
                        $"{callerId,11}: TestOrCreateChannelFactory: The ChannelFactory for urlOrName='{urlOrName.ToStringEx()}' is faulted and will be recreated!");
                else
                    return existingFactory;
            }

            // Search for or create a channel-factory from the cache
            string key = string.Intern(typeof(T).AssemblyQualifiedName + "|" + urlOrName + "|" + timeOutSeconds +
                          // key must reflect the pipeline shape: the same url/timeout with vs without a context must not share one factory
                          "|" + string.IsNullOrEmpty(ImpersonationUser) +
                          "|" + string.IsNullOrEmpty(BearerToken));

            lock (key)
            {
                // The factory lambda runs only when the key is absent. Because every caller with
                // this key holds the same interned lock, it creates at most one factory per key at
                // a time, and that factory gets its behaviors inside ChannelFactory<T>.
                ChannelFactory<T> factory = factories.GetOrAdd(key,
                        // Action if not exists
                        k =>
                        {
                            // Built with the same URL and timeout that make up the key, so a
                            // cached entry always matches the settings it is looked up by.
                            var newFactory = ChannelFactory<T>(urlOrName, TimeSpan.FromSeconds(timeOutSeconds));
                            Extensions.InfoFunc(_log, () => $"{callerId,11}: TestOrCreateChannelFactory: The ChannelFactory for urlOrName='{urlOrName.ToStringEx()}' is created!");
                            return newFactory;
                        })
                    as ChannelFactory<T>;
            
                // Validate found factory
                if (factory.State != CommunicationState.Faulted)
                {
                    // Stores the shared factory in the caller's slot, so the next call with this
                    // slot can return early without taking the lock.
                    factoryToTest = factory;
                    return factory;
                }

                // The cached entry has faulted, and a faulted factory cannot open new channels, so
                // a fresh one is built under the same lock.
                Extensions.WarnFunc(_log, () =>
                    $"{callerId,11}: TestOrCreateChannelFactory (cache): The ChannelFactory for urlOrName='{urlOrName.ToStringEx()}' is faulted and will be recreated!");

                var newFactory = ChannelFactory<T>(urlOrName, TimeSpan.FromSeconds(timeOutSeconds));
                Extensions.InfoFunc(_log, () => $"{callerId,11}: TestOrCreateChannelFactory: The ChannelFactory for urlOrName='{urlOrName.ToStringEx()}',timeOutSeconds={timeOutSeconds.ToStringEx()} => hash: {newFactory.GetHashCode()} is created!");
                // Overwrites the shared entry, so every later caller with this key, from any
                // instance, receives the new factory instead of the faulted one.
                factories[key] = newFactory;
                factoryToTest = newFactory;
                return newFactory;
            }
        }

        /// <summary>
        /// Rejects null or empty input with ArgumentException; any other string without a
        /// recognised prefix ends in NotImplementedException. The binding timeout is used as the
        /// send timeout, and the endpoint behaviors are attached before the factory is returned.
        /// </summary>
        public ChannelFactory<T> ChannelFactory<T>(string urlOrName, TimeSpan sendTimeOut)
        {
            // Validate
            if (string.IsNullOrEmpty(urlOrName))
                throw new ArgumentException(
                    "Any valid url or endpointConfigurationName must be passed! urlOrName='" + urlOrName.ToStringEx() +
                    "'");

            // Create
            ChannelFactory<T> factory;
            ConnectionSettings settings = TryParseUrl(urlOrName);
            if (settings != null)
            {
                Binding binding = CreateBinding(settings, sendTimeOut: sendTimeOut);
                var endpointAddress = new EndpointAddress(settings.Url);
                factory = new ChannelFactory<T>(binding, endpointAddress);
            }
            else
                throw new NotImplementedException("Binding by name is not supported in .NET 8.0. urlOrName='" + urlOrName + "'");

            // Added while the factory is still unopened, because endpoint behaviors are applied
            // when a factory opens, and channels created before this point would miss tracing and
            // identity.
            AddBehaviorsFactory(factory.Endpoint);

            return factory;
        }


        /// <summary>
        /// Call this for each channel created from a factory. A cached factory is shared by every
        /// identity with the same key, so the token and user values must travel per channel. It
        /// does nothing when both are empty, which matches AddBehaviorsFactory adding no identity
        /// behavior in that case.
        /// </summary>
        protected void AddCyroRelUserContext(IClientChannel channel)
        {
            string bearer = BearerToken;
            if (string.IsNullOrEmpty(bearer) && string.IsNullOrEmpty(ImpersonationUser))
                return;
            channel.Extensions.Add(new CyroRelUserContext(bearer, ImpersonationUser));
        }

        /// <summary>
        /// Skips tracing when Configuration is null or the flag is off. The identity behavior is
        /// added under the same condition that AddCyroRelUserContext uses, so a factory that
        /// carries it also has channels that carry the context.
        /// </summary>
        protected void AddBehaviorsFactory(ServiceEndpoint endpoint)
        {
            if (endpoint == null) throw new ArgumentNullException(nameof(endpoint));

            string bearer = BearerToken;

            if (Configuration?.WCFTracingEnabled == true)
                endpoint.EndpointBehaviors.Add(new NorneniaTraceEndpointBehavior());

            // The factory behaviour carries no identity; it relies on the per-channel context
            // added by AddCyroRelUserContext.
            if (!string.IsNullOrEmpty(bearer) || !string.IsNullOrEmpty(ImpersonationUser))
                endpoint.EndpointBehaviors.Add(CyroRelUserEndpointBehavior.CreateForFactory());
        }

        /// <summary>
        /// A ClientBase instance is not shared, so the token and user are passed straight to the
        /// behavior instead of being attached per channel. Tracing follows the same configuration
        /// check as in AddBehaviorsFactory.
        /// </summary>
        protected void AddBehaviorsClientBase<T>(ClientBase<T> client) where T : class
        {
            if (client == null) throw new ArgumentNullException(nameof(client));

            string bearer = BearerToken;

            if (Configuration?.WCFTracingEnabled == true)
                client.Endpoint.EndpointBehaviors.Add(new NorneniaTraceEndpointBehavior());

            if (!string.IsNullOrEmpty(bearer) || !string.IsNullOrEmpty(ImpersonationUser))
                client.Endpoint.EndpointBehaviors.Add(CyroRelUserEndpointBehavior.CreateForClient(bearer, ImpersonationUser));
        }

        /// <summary>
        /// Builds the client the same way CreateClient does: parse, build the binding and address,
        /// call the delegate, and throw NotImplementedException for strings it cannot parse.
        /// </summary>
        public T CreateClientTestConnection<T>(string urlOrName,
            Func<Binding, EndpointAddress, T> createWithUrl,
            TimeSpan sendTimeOut)
        {
            ConnectionSettings settings = TryParseUrl(urlOrName);
            if (settings != null)
            {
                Binding binding = CreateBinding(settings, sendTimeOut: sendTimeOut);
                var endpointAddress = new EndpointAddress(settings.Url);
                return createWithUrl.Invoke(binding, endpointAddress);
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Only the text before the first '|' becomes the address, while the prefix check reads the
        /// whole string and ignores case. It returns null for an unknown prefix; a malformed
        /// address makes the Uri constructor throw. The branch order is safe: "net.tcpa:" does not
        /// start with "net.tcp:", and "bin.https:" does not start with "bin.http:", because the
        /// character after the shared letters differs.
        /// </summary>
        protected ConnectionSettings TryParseUrl(string textUrl)
        {
            var segmentedUrl = textUrl.Split('|');

            Uri uri;
            string scheme;
            if (textUrl.ToLower().StartsWith("http:") || textUrl.ToLower().StartsWith("https:"))
            {
                if (!string.IsNullOrEmpty(BearerToken))
                    uri = new Uri(segmentedUrl[0] + "/wsa");
                else
                    uri = new Uri(segmentedUrl[0] + "/wia");
                scheme = uri.Scheme;
            }
            else if (textUrl.ToLower().StartsWith("basic.http:") || textUrl.ToLower().StartsWith("basic.https:"))
            {
                if (!string.IsNullOrEmpty(BearerToken))
                    uri = new Uri(segmentedUrl[0].Substring(6) + "/basic");
                else
                    uri = new Uri(segmentedUrl[0].Substring(6) + "/basic");
                scheme = uri.Scheme == "http" ? "basic.http" : "basic.https";
            }
            else if (textUrl.ToLower().StartsWith("net.tcp:"))
            {
                uri = new Uri(segmentedUrl[0] + "/tcp");
                scheme = uri.Scheme;
            }
            else if (textUrl.ToLower().StartsWith("net.tcpa:"))
            {
                uri = new Uri("net.tcp:" + segmentedUrl[0].Substring(9) + "/tcpa");
                scheme = "net.tcpa";
            }
            else if (textUrl.ToLower().StartsWith("net.pipe:"))
            {
                uri = new Uri(segmentedUrl[0] + "/np");
                scheme = uri.Scheme;
            }
            else if (textUrl.ToLower().StartsWith("bin.https:"))
            {
                uri = new Uri(segmentedUrl[0].Substring(4) + "/bin");
                scheme = "bin.https";
            }
            else if (textUrl.ToLower().StartsWith("bin.http:"))
            {
                uri = new Uri(segmentedUrl[0].Substring(4) + "/bin");
                scheme = "bin.http";
            }
            else
                return null;

            return new ConnectionSettings()
            {
                Scheme = scheme, Url = uri
            };
        }


        /// <summary>
        /// Every tag that TryParseUrl produces has a case here. Each case reaches its builder with
        /// the caller's send timeout, and only a settings object built by hand can reach the
        /// default branch.
        /// </summary>
        public Binding CreateBinding(ConnectionSettings settings, TimeSpan sendTimeOut)
        {
            switch (settings.Scheme)
            {
                case "basic.http":
                    return CreateHttpBinding(false, sendTimeOut: sendTimeOut);
                case "basic.https":
                    return CreateHttpBinding(true, sendTimeOut: sendTimeOut);
                case "http":
                    return CreateWsHttpBinding(false, sendTimeOut: sendTimeOut);
                case "https":
                    return CreateWsHttpBinding(true, sendTimeOut: sendTimeOut);
                case "net.tcp":
                    return CreateNetTcpBinding(sendTimeOut: sendTimeOut, anonym: false);
                case "net.tcpa":
                    return CreateNetTcpBinding(sendTimeOut: sendTimeOut, anonym: true);
                case "net.pipe":
                    return CreateNetNamedPipeBinding(sendTimeOut: sendTimeOut);
                case "bin.http":
                    return CreateBinaryHttpBinding(false, sendTimeOut: sendTimeOut);
                case "bin.https":
                    return CreateBinaryHttpBinding(true, sendTimeOut: sendTimeOut);
                default:
                    throw new ArgumentException($"The url to the server was not recognized ({settings.Url})!");
            }
        }

        /// <summary>
        /// Checks eight prefixes without regard to case or culture. "net.tcpa:" is not among them,
        /// so such a string gives false here although TryParseUrl parses it.
        /// </summary>
        public bool IsUrl(string urlOrName)
        {
            if (urlOrName.StartsWith("basic.https:", StringComparison.InvariantCultureIgnoreCase)
                || urlOrName.StartsWith("basic.http:", StringComparison.InvariantCultureIgnoreCase)
                || urlOrName.StartsWith("https:", StringComparison.InvariantCultureIgnoreCase)
                || urlOrName.StartsWith("http:", StringComparison.InvariantCultureIgnoreCase)
                || urlOrName.StartsWith("bin.http:", StringComparison.InvariantCultureIgnoreCase)
                || urlOrName.StartsWith("bin.https:", StringComparison.InvariantCultureIgnoreCase)
                || urlOrName.StartsWith("net.tcp:", StringComparison.InvariantCultureIgnoreCase)
                || urlOrName.StartsWith("net.pipe:", StringComparison.InvariantCultureIgnoreCase)
               )
                return true;
            else
                return false;
        }

        /// <summary>
        /// BasicHttp with transport security only when useSSL is set. The send timeout comes from
        /// the caller, while open and close are fixed at 5 seconds.
        /// </summary>
        protected BasicHttpBinding CreateHttpBinding(bool useSSL, TimeSpan sendTimeOut)
        {
            BasicHttpBinding httpBinding;
            if (useSSL)
                httpBinding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            else
                httpBinding = new BasicHttpBinding(BasicHttpSecurityMode.None);

            httpBinding.SendTimeout = sendTimeOut;
            httpBinding.OpenTimeout = TimeSpan.FromSeconds(5);
            httpBinding.CloseTimeout = TimeSpan.FromSeconds(5);
            // These quotas and size limits are raised to int.MaxValue so that large messages are
            // not rejected by the default reader limits.
            httpBinding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
            httpBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            httpBinding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
            httpBinding.ReaderQuotas.MaxDepth = Int32.MaxValue;
            httpBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            httpBinding.MaxReceivedMessageSize = Int32.MaxValue;
            httpBinding.MaxBufferPoolSize = Int32.MaxValue;

            // With a bearer token set, the binding sends no HTTP client credential.
            if (!string.IsNullOrEmpty(BearerToken))
                httpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

            return httpBinding;
        }

        /// <summary>
        /// Uses transport security for https and message security for plain http. Unlike the basic
        /// binding, it also sets the receive timeout to the send timeout.
        /// </summary>
        protected WSHttpBinding CreateWsHttpBinding(bool useSSL, TimeSpan sendTimeOut)
        {
            var wsHttpBinding = new WSHttpBinding(useSSL ? SecurityMode.Transport : SecurityMode.Message);

            wsHttpBinding.SendTimeout = sendTimeOut;
            wsHttpBinding.OpenTimeout = TimeSpan.FromSeconds(5);
            wsHttpBinding.CloseTimeout = TimeSpan.FromSeconds(5);
            wsHttpBinding.ReceiveTimeout = sendTimeOut;
            wsHttpBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            wsHttpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            wsHttpBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            wsHttpBinding.ReaderQuotas.MaxDepth = int.MaxValue;
            wsHttpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            wsHttpBinding.MaxReceivedMessageSize = int.MaxValue;
            wsHttpBinding.MaxBufferPoolSize = int.MaxValue;

            if (!string.IsNullOrEmpty(BearerToken))
                wsHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

            return wsHttpBinding;
        }

        /// <summary>
        /// Builds a custom binding with binary encoding over HTTP or HTTPS, using Negotiate
        /// authentication and no limits on size. This builder does not check the bearer token.
        /// </summary>
        protected CustomBinding CreateBinaryHttpBinding(bool useSSL, TimeSpan sendTimeOut)
        {
            var bindingElements = new BindingElementCollection();
            HttpTransportBindingElement httpBindingElement;

            if (useSSL)
            {
                httpBindingElement = new HttpsTransportBindingElement();
            }
            else
            {
                httpBindingElement = new HttpTransportBindingElement();
            }

            //Add binding elements.
            var binaryMsgEncodingBindingElement = new BinaryMessageEncodingBindingElement();
            binaryMsgEncodingBindingElement.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            binaryMsgEncodingBindingElement.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binaryMsgEncodingBindingElement.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            binaryMsgEncodingBindingElement.ReaderQuotas.MaxDepth = int.MaxValue;
            binaryMsgEncodingBindingElement.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            bindingElements.Add(binaryMsgEncodingBindingElement);

            httpBindingElement.AuthenticationScheme =
                System.Net.AuthenticationSchemes.Negotiate;
            //Allow large size documents.
            httpBindingElement.MaxReceivedMessageSize = int.MaxValue;
            httpBindingElement.MaxBufferPoolSize = int.MaxValue;
            // The transport element is added last, because a CustomBinding requires the transport
            // at the bottom of its element stack.
            bindingElements.Add(httpBindingElement);

            var customBinding = new CustomBinding(bindingElements);

            customBinding.SendTimeout = sendTimeOut;
            customBinding.OpenTimeout = TimeSpan.FromSeconds(5);
            customBinding.CloseTimeout = TimeSpan.FromSeconds(5);
            customBinding.ReceiveTimeout = sendTimeOut;
            return customBinding;
        }

        /// <summary>
        /// anonym comes from the "net.tcpa" tag. Without it, the default constructor keeps
        /// NetTcpBinding's default security.
        /// </summary>
        protected NetTcpBinding CreateNetTcpBinding(TimeSpan sendTimeOut, bool anonym)
        {
            // Windows NetTcpBinding requires Security.Mode parameter
            // .Transport – uses Transport Security to ensure that messages are protected. 
            // The default settings for this mode use Windows to provide mutual authentication and message integrity and confidentiality.
            // .Message – uses Message Security to ensure that messages are protected. 
            // The default settings for this mode use X.509 certificates for client authentication and Windows credentials for service authentication. 
            NetTcpBinding tcpBinding;
            if (anonym)
                tcpBinding = new NetTcpBinding(SecurityMode.Transport);
            else
                tcpBinding = new NetTcpBinding();

            tcpBinding.SendTimeout = sendTimeOut;
            tcpBinding.OpenTimeout = TimeSpan.FromSeconds(5);
            tcpBinding.CloseTimeout = TimeSpan.FromSeconds(5);
            tcpBinding.ReceiveTimeout = sendTimeOut;
            tcpBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            tcpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            tcpBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            tcpBinding.ReaderQuotas.MaxDepth = int.MaxValue;
            tcpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            tcpBinding.MaxReceivedMessageSize = int.MaxValue;
            tcpBinding.MaxBufferPoolSize = int.MaxValue;

            if (anonym)
            {
                // In anonymous mode the transport layer asks the client for no credential.
                tcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                tcpBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
            }

            return tcpBinding;
        }

        /// <summary>
        /// Named pipe with transport security and the same 5-second open and close timeouts. No
        /// receive timeout is set here, so the binding's default applies.
        /// </summary>
        protected NetNamedPipeBinding CreateNetNamedPipeBinding(TimeSpan sendTimeOut)
        {
            var nnpBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport);

            nnpBinding.SendTimeout = sendTimeOut;
            nnpBinding.OpenTimeout = TimeSpan.FromSeconds(5);
            nnpBinding.CloseTimeout = TimeSpan.FromSeconds(5);
            nnpBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            nnpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue; // Default 16384
            nnpBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue; // Default 4096
            nnpBinding.ReaderQuotas.MaxDepth = int.MaxValue;
            nnpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue; // Default 8192
            nnpBinding.MaxReceivedMessageSize = int.MaxValue;
            nnpBinding.MaxBufferPoolSize = int.MaxValue;
            // Streamed mode avoids buffering a whole message in memory; MaxReceivedMessageSize
            // still caps the total size.
            nnpBinding.TransferMode = TransferMode.Streamed;

            return nnpBinding;
        }

        /// <summary>
        /// Has the signature of a communication object's Faulted event handler. It only logs the
        /// fault with the caller id and does not recreate anything.
        /// </summary>
        protected void WcfProxy_Faulted(object sender, EventArgs e)
        {
            Extensions.ErrorFunc(_log, () => $"{callerId,11}: Wcf channel faulted");
        }
    }
}
