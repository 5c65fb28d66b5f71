using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;

namespace Obnevio.QuickFields.Agent
{
    /// <summary>
    /// A channel factory whose endpoint is read from the console's own config file
    /// (Obnevio.QuickFields.Agent.Console.dll.config) rather than the host program's: the client endpoint of that
    /// name with its net.tcp or named-pipe binding configuration. <paramref name="secured"/> asks for Windows
    /// transport security.
    /// </summary>
    public class CustomClientChannel<T> : ChannelFactory<T>
    {
        /// <summary>
        /// The endpoint is looked up twice, once for the binding and once for the address, and each
        /// lookup opens the config file again. A name with no client endpoint throws
        /// InvalidOperationException before the factory exists.
        /// </summary>
        public CustomClientChannel(string endpointConfigurationName, string configFile, bool secured)
            : base(CreateBinding(FindEndpoint(endpointConfigurationName, configFile), configFile, secured), new EndpointAddress(FindEndpoint(endpointConfigurationName, configFile).Address))
        {
            // This must come after the base constructor, because the endpoint and its contract
            // exist only from then on.
            Obnevio.KnownTypesSerializerBehavior.Apply(this.Endpoint.Contract);
        }

        /// <summary>
        /// True when the agent is on this machine (a named pipe or a loopback address).
        /// </summary>
        public bool IsLocalConnection
        {
            get
            {
                Uri uri = this.Endpoint.Address.Uri;
                // A pipe address counts as local whatever host it names. Any other address counts
                // only with a loopback host, so the machine's own name is not local.
                return uri.Scheme == Uri.UriSchemeNetPipe || uri.IsLoopback;
            }
        }

        static ServiceModelSectionGroup Section(string configFile)
        {
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap() { ExeConfigFilename = configFile };
            System.Configuration.Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            return ServiceModelSectionGroup.GetSectionGroup(configuration);
        }

        static ChannelEndpointElement FindEndpoint(string name, string configFile)
        {
            foreach (ChannelEndpointElement endpoint in Section(configFile).Client.Endpoints)
            {
                // The first endpoint with the name wins when the file holds several.
                if (endpoint.Name == name)
                {
                    return endpoint;
                }
            }
            throw new InvalidOperationException(string.Format("No client endpoint '{0}' in {1}.", name, configFile));
        }

        static Binding CreateBinding(ChannelEndpointElement endpoint, string configFile, bool secured)
        {
            BindingCollectionElement bindings = Section(configFile).Bindings[endpoint.Binding];
            Binding binding = null;
            foreach (IBindingConfigurationElement element in bindings.ConfiguredBindings)
            {
                // Names are compared case-sensitively, and the last configured binding with the
                // endpoint's name wins. With no match the binding type is used with its defaults.
                if (element.Name == endpoint.BindingConfiguration)
                {
                    binding = (Binding)Activator.CreateInstance(bindings.BindingType);
                    element.ApplyConfiguration(binding);
                }
            }
            if (binding == null)
            {
                binding = (Binding)Activator.CreateInstance(bindings.BindingType);
            }
            // Only a net.tcp binding has its security set here, and that replaces whatever the
            // config file gave it. A named-pipe binding keeps its configured security whatever
            // secured says.
            NetTcpBinding tcp = binding as NetTcpBinding;
            if (tcp != null)
            {
                tcp.Security.Mode = secured ? SecurityMode.Transport : SecurityMode.None;
                tcp.Security.Transport.ClientCredentialType = secured ? TcpClientCredentialType.Windows : TcpClientCredentialType.None;
            }
            return binding;
        }
    }
}
