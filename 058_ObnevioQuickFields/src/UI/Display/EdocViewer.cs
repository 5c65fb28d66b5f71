/*
 * Shows an electronic document inside this panel. When no document is open, it paints a centered
 * summary of the current document instead: type name, name and size, and file icon. SetDocument
 * stores the document, resolves a viewer for it from the QuickFields edoc manager and builds the
 * summary lines. ViewDocument closes any open view, has that viewer open the document into a new
 * child panel, and marks the panel as viewing. CloseDocument tells the viewer to close, drops it
 * and disposes the child controls so the summary shows again; a double-click opens the current
 * document when nothing is being viewed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.UI;
using Obnevio.UI.Viewer;

namespace Obnevio.QuickFields.UI.Display
{
	public class EdocViewer : Obnevio.UI.Viewer.ViewerPanel, IEDocViewer
	{
		#region Constructors
		public EdocViewer()
		{
			InitializeComponent();
		}
		#endregion

		#region Fields
		/// <summary>
		/// Set after OnViewDocument returns, whether or not the viewer opened the document; only
		/// CloseDocument resets it.
		/// </summary>
		private bool isViewingDocument = false;
		/// <summary>
		/// Resolved by SetDocument, or by OnViewDocument when still null; OnCloseDocument sets it
		/// back to null.
		/// </summary>
		private EdocViewerBase currentViewer = null;
		private string applicationName = string.Empty;
		/// <summary>
		/// Owned by this panel: LookUpDocumentInformation and Dispose dispose it before replacing
		/// or dropping it. OnPaint draws it beside the first summary line.
		/// </summary>
		private System.Drawing.Image iconImage = null;
		/// <summary>
		/// Summary lines for OnPaint: the type name first, then name and size only when the file
		/// exists on disk.
		/// </summary>
		private List<string> linesToWrite = new List<string>();
		private QFElectronicDocument currentDocument = null;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Properties
		public bool IsViewingDocument { get { return isViewingDocument; } }
		#endregion
        
		#region Methods
		#region Viewer Methods
		public void CloseDocument()
		{
			isViewingDocument = false;
			OnCloseDocument();
		}

		/// <summary>
		/// An error from the viewer's own close is shown but does not stop the cleanup. When no
		/// viewer is set, the child controls are left in place.
		/// </summary>
		protected virtual void OnCloseDocument()
		{
			if (CurrentViewerBase != null)
			{
				try
				{
					CurrentViewerBase.CloseDocument();
				}
				catch (Exception ex)
				{
					BaseProject.ShowErrorMessage(ex);
				}

				currentViewer = null;

				OnShowDefaultScreenControl();
			}
		}

		/// <summary>
		/// The controls are copied out and the collection cleared before disposing, so disposal
		/// never walks the live collection while it changes.
		/// </summary>
		protected virtual void OnShowDefaultScreenControl()
		{
			Visible = true;
			Control[] controlsToDispose = new Control[this.Controls.Count];
			this.Controls.CopyTo(controlsToDispose, 0);
			this.Controls.Clear();

			foreach (Control control in controlsToDispose)
			{
				control.Dispose();
			}
		}

		public void ViewDocument()
		{
			ViewDocument(currentDocument);
		}

		public void ViewDocument(EdocViewerOptions options)
		{
			ViewDocument(currentDocument, options);
		}

		public void ViewDocument(QFElectronicDocument doc)
		{
			ViewDocument(doc, CreateDefaultViewerOptions());
		}

		/// <summary>
		/// CloseDocument clears currentViewer, so OnViewDocument resolves a viewer for doc again
		/// rather than reusing the old one.
		/// </summary>
		public virtual void ViewDocument(QFElectronicDocument doc, EdocViewerOptions options)
		{
			if (isViewingDocument)
			{
				CloseDocument();
			}

			OnViewDocument(doc, options);
			isViewingDocument = true;
		}

		/// <summary>
		/// OnPaint centers the summary on Width and Height, so any resize needs a full repaint.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			Invalidate();
			base.OnResize(e);
		}
		#endregion

		#region IEDocViewer Implementation and Related Methods
		protected virtual void OnViewDocument(QFElectronicDocument doc, EdocViewerOptions options)
		{
			try
			{
				if (currentViewer == null)
				{
					currentViewer = QFManager.Instance.EdocManager.RetrieveViewer(doc);
				}

				if (currentViewer != null)
				{
					// A fill-docked panel is created as the host the viewer draws into; clearing
					// Controls first leaves it as the only child.
					SuspendLayout();
					Controls.Clear();
					Panel newControl = new Panel();
					newControl.Dock = DockStyle.Fill;
					newControl.Height = Height;
					newControl.Width = Width;
					Controls.Add(newControl);

					if (currentViewer.OpenDocument(newControl, doc))
					{
						// On success, the item viewer's "Edoc" key goes into whichever slot
						// InvertPanels selects, and the current page is cleared.
						if (((IViewerLayoutDesign)BPManager.Instance.ItemViewer).InvertPanels)
							BPManager.Instance.ItemViewer.Panel2Key = "Edoc";
						else
							BPManager.Instance.ItemViewer.Panel1Key = "Edoc";
						BPManager.Instance.CurrentPage = null;
					}
					else
					{
						// On failure the empty host is removed and every error the viewer
						// collected is reported.
						Controls.Remove(newControl);
						foreach (Exception ex in currentViewer.ViewerErrors)
						{
							BaseProject.ShowErrorMessage(ex);
						}
					}
					ResumeLayout();
				}
				else
				{
					// No viewer matched the file, so the error names the file's extension and is
					// shown both as a box and as a message.
					Exception ex = ER.NewInvalidOperationException(ER.NoEdocViewerForExtension, Path.GetExtension(doc.ElectronicFile));
					BPManager.ShowErrorBox(ex.Message);
					BaseProject.ShowErrorMessage(ex, true);
				}
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex, true);
				BPManager.ShowErrorBox(ex.Message);
			}

			// The summary is rebuilt after every attempt, successful or not, but only for a
			// non-null document.
			if (doc != null)
				LookUpDocumentInformation(doc);
		}

		public EdocViewerBase CurrentViewerBase
		{
			get { return currentViewer; }
		}

		protected override bool UseOwnInterfacesAsServices
		{
			get
			{
				return true;
			}
		}
		#endregion

		/// <summary>
		/// Each line is measured and advanced by its height plus 6 px, and the block is centered
		/// vertically. For example, two 13 px lines give a total of 38; in a 200 px panel the first
		/// line is drawn at y 81 and the second at y 100. X is fixed at Width/2 - 64, and the 32x32
		/// icon sits 36 px left of the first line.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			int totalHeight = 0;
			int lineSpacing = 6;

			Size textSize = Size.Empty;
			List<System.Drawing.Size> sizes = new List<System.Drawing.Size>();
			foreach (string line in linesToWrite)
			{
				textSize = System.Windows.Forms.TextRenderer.MeasureText(e.Graphics, line, Font,
					System.Drawing.Size.Empty, System.Windows.Forms.TextFormatFlags.Default);

				sizes.Add(textSize);

				totalHeight += textSize.Height + lineSpacing;
			}

			int y = (Height - totalHeight) / 2;
			for (int i = 0; i < linesToWrite.Count; i++)
			{
				string line = linesToWrite[i];
				textSize = sizes[i];

				Point point = new Point((Width / 2) - 64, y);

				y += textSize.Height + lineSpacing;

				TextRenderer.DrawText(e.Graphics, line, Font, point, ForeColor, BackColor, TextFormatFlags.Default);

				if (i == 0 && iconImage != null)
				{
					e.Graphics.DrawImageUnscaledAndClipped(iconImage, new System.Drawing.Rectangle(point.X - 36, point.Y, 32, 32));
				}
			}

			base.OnPaint(e);
		}

		public QFElectronicDocument CurrentDocument
		{
			get { return currentDocument; }
		}

		/// <summary>
		/// Nothing happens when the same instance is set again and a viewer already exists.
		/// Otherwise any open view is closed before the new document and viewer are stored.
		/// </summary>
		public void SetDocument(QFElectronicDocument document)
		{
			if (!Object.ReferenceEquals(currentDocument, document) || currentViewer == null)
			{
				CloseDocument();
				currentDocument = document;
				currentViewer = QFManager.Instance.EdocManager.RetrieveViewer(document);
				LookUpDocumentInformation(document);
			}
		}

		/// <summary>
		/// The name falls back to the file's own name when the document's Name is empty. The old
		/// icon is disposed before a new one is extracted.
		/// </summary>
		protected virtual void LookUpDocumentInformation(QFElectronicDocument document)
		{
			linesToWrite.Clear();

			linesToWrite.Add(QFManager.Instance.EdocManager.LookupDocumentTypeName(document));

			if (!String.IsNullOrEmpty(document.ElectronicFile) && File.Exists(document.ElectronicFile))
			{
				FileInfo info = new FileInfo(document.ElectronicFile);
				string name = (String.IsNullOrEmpty(document.Name)) ? info.Name : document.Name;
				string fileSize = QFManager.Instance.EdocManager.FormatFileSize(info.Length);
				string pageTitle = String.Format(Resources.EDocViewerNameAndSizeFormat, name, fileSize);
				linesToWrite.Add(pageTitle);
			}

			if (iconImage != null)
			{
				iconImage.Dispose();
				iconImage = null;
			}

			iconImage = QFManager.Instance.EdocManager.ExtractFileIconImage(document, true);
		}

		/// <summary>
		/// Returns null unless a subclass overrides it; the options-less ViewDocument overloads and
		/// the double-click pass this value on.
		/// </summary>
		protected virtual EdocViewerOptions CreateDefaultViewerOptions()
		{
			return null;
		}
		#endregion

		#region Handlers
		private void HandleEdocViewerDoubleClick(object sender, EventArgs e)
		{
			if (!isViewingDocument)
			{
				ViewDocument(currentDocument, CreateDefaultViewerOptions());
			}
		}
		#endregion

		#region Disposal

		/// <summary>
		/// The icon is disposed whether or not disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			if (iconImage != null)
			{
				iconImage.Dispose();
				iconImage = null;
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/* Commenting out lines of the WFD generated code here or there may result in
		 * errors in the InitializeComponent method due to missing delegates.  You could
		 * use the Replace method to remove anything you've changed before recompiling. */
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(EdocViewer));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.Name = "EdocViewer";
			this.DoubleClick += new System.EventHandler(HandleEdocViewerDoubleClick);
			this.ResumeLayout(false);
		}
		#endregion
	}

}
