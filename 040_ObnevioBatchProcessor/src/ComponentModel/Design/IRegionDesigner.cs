using Interop.BPINTERFACES10Lib;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Contains the visiblity of fields.
    /// </summary>
    /// <remarks>
    /// Contains the values for <see cref="IFieldsDesigner.GetFieldVisiblity"/>.
    /// </remarks>
    public enum FieldVisiblity
    {
        /// <summary>
        /// The field is visible.
        /// </summary>
        [SRDisplayName("FieldVisiblity_Visible")]
        Visible,

        /// <summary>
        /// The field is read-only.
        /// </summary>
        [SRDisplayName("FieldVisiblity_ReadOnly")]
        ReadOnly,

        /// <summary>
        /// The field is hidden.
        /// </summary>
        [SRDisplayName("FieldVisiblity_Hidden")]
        Hidden,
    }

    /// <summary>
    /// Designed for process designers that involve regions.
    /// </summary>
    public interface IRegionDesigner
    {
        /// <summary>
        /// Indicates that the zone has been selected.
        /// </summary>
        /// <param name="sender">The zone viewer of the selected zone.</param>
        void NotifyZoneSelected(object sender);

        /// <summary>
        /// Indicates that the zone has moved.
        /// </summary>
        /// <param name="sender">The zone viewer that has moved the mover</param>
        /// <param name="oldRectangle">The previous rectangle of the zone being modified.</param>
        /// <param name="newRectangle">The new rectangle of the zone being modified.</param>
        void NotifyZoneMoved(object sender, Rectangle oldRectangle, Rectangle newRectangle);

        /// <summary>
        /// Indicates that the zone is not allowed to move or resize.
        /// </summary>
        /// <param name="sender">The zone viewer of the zone.</param>
        /// <param name="readOnly">Whether or not it's read only.</param>
        void NotifyZoneReadOnly(object sender, bool readOnly);

        /// <summary>
        /// Verifies the region is in the correct bounds; if not, it is adjusted.
        /// </summary>
        /// <param name="region">The region to verify.</param>
        /// <returns>The new region</returns>
        Rectangle ValidateRegion(RectangleWithUnit region);

        /// <summary>
        /// Called to notify that the units have changed.
        /// </summary>
        /// <param name="oldUnit">The previous unit.</param>
        /// <param name="newUnit">The new unit.</param>
        /// <param name="newRegion">The equivalent region in the new unit.</param>
        void NotifyUnitsChanged(ZoneExUnitEnum oldUnit, ZoneExUnitEnum newUnit, Rectangle newRegion);
    }
    /// <summary>
    /// For designers that own several zones, each tied to an annotation.
    /// </summary>
    public interface IMultiRegionProcessDesigner
    {
        /// <summary>
        /// Updates the corresponding Zone object based on the new changes 
        /// </summary>
        /// <param name="zone">The corresponding Zone object to the changed annotation</param>
        void NotifyZoneChangeCommitted(Annotation zone);
    }
}
