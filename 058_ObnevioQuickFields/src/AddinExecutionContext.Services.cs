using System;

namespace Obnevio.QuickFields
{
    public sealed partial class AddinExecutionContext
    {
        /// <summary>
        /// The context itself, the item the add-in runs for and the execution properties answer their own types;
        /// any other service comes from the provider the add-in manager handed in.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType.IsInstanceOfType(this))
                return this;
            if (addInContextItem != null && serviceType.IsInstanceOfType(addInContextItem))
                return addInContextItem;
            if (configuration != null && serviceType.IsInstanceOfType(configuration))
                return configuration;
            return provider != null ? provider.GetService(serviceType) : null;
        }
    }
}
