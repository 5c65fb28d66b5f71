using System;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;
using Obnevio.ComponentModel;
using Interop.BPINTERFACES10Lib;
using Obnevio.Project.Design;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Implements a common set of standards for designs of the region processes. 
    ///     Usage:
    ///         For Processes/Conditions that implement:
    ///             IExtractProcess
    ///             IReExtractProcess
    ///         or has a Zone
    /// </summary>
    public class RegionProcessDesigner : RegionProcessDesignerBase, IRegionDesigner
    {
        #region IRegionDesigner Members

        /// <summary>
        /// Notifies the designer that a zone has been selected
        /// </summary>
        /// <param name="sender"></param>
        public void NotifyZoneSelected(object sender)
        {
            // All IRegionDesigner notifications act only when the item has exactly one zone; zero
            // or several zones are ignored.
            IZoneItem proxy = this.Item as IZoneItem;
            if (proxy != null && proxy.Zones.Count == 1)
                BPManager.Instance.AnnotationManager.SetSelectedAnnotation(
                    this, proxy.Zones[0], proxy.Zones);
        }

        /// <summary>
        /// Notifies the designer that a zone has moved
        /// </summary>
        public void NotifyZoneMoved(object sender, Rectangle oldRectangle, Rectangle newRectangle)
        {
            IZoneItem proxy = this.Item as IZoneItem;
            if (proxy != null && proxy.Zones.Count == 1)
            {
                ((TextboxAnnotation)proxy.Zones[0]).Rectangle = newRectangle;
                BPManager.Instance.AnnotationManager.Update(proxy.Zones);
            }

            // Auto-testing runs only for moves coming from an annotation viewer that really
            // changed the rectangle, not for moves made in code or for no-op moves.
            if (sender is IAnnotationViewer && oldRectangle != newRectangle)
                this.TestProcessWhenZoneChanged();
        }

        /// <summary>
        /// Notifies the designer whether a zone should be read only or not
        /// </summary>
        public void NotifyZoneReadOnly(object sender, bool readOnly)
        {
            IZoneItem proxy = this.Item as IZoneItem;
            if (proxy != null && proxy.Zones.Count == 1)
            {
                proxy.Zones[0].IsReadOnly = readOnly;
                BPManager.Instance.AnnotationManager.Update(proxy.Zones);
            }
        }

        /// <summary>
        /// Notifies the designer that the units changed, so the zone should change
        /// </summary>
        public void NotifyUnitsChanged(ZoneExUnitEnum oldUnit, ZoneExUnitEnum newUnit, Rectangle newRegion)
        {
            IZoneItem proxy = this.Item as IZoneItem;
            if (proxy != null && proxy.Zones.Count == 1)
            {
                // The unit is set before the rectangle, so the new region is read in the new unit.
                proxy.Zones[0].UnitType = newUnit;
                ((TextboxAnnotation)proxy.Zones[0]).Rectangle = newRegion;
                BPManager.Instance.AnnotationManager.Update(proxy.Zones);
            }
        }
        #endregion

        #region RegionProcess Designer stuff
        /// <summary>
        /// Handles the property changed event
        /// </summary>
        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            if (propertyName == "Region")
            {
                IZoneItem proxy = this.Item as IZoneItem;
                if (proxy != null && proxy.Zones.Count == 1)
                {
                    AnnotationCollectionDesigner annDesigner = BPManager.Instance.AnnotationManager.GetDesigner(proxy.Zones);
                    if (annDesigner != null)
                    {
                        // The Region value may come wrapped in IEnumWithData or as a plain
                        // RectangleWithUnit; both forms are unwrapped to the same type.
                        if (oldValue is IEnumWithData)
                        {
                            RectangleWithUnit oldRegion = (RectangleWithUnit)((IEnumWithData)oldValue).EnumData;
                            RectangleWithUnit newRegion = (RectangleWithUnit)((IEnumWithData)newValue).EnumData;

                            // Changed regions trigger the moved notification; equal ones only
                            // refresh the annotations.
                            if (!oldRegion.Equals(newRegion))
                                annDesigner.NotifyAnnotationMoved(this, proxy.Zones[0], oldRegion.Rectangle, newRegion.Rectangle);
                            else
                                BPManager.Instance.AnnotationManager.Update(proxy.Zones);
                        }
                        else if (oldValue is RectangleWithUnit)
                        {
                            RectangleWithUnit oldRegion = (RectangleWithUnit)oldValue;
                            RectangleWithUnit newRegion = (RectangleWithUnit)newValue;
                            if (!oldRegion.Equals(newRegion))
                                annDesigner.NotifyAnnotationMoved(this, proxy.Zones[0], oldRegion.Rectangle, newRegion.Rectangle);
                        }
                    }
                }
            }
            // The base handler runs after the zone sync, whichever branch was taken.
            base.OnPropertyChanged(propertyName, oldValue, newValue);
        }

        /// <summary>
        /// Will handle testing the process if a zone has changed
        /// </summary>
        protected virtual void TestProcessWhenZoneChanged()
        {
            // Runs the shared TestProcess command on this item only when the option allows it.
            if(this.AutoTestZone)
                BaseProject.CommandManager["Action.TestProcess"].Click(this, this.Item, CommandSource.Unknown);
        }

        /// <summary>
        /// Gets whether the process will auto-test once the zone has changed
        /// </summary>
        protected virtual bool AutoTestZone
        {
            // Subclasses may override this to turn off or force auto-testing whatever the global
            // option says.
            get { return BPManager.Instance.Options.AutoTestProcessZone; }
        }
        #endregion RegionProcess Designer stuff
    }
}
