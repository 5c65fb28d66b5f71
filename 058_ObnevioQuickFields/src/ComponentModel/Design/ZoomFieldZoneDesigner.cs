/*
 * Handles user actions on zoom field zones in the item designer. Moving a zone marks the designed
 * item modified. Removing one deletes the stored zoom field. The context menu and the
 * configuration dialog are offered only for ZoomField annotations.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    internal class ZoomFieldZoneDesigner : ZoneDesigner
    {
        protected override void OnNotifyAnnotationMoved(object sender, Annotation annotation, Rectangle oldLocation, Rectangle newLocation)
        {
            if (BPManager.Instance.CurrentItemDesigner != null)
            {
                // The item is marked before the base handler runs; with no item designer open,
                // nothing is marked.
                BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentItemDesigner.Item);
            }

            base.OnNotifyAnnotationMoved(sender, annotation, oldLocation, newLocation);
        }

        protected override void OnAnnotationRemoved(object sender, Annotation removedAnnotation)
        {
            // Removing the zone also clears the zoom field from the matching field of the current
            // document class.
            if ((removedAnnotation as ZoomField) != null)
            {
                (removedAnnotation as ZoomField).DeleteZoomField();
            }

            base.OnAnnotationRemoved(sender, removedAnnotation);
        }

        public override void ShowContextMenu(object sender, Annotation annotation, Point point)
        {
            if (annotation as ZoomField != null)
            {
                // The menu gets the collection owner, the collection and this designer, and opens
                // at the click point over the sender control.
                new ZoomFieldContextMenu(Collection.Owner, (ZoneCollection)Collection, annotation as ZoomField, this).Show(point.X, point.Y, sender as Control, ToolStripDropDownDirection.Default);
            }
        }

        public override void ShowConfigurationDialog(object sender, Annotation annotation)
        {
#pragma warning disable CA1062 // Validate arguments of public methods
            // Only a confirmed dialog for a ZoomField marks the item modified and redraws it
            // through ViewItem; a cancelled dialog triggers neither here.
            if ((annotation as ZoomField != null) && (UI.ConfigureZoomFieldDialog.ConfigureZoomField((ZoomField)annotation, sender as Control)))
#pragma warning restore CA1062 // Validate arguments of public methods
            {
                if (BPManager.Instance.CurrentItemDesigner != null)
                {
                    BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentItemDesigner.Item);
                }

                // Update the Item Designer, if it is open
                if (BPManager.Instance.CurrentItemDesigner != null)
                {
                    BPManager.Instance.CurrentItemDesigner.ViewItem();
                }
            }
        }
    }
}
