/*
 * Implements a service container backed by one dictionary keyed by service type, falling back to
 * an optional parent provider for types it cannot resolve. Callbacks registered through AddService
 * run lazily on the first GetService call, and their result replaces the callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace Obnevio.Metadata.ComponentModel
{
    public class ObnevioServiceContainer : IServiceContainer
    {
        private IServiceProvider parent;
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        public ObnevioServiceContainer()
        {
            this.parent = null;
        }

        public ObnevioServiceContainer(IServiceProvider parent)
        {
            this.parent = parent;
        }

        public IServiceProvider Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>
        /// Exposes the live dictionary, so entries added or removed through it bypass the
        /// AddService rules.
        /// </summary>
        public IDictionary<Type, object> Services
        {
            get { return this.services; }
        }

        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            object result = null;

            if (this.services.ContainsKey(serviceType))
            {
                result = this.services[serviceType];
            }

            // For example, a callback returning null leaves null in the dictionary, so later calls
            // skip the callback and go straight to the parent.
            if (result != null && result is ServiceCreatorCallback)
            {
                result = (result as ServiceCreatorCallback).Invoke(this, serviceType);
                this.services[serviceType] = result;
            }

            if (result == null && this.Parent != null)
            {
                result = this.Parent.GetService(serviceType);
            }

            return result;
        }

        #endregion

        #region IServiceContainer Members

        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            this.AddService(serviceType, callback);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            // A callback is added only when the type is absent; an existing instance or callback
            // for that type is kept.
            if (!this.services.ContainsKey(serviceType))
            {
                this.services.Add(serviceType, callback);
            }
        }

        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            this.AddService(serviceType, serviceInstance);
        }

        public void AddService(Type serviceType, object serviceInstance)
        {
            // An instance, unlike a callback, replaces whatever is registered, including a pending
            // callback.
            if (!this.services.ContainsKey(serviceType))
            {
                this.services.Add(serviceType, serviceInstance);
            }
            else
            {
                this.services[serviceType] = serviceInstance;
            }
        }

        public void RemoveService(Type serviceType, bool promote)
        {
            this.RemoveService(serviceType);
        }

        public void RemoveService(Type serviceType)
        {
            // Removing a type that is not registered does nothing.
            services.Remove(serviceType);
        }

        #endregion

    }
}
