/*
 * Viewer designer for electronic documents. When an IEDocViewer panel is initialized, the designer
 * keeps it and loads the item into it as a QFElectronicDocument. Text panels show the manager's
 * current page. Image panels are deliberately left alone, and the first panel is set to the Edoc
 * view.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.UI;
using Obnevio.UI.Viewer;
using System;
using Obnevio.BatchProcessor.ComponentModel;
using IEDocViewer = Obnevio.QuickFields.UI.IEDocViewer;

namespace Obnevio.QuickFields.ComponentModel.Design
{
	public class QFViewEdocItemDesigner : BPViewItemDesigner
	{
    
		private IEDocViewer currentEdocPanel;

		public QFViewEdocItemDesigner(object item)
			:base(item)
		{
		}

		protected override void InitializePanel(ViewerPanel panel, ViewerOptions options)
		{
			IEDocViewer edocPanel = panel as IEDocViewer;
			if (edocPanel != null)
			{
				currentEdocPanel = edocPanel;
				// If the item is not a QFElectronicDocument, the cast yields null and that null is
				// what the panel receives.
				currentEdocPanel.SetDocument(this.Item as QFElectronicDocument);
			}

			base.InitializePanel(panel, options);
		}

		protected override void OnViewItemText(ITextViewer textPanel, ViewerOptions options)
		{
			// Text follows the current page rather than this item; with no current page, the text
			// panel is cleared with an empty path.
			Page page = BPManager.Instance.CurrentPage;

			if (page != null)
			{
				textPanel.CurrentTextFile = page.TextFile;
			}
			else
			{
				textPanel.CurrentTextFile = string.Empty;
			}
		}

		protected override void OnViewItemImage(IImageViewerEx imagePanel, ViewerOptions options)
		{
			//DO NOTHING
		}

		protected override void OnAfterPanelsInitialized(IServiceProvider serviceProvider, ViewerOptions options)
		{
			// The key is assigned before the base call so that the base already sees Edoc as the
			// first panel.
			options.Panel1Key = "Edoc";
			base.OnAfterPanelsInitialized(serviceProvider, options);
		}
	}
}
