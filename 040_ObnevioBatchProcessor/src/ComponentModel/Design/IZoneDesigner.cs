using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// The designer for <see cref="Zone"/>s.
    /// </summary>
    /// <remarks>
    /// Designed before <see cref="IMultiRegionProcessDesigner"/> and provides very specific zone creation and
    /// editing.
    /// </remarks>
    public interface IZoneDesigner
    {
        /// <summary>
        /// Indicates whether or not the annotation manager should call
        /// CreateZoneAnnotation to create the zone annotations.
        /// </summary>
        bool UseCustomCreate { get;}
 
        /// <summary>
        /// Indicates whether or not, if a zone annotation is bring created, other 
        /// automatically added zone annotations should be locked..
        /// </summary>
        bool LockOtherAnnotations { get;}

        /// <summary>
        /// Called before the zone will be added to the image viewer.  The designer
        /// can further initalize the zone's properties before being displayed.
        /// </summary>
        /// <param name="zone">The zone to create.</param>
        /// <returns>NULL if the annotation being created is not independent in nature
		/// such as a free-form annotation.</returns>
        Annotation CreateZoneAnnotation(Zone zone);
        
        /// <summary>
        /// Updates the zone based on the annotation
        /// by default, sets the value of the zone to the position of the
        /// annotation.
        /// </summary>
        /// <remarks>
        /// This method is only called if CreateZoneAnnotation returns NULL.
        /// </remarks>
        /// <param name="ann">The annotation</param>
        /// <param name="zone">The zone to update.</param>
        bool UpdateZoneToAnnotation(Zone zone, Annotation ann);
        
        /// <summary>
        /// Updates the annotation to the zone
        /// This method is only called if CreateZoneAnnotation returns NULL. 
        /// Otherwise, the region of the zone is constantly tied to the region 
        /// of the annotation.
        /// </summary>
        /// <param name="ann">The annotation to change.</param>
        /// <param name="zone">The zone</param>                                  
        bool UpdateAnnotationToZone(Annotation ann, Zone zone);

        /// <summary>
        /// Gets a font to use with the specified zone.
        /// </summary>
        /// <param name="zone">The zone to get a font for.</param>
        /// <returns>Returns a new font that is specifically to be used with the specified zone.</returns>
        Font GetZoneFont(Zone zone);

        /// <summary>
        /// Called when a zone is selected in the zone editor or the image viewer.
        /// </summary>
        /// <param name="realZone">The zone being selected.  To handled zone name changes, treat zone equality as object references.
        /// Otherwise compare the zone name property.</param>
        void NotifyZoneSelected(Zone realZone);
    }
    /// <summary>
    /// Specifies the type of a specific change to the zone collection.
    /// </summary>
	/// <remarks>
	/// This is used as an argument in <see cref="ZonesChangedEventArgs"/>.
	/// </remarks> 
    public enum ZonesPropertyChangedType
    {
        /// <summary>
        /// A specific Zone has been added.
        /// </summary>
        ZoneAdded,
        /// <summary>
        /// More than one zone has been added.
        /// </summary>
        ZonesAdded,
        /// <summary>
        /// A specific zone has been removed.
        /// </summary>
        ZoneRemoved,
        /// <summary>
        /// More than one zone has been removed.
        /// </summary>
        ZonesRemoved,
        /// <summary>
        /// The name of a zone has been updated.
        /// </summary>
        ZoneNameChanged,
        /// <summary>
        /// The region of a zone has been updated.
        /// </summary>
        ZoneRegionChanged,
        /// <summary>
        /// The zone collection has been cleared.
        /// </summary>
        ZonesCleared
    }
}
