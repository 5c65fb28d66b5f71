using System;
using System.Collections.ObjectModel;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace Obnevio.QuickFields.Agent.Services.Descriptions
{
    /// <summary>
    /// Keeps the local management services local: each endpoint must be a named pipe, or (where the runtime has
    /// no named pipes, as Mono) an address on this machine's loopback host. Any other endpoint stops the host from
    /// opening.
    /// </summary>
    public class PipeOnlyEndpointValidator : IServiceBehavior
    {
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ServiceEndpoint endpoint in serviceDescription.Endpoints)
            {
                Uri address = endpoint.Address.Uri;
                bool pipe = string.Equals(address.Scheme, Uri.UriSchemeNetPipe, StringComparison.OrdinalIgnoreCase);
                IPAddress ip;
                bool loopback = address.IsLoopback || (IPAddress.TryParse(address.Host, out ip) && IPAddress.IsLoopback(ip));
                if (!pipe && !loopback)
                {
                    throw new InvalidOperationException(string.Format("The endpoint {0} of {1} is not local: only named pipe or loopback endpoints are allowed.", address, serviceDescription.Name));
                }
            }
        }
    }
}
