using System;
using System.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>A plain <see cref="ITypeDescriptorContext"/> for calling type converters of an object's properties.</summary>
    public class TypeDescriptorContext : ITypeDescriptorContext
    {
        public TypeDescriptorContext(IContainer container, object instance, PropertyDescriptor propertyDescriptor)
        {
            Container = container;
            Instance = instance;
            PropertyDescriptor = propertyDescriptor;
        }

        public IContainer Container { get; private set; }
        public object Instance { get; private set; }
        public PropertyDescriptor PropertyDescriptor { get; private set; }

        /// <summary>
        /// Changes are always allowed and no one is notified.
        /// </summary>
        public bool OnComponentChanging()
        {
            return true;
        }

        public void OnComponentChanged()
        {
        }

        public object GetService(Type serviceType)
        {
            // Returns the instance only when it is of the requested type; there is no other
            // service lookup. Example: GetService(typeof(IComponent)) gives the instance if it is
            // a component.
            return serviceType.IsInstanceOfType(Instance) ? Instance : null;
        }
    }
}
