using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Manages the annotations drawn over the image viewer, either one at a time or as whole
    /// collections.
    /// </summary>
    public interface IAnnotationViewer
    {
        /// <summary>
        /// Clears all of the annotations with the image viewer.
        /// </summary>
        void Clear();
		
        /// <summary>
        /// Sets the selected annotation.
        /// </summary>
        Annotation SelectedAnnotation { get;set;}	

        /// <summary>
        /// Removes the annotation.
        /// </summary>
        /// <param name="annotation">Annotation to remove</param>
	    void Remove(Annotation annotation);
		
        /// <summary>
        /// Removes all of the annotations in the specified collection.
        /// </summary>
        /// <param name="collection">Collection to remove</param>
        void Remove(BPAnnotationCollection collection);
		
        /// <summary>
        /// Sets the annotations with the image viewer.
        /// </summary>
        /// <param name="collection">A collection of annotations to set in the image viewer.</param>
        /// <param name="clearExisting">A flag indicating whether or not to remove the annotations
        /// currently in the image viewer.</param>
	    void SetAnnotationCollections(IList<BPAnnotationCollection> collection, bool clearExisting);
		
        /// <summary>
        /// Sets the annotations with the image viewer.
        /// </summary>
        /// <param name="collection">A collection of annotations to set in the image viewer.</param>
        /// <param name="clearExisting">A flag indicating whether or not to remove the annotations
        /// currently in the image viewer.</param>
	    void SetAnnotationCollection(BPAnnotationCollection collection, bool clearExisting);
		
        /// <summary>
        /// Updates the annotation viewer.
        /// </summary>
        void Update();
        
        /// <summary>
        /// Updates the collection with the specified one.
        /// </summary>
        /// <param name="collection">The new copy of annotations.</param>
        /// <remarks>This requires the removal and addition of the new annotations.
        /// </remarks>
	    void Update(BPAnnotationCollection collection);
		
        /// <summary>
        /// Updates the annotation.
        /// </summary>
        /// <param name="annotation">The modified annotation.</param>
        /// <remarks>This requires the removal and addition of the new annotation.
        /// </remarks>
	    void Update(Annotation annotation);

        /// <summary>
        /// Returns the tooltip text for the given screen point
        /// </summary>
        /// <param name="point">The point being used to look for a tooltip</param>
        /// <param name="bounds">The bounds where the tooltip is going to be shown</param>
        /// <returns>The tooltip text to display</returns>
        string GetTooltipAtPoint(Point point, out Rectangle bounds);
    }

    /// <summary>
    /// Provides extended features for the <see cref="IAnnotationViewer"/> interface.
    /// </summary>
    public interface IAnnotationViewerEx
    {
        /// <summary>
        /// Replaces the viewer's annotations with this set and associates them with the given
        /// designer.
        /// </summary>
        void SetAnnotations(IEnumerable<Annotation> annotation, object designer);
        /// <summary>
        /// Adds a single annotation to the viewer.
        /// </summary>
        void AddAnnotation(Annotation ann);
        /// <summary>
        /// Removes a single annotation from the viewer.
        /// </summary>
        void RemoveAnnotation(Annotation ann);
        /// <summary>
        /// Redraws a single annotation after it has changed.
        /// </summary>
        void UpdateAnnotation(Annotation ann);
        /// <summary>
        /// Removes every annotation from the viewer.
        /// </summary>
        void ClearAllAnnotations();
        /// <summary>
        /// Redraws all annotations.
        /// </summary>
        void Update();
        /// <summary>
        /// The annotations the viewer currently holds.
        /// </summary>
        IEnumerable<Annotation> Annotations { get; }
    }
}
