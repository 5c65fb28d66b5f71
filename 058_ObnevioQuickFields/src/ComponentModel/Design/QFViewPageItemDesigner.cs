/*
 * Viewer designer for pages that chooses panels according to the page's parent. For a page of a
 * QFElectronicDocument, panel setup loads that parent into any IEDocViewer panel. After the panels
 * are initialized, the layout becomes Edoc plus Text when the page has no image file, or Image
 * plus Text when it has one, and in the latter case any open electronic document is closed. Pages
 * with other parents always get Image plus Text.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.UI;
using Obnevio.UI.Viewer;
using System;
using System.Collections.Generic;
using IEDocViewer = Obnevio.QuickFields.UI.IEDocViewer;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class QFViewPageItemDesigner : BPViewItemDesigner
    {
        private IEDocViewer currentEdocPanel;

        public QFViewPageItemDesigner(BatchProcessor.ComponentModel.Page item) : base(item)
        {
        }

        protected override void InitializePanel(ViewerPanel panel, ViewerOptions options)
        {
            BatchProcessor.ComponentModel.Page page = Item as BatchProcessor.ComponentModel.Page;
            if (page != null)
            {
                // Only pages whose parent is an electronic document feed the edoc panel; other
                // pages leave that panel as it was.
                QFElectronicDocument document = page.Parent as QFElectronicDocument;
                if (document != null)
                {
                    IEDocViewer edocPanel = panel as IEDocViewer;
                    if (edocPanel != null)
                    {
                        currentEdocPanel = edocPanel;
                        currentEdocPanel.SetDocument(document);
                    }
                }
            }

            base.InitializePanel(panel, options);
        }

        protected override void
            OnAfterPanelsInitialized(IServiceProvider serviceProvider, ViewerOptions options)
        {
            // The base runs first, so the keys assigned below replace any the base chose.
            base.OnAfterPanelsInitialized(serviceProvider, options);
            BatchProcessor.ComponentModel.Page page = Item as BatchProcessor.ComponentModel.Page;
            if (page != null)
            {
                if (page.Parent is QFElectronicDocument)
                {
                    // Without an IViewer service, or without an IEDocViewer panel on it, an
                    // electronic-document page keeps whatever keys the base set.
                    IViewer viewer = (IViewer) serviceProvider.GetService(typeof(IViewer));
                    if (viewer != null)
                    {
                        IEDocViewer edocPanel = viewer.GetPanelService<IEDocViewer>();
                        if (edocPanel != null)
                        {
                            // A null or empty ImageFile shows the electronic document in Panel1;
                            // any non-empty path switches Panel1 to the image.
                            if (string.IsNullOrEmpty(page.ImageFile))
                            {
                                options.Panel1Key = "Edoc";
                                options.Panel2Key = "Text";
                            }
                            else if (!string.IsNullOrEmpty(page.ImageFile))
                            {
                                options.Panel1Key = "Image";
                                options.Panel2Key = "Text";
                                // CloseDocument is called only while a document is open, so the
                                // edoc view is not left showing beside the image.
                                if (edocPanel.IsViewingDocument)
                                    edocPanel.CloseDocument();
                            }
                        }
                    }
                }
                else
                {
                    options.Panel1Key = "Image";
                    options.Panel2Key = "Text";
                }
            }
        }

        /// <summary>
        /// Both default-panel overrides just return the base choice.
        /// </summary>
        protected override ViewerPanel GetDefaultPanel1(List<ViewerPanel> itemPanels)
        {
            return base.GetDefaultPanel1(itemPanels);
        }

        protected override ViewerPanel GetDefaultPanel2(List<ViewerPanel> itemPanels)
        {
            return base.GetDefaultPanel2(itemPanels);
        }
    }
}
