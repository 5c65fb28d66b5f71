using System;
using System.Collections.Generic;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Provides a simple service provider used to host services.
    /// </summary>
    public class ServiceProvider : IServiceProvider
    {
        /// <summary>
        /// There is no parent and no callback support; GetService returns exactly what was
        /// registered.
        /// </summary>
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>Registers a service with this provider.</summary>
        /// <param name="serviceType">The type of the service to register.</param>
        /// <param name="service">Service instance. Must implement or inherit from the type that is passed to the <paramref name="serviceType"/> parameter.</param>
        public void RegisterService(Type serviceType, object service)
        {
            // Registering a type again replaces the earlier instance.
            services[serviceType] = service;
        }

        /// <summary>Unregisters a service from the service provider.</summary>
        /// <param name="serviceType">The type of service to register.</param>
        public void UnregisterService(Type serviceType)
        {
            // Removing a type that was never registered does nothing.
            services.Remove(serviceType);
        }

        /// <summary>Determines whether a service is provided.</summary>
        /// <returns>true if the service has been registered; otherwise, false.</returns>
        /// <param name="serviceType">Type of the service to check for.</param>
        public bool IsServiceProvided(Type serviceType)
        {
            return services.ContainsKey(serviceType);
        }

        /// <summary>Provides a mechanism for retrieving a service object; that is, an object that provides custom support to other objects.</summary>
        /// <returns>A service object of type <paramref name="serviceType"/>. -or- null if there is no service object of type <paramref name="serviceType"/>.</returns>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        public object? GetService(Type serviceType)
        {
            // A registered null looks the same as a missing service here; IsServiceProvided tells
            // them apart. A null serviceType throws ArgumentNullException.
            if (services.ContainsKey(serviceType))
            {
                return services[serviceType];
            }

            return null;
        }
    }
}
