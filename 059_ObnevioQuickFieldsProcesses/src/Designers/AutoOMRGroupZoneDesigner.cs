/*
 * Keeps the current AutoOMRItemDesigner's group annotations in step with zone edits. After a zone
 * is moved or removed, the base designer handles the event and then Refresh asks that item
 * designer to rebuild its group annotations. On removal, the item designer is first told to drop
 * the removed zone's group. A zone's context menu appears only while the property viewer shows a
 * FindCheckboxesWizard whose ShowingSearchRegions is true.
 */
using System;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Proxies;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Designers
{
    internal class AutoOMRGroupZoneDesigner : Obnevio.BatchProcessor.ComponentModel.Design.ZoneDesigner
    {
        protected override void OnNotifyAnnotationMoved(object sender, Obnevio.BatchProcessor.ComponentModel.Annotations.Annotation annotation, Rectangle oldLocation, Rectangle newLocation)
        {
            base.OnNotifyAnnotationMoved(sender, annotation, oldLocation, newLocation);
            Refresh();
        }

        protected override void OnAnnotationRemoved(object sender, BatchProcessor.ComponentModel.Annotations.Annotation removedAnnotation)
        {
            // The current item designer is looked up on each removal. When another kind of
            // designer is active, only the base removal and Refresh run.
            AutoOMRItemDesigner designer = Obnevio.BatchProcessor.BPManager.Instance.CurrentItemDesigner as AutoOMRItemDesigner;
            if (designer != null)
            {
                designer.RemoveGroupZone(removedAnnotation);
            }
            base.OnAnnotationRemoved(sender, removedAnnotation);
            Refresh();
        }

        public override void ShowContextMenu(object sender, Obnevio.BatchProcessor.ComponentModel.Annotations.Annotation annotation, System.Drawing.Point point)
        {
            try
            {
                FindCheckboxesWizard wizard = Obnevio.BatchProcessor.BPManager.Instance.PropertyViewer.Item as FindCheckboxesWizard;
                if (wizard != null && wizard.ShowingSearchRegions)
                {
                    // Collection is cast to ZoneCollection and the annotation to Zone. A failed
                    // cast, or any other exception while building or showing the menu, ends in the
                    // catch, so no menu appears.
                    AutoOMRZoneContextMenu contextMenu = new AutoOMRZoneContextMenu(Collection.Owner, (Obnevio.BatchProcessor.ComponentModel.ZoneCollection)Collection, (Obnevio.BatchProcessor.ComponentModel.Zone)annotation, this);
                    contextMenu.Show(point.X, point.Y, sender as Control, ToolStripDropDownDirection.Default);
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void Refresh()
        {
            AutoOMRItemDesigner designer = Obnevio.BatchProcessor.BPManager.Instance.CurrentItemDesigner as AutoOMRItemDesigner;
            if (designer != null) designer.GenerateGroupAnnotations();
        }
    }
}
