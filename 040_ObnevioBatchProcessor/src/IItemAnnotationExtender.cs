using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Extender for a BPItemDesigner allowing it to request annotations
    /// for a particular item.
    /// </summary>
    public interface IItemAnnotationExtender
    {
        /// <summary>
        /// Request the annotations for a particular item.  The annotations should
        /// be draw onto that item's SampleImage, and set them on the 
        /// AnnotationCollection property.
        /// </summary>
        /// <param name="itemToShow">The item to show.</param>
        /// <param name="itemDesigner">The designer.</param>
        /// <returns>The BPAnnotationCollection to add the these annotations to.</returns>
        BPAnnotationCollection RequestAnnotations(ISessionItem itemToShow, BPItemDesigner itemDesigner);
    }
}
