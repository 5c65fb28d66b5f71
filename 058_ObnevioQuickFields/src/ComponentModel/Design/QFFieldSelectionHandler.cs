/*
 * Keeps the image viewer in step with the field being edited. When a field gains selection, its
 * zoom field is looked up and the viewer zooms to that region, switching to the matching sample
 * image of a document class if needed. The zoom in effect before the first such change is kept in
 * lastZoom and put back when selection is lost. If the image control has focus at that moment, the
 * restore waits for that control's LostFocus instead. The viewer tools come from the context's
 * services, or else from the item viewer panel, during OnInitializeContext.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.UI;
using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// A <see cref="FieldSelectionExtender"/> object which alters the image viewer
    /// to stay in sync with the field the user is currently editing
    /// </summary>
    public class QFFieldSelectionHandler : FieldSelectionExtender
    {
        private IImageViewerToolsEx imageViewerTools;
        /// <summary>
        /// Null means no zoom is saved. It is set by the first ProcessZoomField and cleared on each
        /// restore.
        /// </summary>
        private ImageZoomOption lastZoom;
        private BPAnnotationCollection zoomFieldCollection;

        protected ImageZoomOption LastZoom
        {
            get { return this.lastZoom; }
            set { this.lastZoom = value; }
        }

        protected BPAnnotationCollection ZoomFieldCollection
        {
            get { return this.zoomFieldCollection; }
            set { this.zoomFieldCollection = value; }
        }

        protected IImageViewerToolsEx ImageViewerTools
        {
            get { return this.imageViewerTools; }
        }


        protected override void OnInitializeContext()
        {
            // Context services are tried first; the item viewer panel is only a fallback when they
            // give none.
            this.imageViewerTools = GetService<IImageViewerToolsEx>();
            if (this.imageViewerTools == null &&
                BPManager.Instance.ItemViewer != null)
            {
                this.imageViewerTools = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerToolsEx>();
            }
            base.OnInitializeContext();
        }

        public override void NotfiySelectionGain(FieldProperties field, int fieldValueIndex)
        {
            ISessionItem document = this.Context.Instance as ISessionItem;
            // Zoom only follows selection for the item currently open in the manager. A QFDocument
            // must also have reached the Loaded state, while other session items pass straight
            // through.
            if (document != null &&
                BPManager.Instance.CurrentItem == document)
            {
                QFDocument fDocument = this.Context.Instance as QFDocument;
                if (fDocument == null ||
                    fDocument.HasState(QFDocumentState.Loaded))
                {
                    ZoomField zoomField = ZoomFieldUtility.GetZoomField(field, this.Context.Instance);
                    this.ProcessZoomField(zoomField);
                }
            }
        }

        public override void NotifySelectionLost(FieldProperties field)
        {
            // While focus is in the image control the current zoom is left as it is, and
            // HandleImageControlLostFocus restores the saved one later.
            Control focusedControl = BPManager.Instance.MainForm.FindFocus();
            if (focusedControl == null ||
                focusedControl.Name != "uxImageControl")
            {
                if (this.lastZoom != null &&
                    this.imageViewerTools != null)
                {
                    this.imageViewerTools.CurrentZoom = this.lastZoom;
                    this.lastZoom = null;
                }
            }
            else
            {
                if (focusedControl != null &&
                    focusedControl.Name == "uxImageControl")
                {
                    focusedControl.LostFocus += this.HandleImageControlLostFocus;
                }
            }
        }

        protected virtual void ProcessZoomField(ZoomField zoomField)
        {
            if (zoomField != null &&
                this.imageViewerTools != null &&
                zoomField.Enabled)
            {
                if (this.lastZoom == null)
                {
                    this.lastZoom = this.imageViewerTools.CurrentZoom;
                }

                DocumentClass document = this.Context.Instance as DocumentClass;
                // PageNumber is one-based, so page 1 maps to SampleImages[0]. The sample image is
                // switched only when it differs from the one already shown.
                if (document != null &&
                    zoomField.PageNumber > 0 &&
                    document.SampleImages.Count >= zoomField.PageNumber)
                {
                    SampleImage image = document.SampleImages[zoomField.PageNumber - 1];
                    if (BPManager.Instance.CurrentItemDesigner.CurrentSampleImage != image)
                    {
                        BPManager.Instance.CurrentItemDesigner.ViewSampleImage(image);
                    }
                }

                var zoom = new ImageZoomOption(ImageZoomOption.ZoomMethod.ShowRegion, zoomField.ViewRegion);
                // Action, percent and region are compared so that an unchanged zoom is not
                // reassigned to the viewer.
                if (this.imageViewerTools.CurrentZoom.ZoomAction != zoom.ZoomAction ||
                    this.imageViewerTools.CurrentZoom.ZoomPercent != zoom.ZoomPercent ||
                    this.imageViewerTools.CurrentZoom.ZoomRegion != zoom.ZoomRegion)
                {
                    this.imageViewerTools.CurrentZoom = zoom;
                }
            }
        }

        private void HandleImageControlLostFocus(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control != null && control.Name == "uxImageControl")
            {
                // The handler unsubscribes itself, so it runs once for each deferral.
                control.LostFocus -= this.HandleImageControlLostFocus;
                if (this.lastZoom != null && this.imageViewerTools != null)
                {
                    this.imageViewerTools.CurrentZoom = this.lastZoom;
                    this.lastZoom = null;
                }
            }
        }

    }
}
