/*
 * Variant of the field selection handler for a live QFDocument. Selecting a field selects the
 * document page that holds it, shows and selects its zoom field annotation, and zooms the viewer
 * to its region. The shown zoom field is remembered so that losing selection can hide it again.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class QFDocumentFieldSelectionHandler : QFFieldSelectionHandler
    {
        private ZoomField lastZoomField = null;

        protected override void ProcessZoomField(ZoomField zoomField)
        {
            if (Context == null) { return; }
            var document = Context.Instance as QFDocument;
            if (document == null) { return; }

            if (zoomField != null &&
                zoomField.Enabled)
            {
                this.lastZoomField = zoomField;

                // PageNumber is one-based, so a field on page 2 selects document[1]. Zero, or a
                // page beyond document.Count, leaves the selected page unchanged.
                if (zoomField.PageNumber > 0 &&
                    document.Count >= zoomField.PageNumber)
                {
                    BPManager.Instance.ItemProcessor.SelectItem(document[zoomField.PageNumber - 1]);
                }

                zoomField.IsVisible = true;
                BPManager.Instance.AnnotationManager.Update(zoomField);
                BPManager.Instance.AnnotationManager.SetSelectedAnnotation(this, zoomField);

                if (ImageViewerTools != null)
                {
                    // Only the first zoom in a run of selections is saved, so that it can be
                    // restored later.
                    if (LastZoom == null)
                    {
                        LastZoom = ImageViewerTools.CurrentZoom;
                    }
                    var zoom = new ImageZoomOption(ImageZoomOption.ZoomMethod.ShowRegion, zoomField.ViewRegion);
                    ImageViewerTools.CurrentZoom = zoom;
                }
            }
        }

        /// <summary>
        /// Remove zone highlight
        /// </summary>
        public override void NotifySelectionLost(FieldProperties field)
        {
            // The base call restores or defers the saved zoom before the annotation is hidden.
            base.NotifySelectionLost(field);

            if (this.lastZoomField != null)
            {
                this.lastZoomField.IsVisible = false;
                this.lastZoomField.IsSelected = false;
                BPManager.Instance.AnnotationManager.Update(lastZoomField);
                BPManager.Instance.AnnotationManager.SetSelectedAnnotation(this, null);
                this.lastZoomField = null;
            }
        }
    }
}
