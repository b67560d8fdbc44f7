using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using log4net;

namespace cyroRel.API
{
    /// <summary>
    /// The WCF endpoint behaviour WcfProxy adds: it sends the bearer token (HTTP "Authorization: Bearer ...") and the
    /// impersonated user ("X-Impersonation", as the Core API names that header) with every request. The factory variant
    /// reads them per channel from the CyroRelUserContext extension that WcfProxy.AddCyroRelUserContext adds; the
    /// client variant carries them itself.
    /// </summary>
    public class CyroRelUserEndpointBehavior : IEndpointBehavior
    {
        public const string ImpersonationHeader = "X-Impersonation";

        private readonly bool _fromChannelContext;
        private readonly string _bearer;
        private readonly string _impersonationUser;

        private CyroRelUserEndpointBehavior(bool fromChannelContext, string bearer, string impersonationUser)
        {
            _fromChannelContext = fromChannelContext;
            _bearer = bearer;
            _impersonationUser = impersonationUser;
        }

        /// <summary>For a shared ChannelFactory: token and user come from each channel's CyroRelUserContext.</summary>
        public static CyroRelUserEndpointBehavior CreateForFactory() => new CyroRelUserEndpointBehavior(true, null, null);

        /// <summary>For one ClientBase: the behaviour carries the token and user itself.</summary>
        public static CyroRelUserEndpointBehavior CreateForClient(string bearer, string impersonationUser) => new CyroRelUserEndpointBehavior(false, bearer, impersonationUser);

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }
        public void Validate(ServiceEndpoint endpoint) { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.ClientMessageInspectors.Add(new Inspector(this));
        }

        private sealed class Inspector : IClientMessageInspector
        {
            private readonly CyroRelUserEndpointBehavior _owner;
            public Inspector(CyroRelUserEndpointBehavior owner) { _owner = owner; }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                string bearer = _owner._bearer, user = _owner._impersonationUser;
                if (_owner._fromChannelContext)
                {
                    var context = channel?.Extensions.Find<CyroRelUserContext>();
                    bearer = context?.BearerToken;
                    user = context?.ImpersonateUserName;
                }
                if (string.IsNullOrEmpty(bearer) && string.IsNullOrEmpty(user))
                    return null;

                if (!request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out var value) || value is not HttpRequestMessageProperty http)
                {
                    http = new HttpRequestMessageProperty();
                    request.Properties[HttpRequestMessageProperty.Name] = http;
                }
                if (!string.IsNullOrEmpty(bearer))
                    http.Headers[HttpRequestHeader.Authorization] = "Bearer " + bearer;
                if (!string.IsNullOrEmpty(user))
                    http.Headers[ImpersonationHeader] = user;
                return null;
            }

            public void AfterReceiveReply(ref Message reply, object correlationState) { }
        }
    }
}
