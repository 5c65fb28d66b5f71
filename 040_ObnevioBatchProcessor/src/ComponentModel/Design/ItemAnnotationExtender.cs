using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// An item annotation extender adds annotations to the item.
    /// </summary>
    public abstract class ItemAnnotationExtender : IItemAnnotationExtender
    {
        /// <summary>
        /// Sets up the annotations for a particular item.
        /// </summary>
        /// <param name="itemToShow">The item to set up annotations to.</param>
        /// <returns>returns a set of annotations</returns>
        public abstract BPAnnotationCollection RequestAnnotations(ISessionItem itemToShow, BPItemDesigner itemDesigner);
    }
}
