/*
 * Adds a page-region setting to a zone-based process proxy that is limited to one zone. The
 * setting is either the entire page or a rectangle taken from the first zone. `Region` pairs the
 * mode with that zone's rectangle, and the protected `RegionType` switches the zones' visibility
 * to match the mode. The mode decides how zones are published and whether a copied zone can be
 * pasted. Loading from session XML reads the mode and then goes through the `Region` setter, so
 * mode, visibility and change notification are all brought up to date together. Every path assumes
 * `Zones[0]` exists and is a `TextboxAnnotation`.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using Obnevio.Project;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Serialization;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [Designer(typeof(RegionProcessDesigner), typeof(BPItemDesigner))]
    [AnnotationCollectionOwner(RefreshProperties = new string[] { "Region" },
        RefreshNameProperty=false)]
    public abstract class PartialRegionProcessProxy : ZoneProcessProxy
    {
        public PartialRegionProcessProxy(string progid)
            : base(progid)
        {
        }

        // Cached wrapper; it is created on the first read of `Region` and reused after that.
        private EnumWithData<RegionType, RectangleWithUnit> region;
        public virtual EnumWithData<RegionType, RectangleWithUnit> Region
        {
            // The rectangle is rebuilt from the first zone on every read, so `EnumData` always
            // reflects the zone's current position; the stored enum value is kept, and starts as
            // `EntirePage`.
            get 
            {
                RectangleWithUnit rect = new RectangleWithUnit(Zones[0].UnitType,
                                ((TextboxAnnotation)Zones[0]).Rectangle);

                if (region == null)
                {
                    region = new EnumWithData<RegionType, RectangleWithUnit>(BatchProcessor.ComponentModel.RegionType.EntirePage,
                        rect);
                }
                else
                {
                    region.EnumData = rect;
                }

                return region;
            }
            set
            {
                // Because the getter returns the cached instance, assigning back the object you
                // just read is ignored as the same reference; null is ignored too, so a caller
                // must pass a new wrapper for anything to happen.
                if (!ReferenceEquals(region, value) && value != null)
                {
                    EnumWithData<RegionType, RectangleWithUnit> oldValue = region;
                    region = value;

                    // The zone is written only when it differs from the new rectangle, then the
                    // mode is applied, and only after that is the change event raised with the old
                    // and new wrappers.
                    if (!Zones[0].Equals(value.EnumData))
                    {
                        Zones[0].UnitType = value.EnumData.Unit;
                        ((TextboxAnnotation)Zones[0]).Rectangle = value.EnumData.Rectangle;
                    }

                    RegionType = value.EnumValue;
                    OnPropertyChanged("Region", oldValue, region);
                }
            }    
        }

        // Starts as `EntirePage`, which matches the hidden zone collection created below.
        private RegionType regionType = RegionType.EntirePage;
        [Browsable(false)]
        protected virtual RegionType RegionType
        {
            get { return regionType; }
            set
            {
                // Zones are shown only in `Region` mode; assigning the current value is a no-op
                // and leaves visibility alone.
                if (RegionType != value)
                {
                    Zones.Visible = (value == RegionType.Region);

                    regionType = value;
                }
            }   
        }

        #region ZoneProcessProxy overrides 

        // Template fixes the zone count at exactly one, which is what the `Zones[0]` accesses rely
        // on.
        protected override ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            return new PartialRegionPropertiesTemplate(GetType().Name);
        }

        protected override void OnPublishZones(XmlWriter writer)
        {
            // In entire-page mode an empty `ZoneManager` element is written in place of the zone
            // data.
            if (RegionType == BatchProcessor.ComponentModel.RegionType.EntirePage)
            {
                writer.WriteElementString("ZoneManager", string.Empty);
            }
            else
            {
                base.OnPublishZones(writer);
            }
        }

        protected override ZoneCollection CreateZoneCollection()
        {
            ZoneCollection zones = base.CreateZoneCollection();
            // Starts hidden to agree with the default `EntirePage` mode.
            zones.Visible = false;
            return zones;
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            // Written after the base properties, and the reader below expects it in the same
            // position.
            if (RegionType == BatchProcessor.ComponentModel.RegionType.EntirePage)
            {
                writer.WriteElementString("RegionType", "EntirePage");
            }
            else
            {
                writer.WriteElementString("RegionType", "Region");
            }
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // The element is optional; if the reader is not on `RegionType`, the mode falls back
            // to `EntirePage`. `Enum.Parse` throws on text that is not a member name.
            RegionType regionType = BatchProcessor.ComponentModel.RegionType.EntirePage;
            if (reader.Name == "RegionType")
            {
                regionType = (RegionType)Enum.Parse(typeof(RegionType), reader.ReadElementString("RegionType"));
            }

            // A fresh wrapper always differs from the cached one by reference, so the setter runs
            // and updates the mode, zone visibility and change notification.
            Region = new EnumWithData<RegionType, RectangleWithUnit>(regionType,
                 new RectangleWithUnit(Zones[0].UnitType, ((TextboxAnnotation)Zones[0]).Rectangle));
        }

        #endregion

        #region IBPCopyPaste

        [Browsable(false)]
        public override bool CanPasteZone
        {
	        get 
	        {
                // Pasting is allowed only when a rectangle is in use, not in entire-page mode.
                return (RegionType == BatchProcessor.ComponentModel.RegionType.Region);
	        }	   
        }

        public override void PasteZone(Zone copiedZone)
        {
            if (CanPasteZone)
            {
                // Captured before the assignment so the designer can be told both the old and the
                // new rectangle.
                RectangleWithUnit oldRect = Region.EnumData;

                // The copied rectangle passes through `ValidateRegion`, and the mode is forced to
                // `Region`.
                Region = new EnumWithData<RegionType, RectangleWithUnit>(BatchProcessor.ComponentModel.RegionType.Region,
                        ValidateRegion(new RectangleWithUnit(copiedZone.UnitType,
                            ((TextboxAnnotation)copiedZone).Rectangle)));

                ZoneDesigner designer = BPManager.Instance.AnnotationManager.GetDesigner(Zones) as ZoneDesigner;
                // Only a designer registered for these zones as a `ZoneDesigner` is notified;
                // otherwise the move is silent.
                if (designer != null)
                {
                    designer.NotifyAnnotationMoved(this, Zones[0], oldRect, Region.EnumData);
                }
            }
        }
	
        #endregion

        // Limits the zone collection to exactly one zone; its `CanRemoveZone` always reports
        // false.
        public class PartialRegionPropertiesTemplate : ZonePropertiesTemplate
        {
            public PartialRegionPropertiesTemplate(string settingsKey)
                : base(settingsKey)
            {
                MinimumZones = 1;
                MaximumZones = 1;
            }

            public bool CanRemoveZone
            {
                get { return false; }
            }
        }
    }
}
