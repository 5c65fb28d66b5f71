using System;
using System.ComponentModel;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Pairs a container, an instance and a property descriptor for type converters and UI type
    /// editors, and resolves services from three possible sources.
    /// </summary>
    public class TypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
    {
        private IContainer container;
        private object instance;
        private PropertyDescriptor propertyDescriptor;
        private IServiceProvider serviceProvider;

        /// <summary>
        /// Create a new TypeDescriptorContext instance
        /// </summary>
        /// <param name="container">Container object</param>
        /// <param name="instance">Instance</param>
        /// <param name="propertyDescriptor">Property descriptor</param>
        public TypeDescriptorContext(IContainer container, object instance, PropertyDescriptor propertyDescriptor)
        {
            this.container = container;
            this.instance = instance;
            this.propertyDescriptor = propertyDescriptor;
        }

        /// <summary>
        /// Optional. When set, this provider is asked first in GetService.
        /// </summary>
        public IServiceProvider ServiceProvider
        {
            get
            {
                return serviceProvider;
            }
            set
            {
                serviceProvider = value;
            }
        }

        #region ITypeDescriptorContext Members

        /// <summary>
        /// Gets the container representing this System.ComponentModel.TypeDescriptor request
        /// </summary>
        public IContainer Container
        {
            get
            {
                return this.container;
            }
        }
        /// <summary>
        /// Gets the object that is connected with this type descriptor request
        /// </summary>
        public object Instance
        {
            get
            {
                return this.instance;
            }
        }

        /// <summary>
        /// Raises the ComponentChanged event for this type descriptor request
        /// </summary>
        public void OnComponentChanged()
        {
        }

        /// <summary>
        /// Raises the ComponentChanging event for this type descriptor request
        /// </summary>
        /// <returns>true if this component can be changed, otherwise false</returns>
        public bool OnComponentChanging()
        {
            // Always allows the change and raises no events; OnComponentChanged likewise does
            // nothing.
            return true;
        }

        /// <summary>
        /// Gets the property descriptor that is connected with this type descriptor request
        /// </summary>
        public System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return this.propertyDescriptor;
            }
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Gets the service object of the specified type
        /// </summary>
        /// <param name="serviceType">The type of object to retrieve</param>
        /// <returns>A service object of the specified type, or null if there is no service object of that type</returns>
        public object GetService(Type serviceType)
        {
            // Lookup order is the assigned ServiceProvider, then the instance if it is an
            // IServiceProvider, then the container if it is one. The first non-null result wins,
            // and null comes back only when all three miss or are absent.
            object service = null;

            //first use the provided serviceProvider (serviceProvider of designer)
            if (serviceProvider != null)
            {
                service = serviceProvider.GetService(serviceType);
            }

            if (service != null)
            {
                return service;
            }

            //secondly, get the service that is in the instance
            IServiceProvider instanceServiceProvider = instance as IServiceProvider;
            if (instanceServiceProvider != null)
            {
                service = instanceServiceProvider.GetService(serviceType);
            }

            if (service != null)
            {
                return service;
            }

            //finally, find the service from the container of instance
            instanceServiceProvider = this.container as IServiceProvider;
            if (instanceServiceProvider != null)
            {
                service = instanceServiceProvider.GetService(serviceType);
            }

            if (service != null)
            {
                return service;
            }

            return null;
        }

        #endregion
    }
}
