using Obnevio.QuickFields.ComponentModel.Design;
namespace Obnevio.QuickFields
{
    /// <summary>
    /// A <see cref="EdocViewerBase"/> optimized around a viewer that has a
    /// native component. 
    /// </summary>
    public abstract class NativeHostViewerBase : EdocViewerBase
    {
        /// <summary>
        /// True by default. Subclasses clear it through SupportsExternalHosting to report
        /// NativeHost only.
        /// </summary>
        private bool supportsExternalHosting = true;

        /// <summary>
        /// Gets the supported hosting methods of the viewer.
        /// </summary>
        public override EdocViewerHostMethods SupportedHostingMethods
        {
            get
            {
                // External is added to NativeHost only while external hosting is supported.
                return this.supportsExternalHosting ? EdocViewerHostMethods.External | EdocViewerHostMethods.NativeHost : EdocViewerHostMethods.NativeHost;
            }
        }

        /// <summary>
        /// Gets the preferred hosting method for the viewer.
        /// </summary>
        public override EdocViewerHostMethods PerferedHostingMethod
        {
            // Native hosting is always preferred, even when external hosting is supported.
            get { return EdocViewerHostMethods.NativeHost; }
        }

        /// <summary>
        /// Gets a value indicating whether the viewer supports external hosting.
        /// </summary>
        protected virtual bool SupportsExternalHosting
        {
            get { return this.supportsExternalHosting; }
            set { this.supportsExternalHosting = value; }
        }
    }
}
