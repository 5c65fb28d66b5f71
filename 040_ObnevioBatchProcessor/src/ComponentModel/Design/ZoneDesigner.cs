using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Represents the designer for zones.
    /// </summary>
    public class ZoneDesigner : AnnotationCollectionDesigner
    {
        /// <summary>
        /// Gets the zone collection this designer works against.
        /// </summary>
        protected new ZoneCollection Collection
        {
            get { return base.Collection as ZoneCollection; }
        }

        /// <summary>
        /// Base record for one undoable zone change; it holds the zone itself, so undo acts on that
        /// same object rather than on a copy.
        /// </summary>
        private class ZoneUndoData
        {
            private Obnevio.BatchProcessor.ComponentModel.Zone zone;

            public ZoneUndoData(Obnevio.BatchProcessor.ComponentModel.Zone zone)
            {
                this.zone = zone;
            }

            public Obnevio.BatchProcessor.ComponentModel.Zone Zone { get { return zone; } }
        }

        /// <summary>
        /// Keeps the location before a move, with its unit, because undoing a move may have to
        /// restore a different unit as well as the rectangle.
        /// </summary>
        private class ZoneMovedUndoData : ZoneUndoData
        {
            private RectangleWithUnit oldLocation;

            public ZoneMovedUndoData(Obnevio.BatchProcessor.ComponentModel.Zone zone, RectangleWithUnit oldLocation)
                : base(zone)
            {
                this.oldLocation = oldLocation;
            }

            public RectangleWithUnit OldLocation { get { return oldLocation; } }
        }

        /// <summary>
        /// Keeps the name the zone had before a rename.
        /// </summary>
        private class ZoneRenamedUndoData : ZoneUndoData
        {
            private string oldName;

            public ZoneRenamedUndoData(Obnevio.BatchProcessor.ComponentModel.Zone zone, string oldName)
                : base(zone)
            {
                this.oldName = oldName;
            }

            public string OldName { get { return oldName; } }
        }

        /// <summary>
        /// Keeps the advanced options the zone had before they changed, as an untyped object.
        /// </summary>
        private class ZoneOptionsUndoData : ZoneUndoData
        {
            private object advancedOptions;

            public ZoneOptionsUndoData(Obnevio.BatchProcessor.ComponentModel.Zone zone, object advancedOptions)
                : base(zone)
            {
                this.advancedOptions = advancedOptions;
            }

            public object AdvancedOptions { get { return advancedOptions; } }
        }

        /// <summary>
        /// Yields null unless the collection owner is an ISessionItem and a session with an undo
        /// manager exists; every caller checks for null and then skips recording.
        /// </summary>
        private IUndo<string> UndoManager
        {
            get
            {
                if (this.Collection.Owner != null && this.Collection.Owner is ISessionItem
                    && BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.UndoManager != null)
                {
                    return BPManager.Instance.CurrentSession.UndoManager[(ISessionItem)this.Collection.Owner];
                }
                return null;
            }
        }

        /// <summary>
        /// Shows the context menu. Inheriting classes can override this method for a different context menu.
        /// </summary>
        /// <param name="sender">The object requesting the context menu</param>
        /// <param name="point">The position in RunTime Coordinates to display the context menu</param>
        public override void ShowContextMenu(object sender, Annotation annotation, Point point)
        {
            try
            {
                // The casts assume this designer only ever serves a ZoneCollection and gets Zone
                // annotations; any other type throws here and lands in the catch.
                ZoneContextMenu contextMenu = new ZoneContextMenu(this.Collection.Owner, (ZoneCollection)this.Collection, (Zone)annotation, this);
                contextMenu.Show(point.X, point.Y, (sender as Control), ToolStripDropDownDirection.Default);
            }
            catch (Exception ex)
            {
                // A failure to build or show the menu is reported in debug builds only and never
                // reaches the caller.
                Debug.Fail(ex.Message);
            }
        }

        /// <summary>
        /// Returns whether the annotation exists at the given point.
        /// </summary>
        public override bool IsAnnotationAtPoint(Annotation annotation, Point point)
        {
            Zone zone = annotation as Zone;
            return zone != null && zone.Contains(point);
        }
        /// <summary>
        /// When overridden this method gets the tooltip and the bounding rectangle of the specified annotation.
        /// </summary>
        /// <param name="annotation">The annotation object</param>
        /// <param name="bounds">The bounding rectangle of the annotation to use for positioning the associated tooltip.</param>
        public override string GetAnnotationToolTip(Annotation annotation, out Rectangle bounds)
        {
            Zone zone = annotation as Zone;
            if (zone != null)
            {
                bounds = zone.AbsoluteRectangle;
                return zone.ToString();
            }
            return base.GetAnnotationToolTip(annotation, out bounds);
        }

        /// <summary>
        /// Returns whether the context menu should show copy and paste menu items.
        /// </summary>
        public virtual bool ShowCopyPasteItems
        {
            get { return true; }
        }

        /// <summary>
        /// Returns whether the context menu should show delete menu item.
        /// </summary>
        public virtual bool ShowDeleteItem
        {
            get { return true; }
        }
        
        /// <summary>
        /// Updates the Zone based on the sender.
        /// </summary>
        protected override void UpdateBasedOnSender(object sender)
        {
            base.UpdateBasedOnSender(sender);
        }

        protected override void OnInitialize(BPItemDesigner itemDesigner)
        {
            base.OnInitialize(itemDesigner);
            // Handlers are registered under fixed keys that must match the keys passed to Add
            // below and to Unregister in OnDispose.
            IUndo<string> undoManager = this.UndoManager;
            if (undoManager != null)
            {
                UndoHandler<ZoneUndoData> zoneAddUndoHandler = new UndoHandler<ZoneUndoData>(this.UndoZoneAdded);
                UndoHandler<ZoneUndoData> zoneRemoveUndoHandler = new UndoHandler<ZoneUndoData>(this.UndoZoneRemoved);
                UndoHandler<ZoneMovedUndoData> zoneMovedUndoHandler = new UndoHandler<ZoneMovedUndoData>(this.UndoZoneMoved);
                UndoHandler<ZoneRenamedUndoData> zoneRenamedUndoHandler = new UndoHandler<ZoneRenamedUndoData>(this.UndoZoneRenamed);
                UndoHandler<ZoneOptionsUndoData> zoneOptionsChangedUndoHandler = new UndoHandler<ZoneOptionsUndoData>(this.UndoZoneOptionsChanged);

                undoManager.Register("Zone.Added", zoneAddUndoHandler);
                undoManager.Register("Zone.Removed", zoneRemoveUndoHandler);
                undoManager.Register("Zone.Moved", zoneMovedUndoHandler);
                undoManager.Register("Zone.Renamed", zoneRenamedUndoHandler);
                undoManager.Register("Zone.OptionsChanged", zoneOptionsChangedUndoHandler);
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Base disposal runs first, so the undo manager is looked up again; if the owner or
            // session has gone by now, the handlers are left registered.
            IUndo<string> undoManager = this.UndoManager;
            if (undoManager != null)
            {
                undoManager.Unregister("Zone.Added");
                undoManager.Unregister("Zone.Removed");
                undoManager.Unregister("Zone.Moved");
                undoManager.Unregister("Zone.Renamed");
                undoManager.Unregister("Zone.OptionsChanged");
            }
        }

        /// <summary>
        /// Notifies the designer that a zone has moved.
        /// </summary>
        /// <param name="sender">The object notifying the designer</param>
        /// <param name="annotation">The zone that is being moved</param>
        /// <param name="oldLocation">The old location of the zone being moved</param>
        /// <param name="newLocation">The new location of the zone being moved</param>
        public void NotifyAnnotationMoved(object sender, Annotation annotation, RectangleWithUnit oldLocation, RectangleWithUnit newLocation)
        {
            OnNotifyAnnotationMoved(sender, annotation, oldLocation, newLocation);
        }

        protected override void OnAnnotationAdded(object sender, Annotation newAnnotation)
        {
            base.OnAnnotationAdded(sender, newAnnotation);
            
            // The undo entry is recorded after the base has handled the add.
            IUndo<string> undoManager = this.UndoManager;
            if (undoManager != null)
            {
                undoManager.Add("Zone.Added", new ZoneUndoData((Zone)newAnnotation));
            }


            // Any add marks the owning session item as modified, whether or not undo is on.
            if (this.Collection.Owner is ISessionItem && BPManager.Instance.CurrentSession != null)
            {
                BPManager.Instance.CurrentSession.MarkModified((ISessionItem)this.Collection.Owner);
            }
        }

        protected override void OnAnnotationRemoved(object sender, Annotation removedAnnotation)
        {
            // When the count left after the removal is below the template's minimum, the removal is
            // neither passed to the base nor recorded nor marked as a change. With MinimumZones 1
            // and no zone left, nothing happens.
            ZonePropertiesTemplate template = this.Collection.Template as ZonePropertiesTemplate;
            int zonesCount = ((ListBase<Annotation>)this.Collection).Count;
            if (template != null && zonesCount < template.MinimumZones)
            {
                return;
            }

            base.OnAnnotationRemoved(sender, removedAnnotation);

            IUndo<string> undoManager = this.UndoManager;
            if (undoManager != null)
            {
                undoManager.Add("Zone.Removed", new ZoneUndoData((Zone)removedAnnotation));
            }
            if (this.Collection.Owner is ISessionItem && BPManager.Instance.CurrentSession != null)
            {
                BPManager.Instance.CurrentSession.MarkModified((ISessionItem)this.Collection.Owner);
            }
        }
        /// <summary>
        /// Default implementation to handle a zone being moved.
        /// </summary>
        /// <param name="sender">The object notifying the designer</param>
        /// <param name="annotation">The zone that is being moved</param>
        /// <param name="oldLocation">The old location of the zone being moved</param>
        /// <param name="newLocation">The new location of the zone being moved</param>
        protected void OnNotifyAnnotationMoved(object sender, Annotation annotation, RectangleWithUnit oldLocation, RectangleWithUnit newLocation)
        {
            // The base receives plain rectangles, while the undo record below keeps the units.
            base.OnNotifyAnnotationMoved(sender, annotation, oldLocation.Rectangle, newLocation.Rectangle);
            
            IUndo<string> undoManager = this.UndoManager;
            if (undoManager != null)
            {
                undoManager.Add("Zone.Moved", new ZoneMovedUndoData((Zone)annotation, oldLocation));
            }

            if (sender is IAnnotationViewer)
            {
                IRegionDesigner regionDesigner = BPManager.Instance.CurrentItemDesigner as IRegionDesigner;
                if (regionDesigner != null)
                {
                    regionDesigner.NotifyZoneMoved(sender, oldLocation.Rectangle, newLocation.Rectangle);
                }
                IMultiRegionProcessDesigner multiRegionDesigner = BPManager.Instance.CurrentItemDesigner as IMultiRegionProcessDesigner;
                if (multiRegionDesigner != null)
                {
                    // The multi-region designer is told of a commit only when old and new
                    // locations are equal. Only moves that come from an IAnnotationViewer reach
                    // the region designers.
                    if (oldLocation.Equals(newLocation))
                    {
                        multiRegionDesigner.NotifyZoneChangeCommitted(annotation);
                    }
                }
            }
            if (this.Collection.Owner is ISessionItem && BPManager.Instance.CurrentSession != null)
            {
                BPManager.Instance.CurrentSession.MarkModified((ISessionItem)this.Collection.Owner);
            }
                
        }

        /// <summary>
        /// Notifies all the designers of the new or old location of a zone.
        /// </summary>
        /// <param name="sender">The object that indicated that the zone has been moved.</param>
        /// <param name="annotation">The zone that was moved</param>
        /// <param name="oldLocation">The location of the zone before being moved</param>
        /// <param name="newLocation">The location of the zone after being moved</param>
        protected override void OnNotifyAnnotationMoved(object sender, Annotation annotation, Rectangle oldLocation, Rectangle newLocation)
        {
            if (annotation is Zone)
            {
                Zone zone = annotation as Zone;
                // For percentage-based zones, only the new rectangle is converted from pixels; the
                // old one is wrapped as given.
                if (zone.UnitType == Interop.BPINTERFACES10Lib.ZoneExUnitEnum.bpZoneExUnitPercent)//Convert pixels to percentages
                {
                    newLocation = newLocation.PixelsToPercent(); 
                }
                RectangleWithUnit oldLocationWithUnit = new RectangleWithUnit(zone.UnitType, oldLocation);
                RectangleWithUnit newLocationWithUnit = new RectangleWithUnit(zone.UnitType, newLocation);
                // Dispatches to the RectangleWithUnit overload, which records undo and notifies
                // the designers.
                OnNotifyAnnotationMoved(sender, annotation, oldLocationWithUnit, newLocationWithUnit);
            }
        }

        protected override void OnNotifyAnnotationPropertyChanged(object sender, Annotation annotation, string property, object oldValue, object newValue)
        {
            base.OnNotifyAnnotationPropertyChanged(sender, annotation, property, oldValue, newValue);

            IUndo<string> undoManager = this.UndoManager;
            if (undoManager != null)
            {
                // Only Name and AdvancedOptions changes are recorded for undo. All property
                // changes still mark the session modified.
                if (property == "Name")
                {
                    undoManager.Add("Zone.Renamed", new ZoneRenamedUndoData((Zone)annotation, (string)oldValue));
                }
                else if (property == "AdvancedOptions")
                {
                    undoManager.Add("Zone.OptionsChanged", new ZoneOptionsUndoData((Zone)annotation, oldValue));
                }
            }

            if (this.Collection.Owner is ISessionItem && BPManager.Instance.CurrentSession != null)
            {
                BPManager.Instance.CurrentSession.MarkModified((ISessionItem)this.Collection.Owner);
            }
        }

        private void UndoZoneAdded(ZoneUndoData data)
        {
            ((ListBase<Annotation>)this.Collection).Remove((Annotation)data.Zone);
            // A null sender keeps the viewer-only region notifications from firing. The
            // notification itself records a new undo entry, the counterpart used for redo.
            this.NotifyAnnotationRemoved(null, data.Zone);
        }

        private void UndoZoneRemoved(ZoneUndoData data)
        {
            ((ListBase<Annotation>)this.Collection).Add((Annotation)data.Zone);
            // Re-adding the same zone object keeps any references to it valid.
            this.NotifyAnnotationAdded(null, data.Zone);
        }

        private void UndoZoneMoved(ZoneMovedUndoData data)
        {
            // The current rectangle and unit are captured before being overwritten, so the
            // resulting notification can record the redo location.
            RectangleWithUnit redoLocation = new RectangleWithUnit(data.Zone.UnitType, ((TextboxAnnotation)data.Zone).Rectangle);

            // The unit is restored before the rectangle, so the old values are read in their
            // original unit.
            data.Zone.UnitType = data.OldLocation.Unit;
            ((TextboxAnnotation)data.Zone).Rectangle = data.OldLocation.Rectangle;
            // The arguments are in the order (current, old), so the undo entry this records holds
            // the pre-undo location for redo.
            NotifyAnnotationMoved(null, data.Zone, redoLocation, data.OldLocation);
        }

        private void UndoZoneRenamed(ZoneRenamedUndoData data)
        {
            // The current name is captured before restoring, so the change notification records it
            // for redo.
            string redoName = data.Zone.Name;
            data.Zone.Name = data.OldName;
            NotifyAnnotationPropertyChanged(null, data.Zone, "Name", redoName, data.Zone.Name);
        }

        private void UndoZoneOptionsChanged(ZoneOptionsUndoData data)
        {
            // This assumes the zone implements ISupportAdvancedZoneOptions, because only such
            // zones raise the AdvancedOptions change that creates this entry.
            ISupportAdvancedZoneOptions zone = data.Zone as ISupportAdvancedZoneOptions;
            object redoOptions = zone.AdvancedOptions;
            zone.AdvancedOptions = data.AdvancedOptions;
            NotifyAnnotationPropertyChanged(null, data.Zone, "AdvancedOptions", redoOptions, zone.AdvancedOptions);
        }
    }
}
