using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Contains a collection of global services available to a designer or component.
    /// </summary>
    public class ServiceContainer : IServiceProvider, IServiceContainer
    {
        private IServiceProvider? parent;
        /// <summary>
        /// Each value is either a service instance, a ServiceCreatorCallback awaiting first use, or
        /// null. A null entry behaves like a missing one and defers to the parent.
        /// </summary>
        private Dictionary<Type, object?> services = new Dictionary<Type, object?>();

        /// <summary>Initializes a new instance of the <see cref="ServiceContainer"/> class.</summary>
        public ServiceContainer()
        {
            parent = null;
        }

        /// <summary>Initializes a new instance of the <see cref="ServiceContainer"/> class.</summary>
        /// <param name="parent">An <see cref="IServiceProvider"/> that provides services for the <see cref="ServiceContainer"/>.</param>
        public ServiceContainer(IServiceProvider? parent)
        {
            this.parent = parent;
        }

        /// <summary>Gets or sets the <see cref="IServiceProvider"/> that provides services for the <see cref="ServiceContainer"/>.</summary>
        /// <returns>The <see cref="IServiceProvider"/> that provides services for this <see cref="ServiceContainer"/>.</returns>
        public IServiceProvider? Parent
        {
            get
            {
                return parent;
            }

            set
            {
                parent = value;
            }
        }

        /// <summary>Gets the services the container encapsulates.</summary>
        /// <returns>An <see cref="IDictionary{Type, Object}"/> that contains the services.</returns>
        public IDictionary<Type, object?> Services { get { return services; } }

        /// <summary>Returns an object that represents a service provided by the <see cref="ServiceContainer"/> or by its associated <see cref="IServiceProvider"/>.</summary>
        /// <param name="serviceType">The <see cref="Type"/> of service object to retrieve.</param>
        /// <returns>An <see cref="Object"/> that represents a service provided by the <see cref="ServiceContainer"/>. -or- If no service object is in the <see cref="ServiceContainer"/> or the <see cref="Parent"/> is a null reference (Nothing in Visual Basic), this method also returns a null reference (Nothing).</returns>
        public object? GetService(Type serviceType)
        {
            // try to get from 'this.services'
            object? serviceObject = null;
            // A null serviceType throws ArgumentNullException from the dictionary.
            if (services.ContainsKey(serviceType))
            {
                serviceObject = services[serviceType];
            }
            // The callback runs on the first request and its result replaces it, so creation
            // happens once per container. If it returns null, the entry stays null and later
            // requests go to the parent without calling it again.
            if (serviceObject != null && serviceObject is ServiceCreatorCallback)
            {
                // The callback receives this container, not the parent, as its provider.
                serviceObject = (serviceObject as ServiceCreatorCallback)?.Invoke(this, serviceType);
                services[serviceType] = serviceObject;
            }

            // if not found in 'this.services', ask the parent
            if (serviceObject == null)
            {
                // Parent is read once, so the lookup uses a single parent even if the property
                // changes meanwhile.
                var p = Parent;
                if (p != null)
                {
                    serviceObject = p.GetService(serviceType);
                }
            }

            return serviceObject;
        }

        /// <summary>Adds the specified service to the service container using the specified callback.</summary>
        /// <param name="serviceType">The <see cref="Type"/> of service to add. </param>
        /// <param name="callback">A callback object that is used to create the service. This allows a service to be declared as available, but delays the creation of the object until the service is requested.</param>
        /// <param name="promote">true to promote this request to any parent service containers; otherwise, false. </param>
        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            // promote is ignored, so parent containers are never modified.
            AddService(serviceType, callback);
        }

        /// <summary>Adds the specified service to the service container using the specified callback.</summary>
        /// <param name="serviceType">The <see cref="Type"/> of service to add. </param>
        /// <param name="callback">A callback object that is used to create the service. This allows a service to be declared as available, but delays the creation of the object until the service is requested.</param>
        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            // A callback never replaces an existing entry, whether instance or callback. An
            // instance registration does replace one.
            if (!services.ContainsKey(serviceType))
            {
                services.Add(serviceType, callback);
            }
        }

        /// <summary>Adds the specified service to the service container, and optionally, promotes the service to the parent service container.</summary>
        /// <param name="serviceType">The <see cref="Type"/> of service to add. </param>
        /// <param name="serviceInstance">An instance of the service type to add. This object must implement or inherit from the type in the <paramref name="serviceType"/> parameter. </param>
        /// <param name="promote">true to promote this request to any parent service containers; otherwise, false. </param>
        public void AddService(Type serviceType, object? serviceInstance, bool promote)
        {
            // promote is ignored here as well.
            AddService(serviceType, serviceInstance);
        }

        /// <summary>Adds the specified service to the service container.</summary>
        /// <param name="serviceType">The <see cref="Type"/> of the service to add. </param>
        /// <param name="serviceInstance">An instance of the service type to add. This object must implement or inherit from the type indicated by the <paramref name="serviceType"/> parameter. </param>
        public void AddService(Type serviceType, object? serviceInstance)
        {
            // This overwrites any pending callback. Storing null makes lookups fall through to the
            // parent.
            services[serviceType] = serviceInstance;
        }

        /// <summary>Removes the specified service type from the service container.</summary>
        /// <param name="serviceType">The <see cref="Type"/> of service to remove. </param>
        /// <param name="promote">true to promote this request to any parent service containers; otherwise, false. </param>
        public void RemoveService(Type serviceType, bool promote)
        {
            RemoveService(serviceType);
        }

        /// <summary>Removes the specified service type from the service container.</summary>
        /// <param name="serviceType">The <see cref="Type"/> of service to remove.</param>
        public void RemoveService(Type serviceType)
        {
            // Only the local entry is removed; a service of the same type in the parent stays
            // reachable through GetService.
            services.Remove(serviceType);
        }
    }
}
