/*
 * Zone-based process proxy whose single zone is edited as one rectangle with units, through the
 * `Region` property and a region edit control. The template keeps exactly one zone, so every
 * access goes to `Zones[0]`, which must be a `TextboxAnnotation`. Pasting a copied zone moves that
 * rectangle and notifies the zone designer with the old and new positions.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [Designer(typeof(RegionProcessDesigner), typeof(BPItemDesigner))]
    [AnnotationCollectionOwner(RefreshProperties = new string[] {"Region"},
        RefreshNameProperty=false)]
    public abstract class RegionProcessProxy : ZoneProcessProxy 
    {
        public RegionProcessProxy(string progId)
            : base(progId)
        {
        }

        #region Zone overrides 

        protected override ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            return new RegionPropertiesTemplate(GetType().Name);
        }

        // Minimum and maximum are both 1, which guarantees the `Zones[0]` used throughout.
        public class RegionPropertiesTemplate : ZonePropertiesTemplate
        {
            public RegionPropertiesTemplate(string key)
                : base(key)
            {
                MinimumZones = 1;
                MaximumZones = 1;
            }
        }

        #endregion

        #region Properties

        [EditControl("Obnevio.BatchProcessor.UI.RegionEditControl, Obnevio.BatchProcessor.UI", false,
            ShowInstructions = true)]
        public virtual RectangleWithUnit Region
        {
            // Builds a new value from the zone's unit and rectangle on every read; nothing is
            // cached.
            get
            {
                return new RectangleWithUnit(Zones[0].UnitType,
                    ((TextboxAnnotation)Zones[0]).Rectangle);
            }
            set
            {
                // Skips the writes when the zone already equals the new rectangle.
                if (!Zones[0].Equals(value))
                {
                    Zones[0].UnitType = value.Unit;
                    ((TextboxAnnotation)Zones[0]).Rectangle = value.Rectangle;
                }
            }
        }

        #endregion

        #region IBPCopyPaste Members

        // Unlike a proxy with an entire-page mode, pasting here is always allowed. The old
        // rectangle is read before the assignment so the designer gets both positions.
        public override void PasteZone(Zone copiedZone)
        {
            RectangleWithUnit oldRect = Region;

            Region = ValidateRegion(new RectangleWithUnit(copiedZone.UnitType,
                        ((TextboxAnnotation)copiedZone).Rectangle));

            ZoneDesigner designer = BPManager.Instance.AnnotationManager.GetDesigner(Zones) as ZoneDesigner;
            if (designer != null)
            {
                designer.NotifyAnnotationMoved(this, Zones[0], oldRect, Region);
            }
        }

        #endregion
    }
}
