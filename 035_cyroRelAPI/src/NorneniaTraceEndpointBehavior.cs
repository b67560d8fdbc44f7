/*
 * Adds a client message inspector to a WCF endpoint. The inspector logs each outgoing request's
 * action and target address at Info level, then logs the elapsed milliseconds when the reply
 * arrives. The action and a started stopwatch travel from BeforeSendRequest to AfterReceiveReply
 * as the correlation state, so the calls share no fields. Only the client hook does anything; the
 * service-side, binding and validation hooks are empty.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using log4net;

namespace cyroRel.API
{
    /// <summary>Logs each WCF request action and the reply time (WCFTracingEnabled).</summary>
    public class NorneniaTraceEndpointBehavior : IEndpointBehavior
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.API.WcfTrace");

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }
        public void Validate(ServiceEndpoint endpoint) { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // A null endpoint address leaves the target blank in the log line.
            clientRuntime.ClientMessageInspectors.Add(new Inspector(endpoint.Address?.Uri));
        }

        private sealed class Inspector : IClientMessageInspector
        {
            private readonly Uri _address;
            public Inspector(Uri address) { _address = address; }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                var action = request.Headers.Action;
                _log.Info($"WCF request {action} to {_address}");
                // WCF hands this tuple back unchanged with the matching reply.
                return (action, Stopwatch.StartNew());
            }

            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
                // Anything other than that tuple is skipped silently. Fault replies are tagged so
                // failures show up with their timing.
                if (correlationState is ValueTuple<string, Stopwatch> state)
                    _log.Info($"WCF reply for {state.Item1} after {state.Item2.ElapsedMilliseconds} ms{(reply.IsFault ? " (fault)" : "")}");
            }
        }
    }
}
