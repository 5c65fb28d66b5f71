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
    /// Zone designer for the Automated OMR Path Element
    /// </summary>    
    internal class AutoOMRZoneDesigner : ZoneDesigner
    {
        /// <summary>
        /// Shows the OMR zone context menu for the selected zone.
        /// </summary>
        public override void ShowContextMenu(object sender, Annotation annotation, System.Drawing.Point point)
        {
            try
            {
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
            Obnevio.QuickFields.Processes.Proxies.AutoFindOMRProcessProxy proxyItem = Obnevio.BatchProcessor.BPManager.Instance.PropertyViewer.Item as
                Obnevio.QuickFields.Processes.Proxies.AutoFindOMRProcessProxy;

            if (proxyItem != null)
            {
                // Looked up in the proxy's OMR collection rather than in the designer's
                // collection; unlike the sub-zone designer, -1 is passed on unchecked when the
                // zone is not found.
                int removedIndex = proxyItem.OMRZoneCollection.IndexOf(removedAnnotation);
                proxyItem.OMRZoneCollection.RemoveSingleZone(removedIndex);
            }

            // The proxy's collection is updated first, then the design-time collection through the
            // base call.
            base.OnAnnotationRemoved(sender, removedAnnotation);

            Obnevio.BatchProcessor.BPManager.Instance.PropertyViewer.RefreshValues("OMRZoneCollection");
        }

      
        /// <summary>
        /// Updates the collection index to the newly selected zone
        /// </summary>
        protected override void OnNotifyAnnotationMoved
            (object sender, Annotation annotation, Rectangle oldLocation, Rectangle newLocation)
        {
            Obnevio.QuickFields.Processes.Proxies.AutoFindOMRProcessProxy proxyItem = Obnevio.BatchProcessor.BPManager.Instance.PropertyViewer.Item as
               Obnevio.QuickFields.Processes.Proxies.AutoFindOMRProcessProxy;

            if (proxyItem != null)
            {
                // A move is taken as a selection: the next index is set to the selected one. The
                // base move handling is not called here.
                proxyItem.OMRZoneCollection.NextIndex = proxyItem.OMRZoneCollection.SelectedCollectionIndex;
                Obnevio.BatchProcessor.BPManager.Instance.PropertyViewer.RefreshValues("OMRZoneCollection");
            }
        }
    }//class
}
