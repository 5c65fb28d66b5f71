using Obnevio.Configuration;
using System;
using System.Collections.Generic;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Defines a context for Quick Fields add-ins.
    /// </summary>
    public sealed partial class AddinExecutionContext : IServiceProvider
    {
        private AddInExecutionSource executionSource;
        private object addInContextItem;
        private IServiceProvider provider;
        private string addinInvokeMethod;
        private TypeConfigurationFile configuration;
        private IDictionary<string, object> properties;

        /// <summary>
        /// The dictionary is stored by reference, so Properties exposes the caller's own dictionary
        /// and changes made through it are visible to both sides.
        /// </summary>
        internal AddinExecutionContext(IDictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// Gets a dictionary containing add-in properties.
        /// </summary>
        public IDictionary<string, object> Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Gets the source of the add-in execution.
        /// </summary>
        public AddInExecutionSource ExecutionSource
        {
            get { return executionSource; }
            // Setters are internal, so add-ins can read the context but only this assembly can
            // fill it in.
            internal set { executionSource = value; }
        }

        /// <summary>
        /// Gets the add-in context item (if any).
        /// </summary>
        public object AddInContextItem
        {
            get { return addInContextItem; }
            internal set { addInContextItem = value; }
        }

        /// <summary>
        /// Gets the provider that can be used to requesting services for the add-in.
        /// </summary>
        public IServiceProvider Provider
        {
            get { return provider; }
            internal set { provider = value; }
        }

        /// <summary>
        /// Gets the method of the Quick Fields add-in being invoked.
        /// </summary>
        public string AddInInvokeMethod
        {
            get { return addinInvokeMethod; }
            internal set { addinInvokeMethod = value; }
        }

        /// <summary>
        /// Gets the type configuration file associated with the add-in type being invoked.
        /// </summary>
        public TypeConfigurationFile Configuration
        {
            get { return configuration; }
            internal set { configuration = value; }
        }

        /// <summary>
        /// Gets a service from the service provider (current session).
        /// </summary>
        /// <typeparam name="T">The type of service to request.</typeparam>
        /// <returns>The service requested (if available).</returns>
        public T GetService<T>()
        {
           // Goes through the explicit IServiceProvider implementation; the cast throws when the
           // service is non-null and not a T, and a null result for a value-type T also throws.
           return (T)((IServiceProvider)this).GetService(typeof(T));
        }

        /// <summary>
        /// Verifies if the context contains execution source.
        /// </summary>
        /// <param name="source">The source flags to test.</param>
        /// <returns>If the execution source contains all of the flags.</returns>
        public bool HasExecutionSource(AddInExecutionSource source)
        {
            // Requires every flag in source; passing no flags at all always returns true.
            return (this.executionSource & source) == source;
        }
    }
}
