using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Obnevio.DistributedProcessing.Common.Logging;

namespace Obnevio.DistributedComputingCluster.Common.Communication
{
    /// <summary>
    /// Service behavior that logs, for each incoming call, the action and the remote address of
    /// the caller.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CallerInfoCustomBehaviorAttribute : Attribute, IServiceBehavior
    {
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Only ChannelDispatcher exposes endpoints. Other dispatcher types are skipped.
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                ChannelDispatcher channelDispatcher = channelDispatcherBase as ChannelDispatcher;
                if (channelDispatcher == null)
                {
                    continue;
                }
                foreach (EndpointDispatcher endpointDispatcher in channelDispatcher.Endpoints)
                {
                    // Each endpoint gets its own inspector, which logs under the service's type.
                    endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new CallerInfoMessageInspector(serviceDescription.ServiceType));
                }
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        private class CallerInfoMessageInspector : IDispatchMessageInspector
        {
            private readonly ClassLogWriter2 logWriter;

            public CallerInfoMessageInspector(Type serviceType)
            {
                this.logWriter = new ClassLogWriter2(serviceType);
            }

            public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
            {
                object property;
                // Transports that report the caller add this property, and it is logged as
                // "address:port". Without the property, the caller is logged as "unknown".
                string caller = request.Properties.TryGetValue(RemoteEndpointMessageProperty.Name, out property)
                    ? string.Format("{0}:{1}", ((RemoteEndpointMessageProperty)property).Address, ((RemoteEndpointMessageProperty)property).Port)
                    : "unknown";
                // The call is logged on receipt, before the operation runs, so the outcome is
                // always Success at Debug level.
                this.logWriter.WriteGeneralEvent(request.Headers.Action, EventOutcome.Success, "Called by " + caller, EventLevel.Debug);
                // No correlation state is needed because BeforeSendReply does nothing.
                return null;
            }

            public void BeforeSendReply(ref Message reply, object correlationState)
            {
            }
        }
    }
}
