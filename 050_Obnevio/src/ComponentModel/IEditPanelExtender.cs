namespace Obnevio.ComponentModel
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Provides methods that allow the initialization and uninitialization of a <see cref="IEditPanelExtender" /> object.
    /// </summary>
    public interface IEditPanelExtender
    {
        /// <summary>
        /// Causes the <see cref="IEditPanelExtender" /> object to perform any initialization.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="provider">The provider.</param>
        void InitializeContext(ITypeDescriptorContext context, IServiceProvider provider);

        /// <summary>
        /// Causes the <see cref="IEditPanelExtender" /> object to perform any uninitialization.
        /// </summary>
        void UninitializeContext();
    }
}
