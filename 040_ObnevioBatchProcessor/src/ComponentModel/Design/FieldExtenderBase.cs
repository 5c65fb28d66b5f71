using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Base class for extender classes that extend the design-time support for the Obnevio Batch Processor CNG.
    /// </summary>
    public abstract class FieldExtenderBase : IEditPanelExtender
    {
        #region IEditPanelExtender Members

        void IEditPanelExtender.InitializeContext(ITypeDescriptorContext context, IServiceProvider provider)
        {
            this.context = context;
            this.provider = provider;
            OnInitializeContext();
        }

        void IEditPanelExtender.UninitializeContext()
        {
            // OnUninitializeContext runs while context and provider are still set, and they are
            // cleared only afterwards.
            OnUninitializeContext();
            context = null;
            provider = null;
        }

        #endregion

        #region Work methods

        /// <summary>
        /// Called when InitializeContext is called.
        /// </summary>
        protected virtual void OnInitializeContext()
        {
        }

        /// <summary>
        /// Called when UninitializeContext is called.
        /// </summary>
        protected virtual void OnUninitializeContext()
        {
        }

        /// <summary>
        /// Attempts to get a requested service from the specified providers. This protected
        /// method will attempt the following:
        /// 
        /// 1. If you have specified a service provider to get services from using InitializeContext,
        ///    get the service from that
        ///    
        /// 2. If an ITypeDescriptorContext was specified and the ITypeDescriptorContext.GetService()
        ///    returns a valid object, get the service from that
        /// </summary>
        /// <typeparam name="T">The service's Type</typeparam>
        /// <returns>A service of type T, or null.</returns>
        protected virtual T GetService<T>()
        {
            object obj = null;
            Type type = typeof(T);
            // The provider given at initialization takes precedence; the context is asked only
            // when the provider is absent or returns null.
            if (provider != null)
            {
                obj = provider.GetService(type); ;
            }

            if (obj == null && context != null)
            {
                obj = context.GetService(type);
            }

            // When neither source yields a service, this returns null for reference types; for a
            // value type T the null cast throws.
            return (T)obj;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the current context of this edit panel.
        /// </summary>
        protected virtual ITypeDescriptorContext Context
        {
            get
            {
                return context;
            }
        }

        /// <summary>
        /// Returns the current service provider of this edit panel.
        /// </summary>
        protected virtual IServiceProvider Provider
        {
            get
            {
                return provider;
            }
        }

        /// <summary>
        /// Returns whether the current context is a session item.
        /// </summary>
        protected virtual bool IsSessionItem
        {
            get
            {
                return context != null && (context.Instance is ISessionItem);
            }
        }

        /// <summary>
        /// Returns whether the current context is a configuration item.
        /// </summary>
        protected virtual bool IsConfigurationItem
        {
            get
            {
                // A configuration item is a session item that is not a revision item; it and
                // IsRevisionItem never hold at once.
                return context != null && (context.Instance is ISessionItem) && !(context.Instance is IRevisionItem);
            }
        }

        /// <summary>
        /// Returns whether the current context is a revision item.
        /// </summary>
        protected virtual bool IsRevisionItem
        {
            get
            {
                return context != null && (context.Instance is ISessionItem) && (context.Instance is IRevisionItem);
            }
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// The ITypeDescriptorContext currently associated with this node.
        /// </summary>
        private ITypeDescriptorContext context;

        /// <summary>
        /// The service provider for this edit panel service.
        /// </summary>
        private IServiceProvider provider;

        #endregion
    }
}
