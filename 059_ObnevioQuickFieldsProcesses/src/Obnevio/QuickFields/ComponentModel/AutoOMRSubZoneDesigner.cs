using System;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Image = System.Drawing.Image;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// AutoOMRSubZoneCollection class.
    /// </summary>
    [System.ComponentModel.Designer(typeof(AutoOMRSubZoneDesigner), typeof(AnnotationCollectionDesigner))]
    public class AutoOMRSubZoneCollection : ZoneCollection
    {
        /// <summary>
        /// Creates a new zone collection of bookmarks.
        /// </summary>
        /// <param name="owner">The owner of this collection.</param>
        /// <param name="template">Template used to create new zones for this collection.</param>
        public AutoOMRSubZoneCollection(object owner, ZonePropertiesTemplate template) :
            base(owner, template)
        { }

    }//class


    /// <summary>
    /// Zone designer for the Automated OMR Path Element AutoZones
    /// </summary>    
    internal class AutoOMRSubZoneDesigner : ZoneDesigner
    {
        /// <summary>
        /// Shows the OMR zone context menu for the selected zone.
        /// </summary>
        public override void ShowContextMenu(object sender, Annotation annotation, System.Drawing.Point point)
        {
            try
            {
                // The menu receives the owner, the collection, the zone and this designer, so
                // actions taken from it can go back through this designer.
                new AutoOMRZoneContextMenu(
                    this.Collection.Owner,
                    this.Collection,
                    annotation as Zone,
                    this).Show(point.X, point.Y, sender as Control);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps the OMR Zone Collection in synch with the designer's DESIGN TIME Zone Collection.
        /// </summary>
        /// <param name="sender">The parent designer.</param>
        /// <param name="removedAnnotation">The annotation removed.</param>
        protected override void OnAnnotationRemoved(object sender, Annotation removedAnnotation)
        {
            // Syncing only happens while the property viewer shows an auto-find OMR item; for any
            // other item the removal affects only the design-time collection.
            Obnevio.QuickFields.Processes.Proxies.AutoFindOMRProcessProxy proxyItem = Obnevio.BatchProcessor.BPManager.Instance.PropertyViewer.Item as
                Obnevio.QuickFields.Processes.Proxies.AutoFindOMRProcessProxy;

            if (proxyItem != null)
            {
                // The index is looked up before the base removal, while the annotation is still in
                // the collection; after the base call it would be -1.
                int removedIndex = Collection.IndexOf(removedAnnotation);
                if (removedIndex != -1)
                {
                    // Removes the group at the same index as the removed sub-zone, so both
                    // collections must keep the same order.
                    proxyItem.OMRZoneCollection.RemoveGroup(-1, removedIndex);
                }
            }

            base.OnAnnotationRemoved(sender, removedAnnotation);

            // Refreshes the grid after the base removal so it shows the updated collection.
            Obnevio.BatchProcessor.BPManager.Instance.PropertyViewer.RefreshValues("OMRZoneCollection");
        }

        protected override void OnNotifyAnnotationMoved
            (object sender, Annotation annotation, Rectangle oldLocation, Rectangle newLocation)
        {
            base.OnNotifyAnnotationMoved(sender, annotation, oldLocation, newLocation);
        }

    }//class

}
