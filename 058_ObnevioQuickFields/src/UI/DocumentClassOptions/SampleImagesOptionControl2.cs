/*
 * Edits a document class's sample images in a split view, with a page list on one side and a
 * preview on the other. Initialize builds SamplePage entries from a separate working SampleImages
 * object. Requests from either child go through HandleProcessingRequest, which can add, import,
 * scan, import text or OCR; each replaces files on the selected page and records the files it
 * created and the files it replaced. ApplyChanges rebuilds the working object from the page list,
 * copies it into the class, and re-selects the chosen sample in the item designer. On dispose,
 * those records decide which files are deleted.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Runtime;
using Obnevio.QuickFields.UI.SamplePages;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
	public class SampleImagesOptionControl2 : RtlUserControl, IDocumentClassOptionControlResizable, IDocumentClassOptionControl, IDisposable, IComparer<SamplePage>
	{
		/// <summary>
		/// Records distinct, non-empty paths that exist on disk when added; DeleteAllFiles deletes
		/// those still present, reporting each failure and continuing.
		/// </summary>
		private class FileCollection
		{
			private List<string> files = new List<string>();

			public void Add(string file)
			{
				// Empty, already-listed or missing paths are ignored, so each path is held at most
				// once.
				if (!string.IsNullOrEmpty(file) && !files.Contains(file) && File.Exists(file))
				{
					files.Add(file);
				}
			}

			public void Clear()
			{
				files.Clear();
			}

			public void DeleteAllFiles()
			{
				foreach (string file in files)
				{
					if (!string.IsNullOrEmpty(file) && File.Exists(file))
					{
						// Each delete has its own try so that one failure does not stop the rest.
						try
						{
							File.Delete(file);
						}
						catch (Exception ex)
						{
							BaseProject.ShowErrorMessage(ex);
						}
					}
				}
			}
		}

		private bool readOnly;

		private SampleImages temporarySamples;

		private ManagePagesControl uxPagesControl;

		private PreviewControl uxPreview;

		private bool doingProcessing;

		/// <summary>
		/// Set by ApplyChanges; Dispose uses it to decide whether to delete the created files or
		/// the replaced ones.
		/// </summary>
		private bool changesWereApplied;

		private IContainer components;

		private RtlSplitContainer uxContainer;

		private bool isValid = true;

		private FileCollection filesCreated = new FileCollection();

		private FileCollection filesMadeObsolete = new FileCollection();

		public event EventHandler IsValidChanged;

		public event EventHandler<EventArgs<Exception>> ErrorOccurred;

		public event EventHandler BeforeScanImage;

		public event EventHandler AfterScanImage;

		public bool IsValid
		{
			get
			{
				return isValid;
			}
			protected set
			{
				if (isValid != value)
				{
					isValid = value;
					OnIsValidChanged();
				}
			}
		}

		public bool IsModified
		{
			get;
			protected set;
		}

		public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				if (readOnly != value)
				{
					readOnly = value;
					uxPagesControl.ReadOnly = readOnly;
					uxPreview.ReadOnly = readOnly;
				}
			}
		}

		public string HelpTopicID => "Sample Images";

		/// <summary>
		/// While true, the form and preview show a wait cursor and both child controls are told;
		/// the equality check skips repeat assignments.
		/// </summary>
		protected bool DoingProcessing
		{
			get
			{
				return doingProcessing;
			}
			set
			{
				if (doingProcessing != value)
				{
					doingProcessing = value;
					Form form = base.FindForm();
					if (form != null)
					{
						form.Cursor = (doingProcessing ? Cursors.WaitCursor : Cursors.Default);
						uxPreview.Cursor = form.Cursor;
					}
					uxPagesControl.DoingProcessing = value;
					uxPreview.DoingProcessing = value;
				}
			}
		}

		public SampleImagesOptionControl2()
		{
			InitializeComponent();
			// The children are built here, after InitializeComponent has created the split
			// container that hosts them; both send RequestProcessing to the same handler.
			uxPagesControl = new ManagePagesControl();
			uxPagesControl.Dock = DockStyle.Fill;
			uxPagesControl.SelectedPageChanged += HandlePagesControl_SelectedPageChanged;
			uxPagesControl.RequestProcessing += HandleProcessingRequest;
			uxPagesControl.ValueChanged += HandlePagesControl_ValueChanged;
			uxPagesControl.PageRemoved += HandlePagesControl_PageRemoved;
			uxContainer.Panel1.Controls.Add(uxPagesControl);
			uxPreview = new PreviewControl();
			uxPreview.Dock = DockStyle.Fill;
			uxPreview.BackColor = SystemColors.Control;
			uxPreview.RequestProcessing += HandleProcessingRequest;
			uxContainer.Panel2.Controls.Add(uxPreview);
			uxContainer.SplitterColor = SystemColors.Control;
		}

		/// <summary>
		/// Pairs with OnResizeEnd, which resumes the page list's layout with a layout pass and
		/// restores the splitter colour.
		/// </summary>
		public void OnResizeBegin()
		{
			uxContainer.SplitterColor = Color.Transparent;
			uxPagesControl.SuspendLayout();
		}

		public void OnResizeEnd()
		{
			uxPagesControl.ResumeLayout(performLayout: true);
			uxContainer.SplitterColor = SystemColors.Control;
		}

		public void Initialize(QF8DocumentClass docClass, IServiceProvider serviceProvider)
		{
			// Edits go to this separate object; the class receives them only through CopySamples
			// in ApplyChanges.
			temporarySamples = new SampleImages(docClass.SampleImages);
			SetValuesToUI();
			IsModified = false;
		}

		public void ApplyChanges(QF8DocumentClass docClass)
		{
			// Tells Dispose to keep the created files and delete the replaced ones.
			changesWereApplied = true;
			GetValuesFromUI();
			if (temporarySamples != null)
			{
				docClass.SampleImages.CopySamples(temporarySamples);
				if (BPManager.Instance.CurrentItem != null)
				{
					// Only when an item is open in the designer: the first sample whose name
					// matches the selected page is shown and recorded as this class's chosen
					// sample.
					SamplePage selectedSamplePage = uxPagesControl.SelectedSamplePage;
					foreach (SampleImage sampleImage2 in docClass.SampleImages)
					{
						if (selectedSamplePage != null && selectedSamplePage.Image.Name == sampleImage2.Name)
						{
							BPManager.Instance.CurrentItemDesigner.ViewItem(sampleImage2);
							BPItemDesigner.UserSelectedSampleImage[docClass] = sampleImage2;
							break;
						}
					}
				}
			}
			IsModified = false;
		}

		/// <summary>
		/// Null pages, and pages without an image, sort first; otherwise pages are ordered by
		/// SampleImageNumber, so 3, 1, 2 becomes 1, 2, 3.
		/// </summary>
		int IComparer<SamplePage>.Compare(SamplePage first, SamplePage second)
		{
			if (first == null || first.Image == null)
			{
				return -1;
			}
			if (second == null || second.Image == null)
			{
				return 1;
			}
			return first.Image.SampleImageNumber.CompareTo(second.Image.SampleImageNumber);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// After an apply, the replaced files are deleted; without one, the files created
				// in this session are deleted, which leaves the class's previous files in place.
				if (changesWereApplied)
				{
					filesCreated.Clear();
					filesMadeObsolete.DeleteAllFiles();
				}
				else
				{
					filesMadeObsolete.Clear();
					filesCreated.DeleteAllFiles();
				}
			}
			base.Dispose(disposing);
		}

		protected virtual void OnIsValidChanged()
		{
			if (this.IsValidChanged != null)
			{
				this.IsValidChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnErrorOccurred(Exception ex)
		{
			if (this.ErrorOccurred != null)
			{
				this.ErrorOccurred(this, new EventArgs<Exception>(ex));
			}
		}

		protected virtual void OnBeforeScanImage()
		{
			if (this.BeforeScanImage != null)
			{
				this.BeforeScanImage(this, EventArgs.Empty);
			}
		}

		protected virtual void OnAfterScanImage()
		{
			if (this.AfterScanImage != null)
			{
				this.AfterScanImage(this, EventArgs.Empty);
			}
		}

		protected void ValidateConfiguration()
		{
			// Validity is decided by the page list.
			IsValid = uxPagesControl.IsValid();
		}

		private void GetValuesFromUI()
		{
			// Rebuilds the working object in page-list order; when no page is marked default, the
			// first entry becomes the default.
			temporarySamples.Clear();
			SamplePage[] samplePages = uxPagesControl.SamplePages;
			foreach (SamplePage samplePage in samplePages)
			{
				temporarySamples.Add(samplePage.Image);
			}
			if (uxPagesControl.DefaultSamplePage != null)
			{
				temporarySamples.DefaultSampleImage = uxPagesControl.DefaultSamplePage.Image;
			}
			else
			{
				temporarySamples.DefaultSampleImage = temporarySamples[0];
			}
		}

		private void SetValuesToUI()
		{
			List<SamplePage> list = new List<SamplePage>();
			if (temporarySamples != null)
			{
				SamplePage samplePage = null;
				SamplePage samplePage2 = null;
				foreach (SampleImage temporarySample in temporarySamples)
				{
					if (temporarySample != null)
					{
						SamplePage samplePage3 = new SamplePage(temporarySample);
						// The default page is the one matching DefaultSampleImage, or else the
						// first page.
						if (samplePage == null || temporarySample == temporarySamples.DefaultSampleImage)
						{
							samplePage = samplePage3;
						}
						// With an item open, the selection is the page whose number matches the
						// designer's current sample; otherwise it follows the default page.
						if (BPManager.Instance.CurrentItem != null)
						{
							SampleImage sampleImage = BPManager.Instance.CurrentItemDesigner.CurrentSampleImage as SampleImage;
							if (sampleImage != null && sampleImage.SampleImageNumber == samplePage3.Image.SampleImageNumber)
							{
								samplePage2 = samplePage3;
							}
						}
						else
						{
							samplePage2 = samplePage;
						}
						list.Add(samplePage3);
					}
				}
				list.Sort(this);
				uxPagesControl.SamplePages = list.ToArray();
				uxPagesControl.DefaultSamplePage = samplePage;
				uxPagesControl.SelectedSamplePage = ((samplePage2 != null) ? samplePage2 : samplePage);
			}
		}

		private void GetImageByImporting()
		{
			try
			{
				DoingProcessing = true;
				using (QFSampleImageImporter qFSampleImageImporter = new QFSampleImageImporter())
				{
					// Example: if the selected page has number 4 at index 2 and three images come
					// back, the first replaces that page's file, and the other two get numbers 5
					// and 6 and are inserted at indices 3 and 4.
					List<SampleImage> list = qFSampleImageImporter.ImportNewSampleImages(doOCR: false, new List<int>(), 1, new SampleImageImportOptions());
					if (list != null)
					{
						SamplePage selectedSamplePage = uxPagesControl.SelectedSamplePage;
						int selectedSamplePageIndex = uxPagesControl.SelectedSamplePageIndex;
						int sampleImageNumber = selectedSamplePage.Image.SampleImageNumber;
						for (int i = 0; i < list.Count; i++)
						{
							SampleImage sampleImage = list[i];
							if (i == 0)
							{
								// The old image file is marked obsolete; the text is deleted
								// because it described the previous image.
								filesMadeObsolete.Add(selectedSamplePage.Image.ImageFile);
								selectedSamplePage.Image.ImageFile = sampleImage.ImageFile;
								selectedSamplePage.Image.DeleteText();
								uxPagesControl.RefreshSelectedPage();
								uxPreview.RefreshSelectedPage();
							}
							else
							{
								sampleImage.Name = string.Format(Resources.SamplePage_MultiPageNameFormat, selectedSamplePage.Image.Name, i + 1);
								sampleImage.SampleImageNumber = sampleImageNumber + i;
								uxPagesControl.InsertNew(new SamplePage(sampleImage), selectedSamplePageIndex + i);
							}
							// Every imported file is recorded as created, including the one that
							// replaced the selected page's image.
							filesCreated.Add(sampleImage.ImageFile);
						}
						ValidateConfiguration();
						IsModified = true;
					}
				}
			}
			catch (Exception e)
			{
				// Errors are reported both in a message box and through the project's error
				// display; finally always clears DoingProcessing.
				BPManager.ShowErrorBox(e.Message);
				BaseProject.ShowErrorMessage(e, showInDialog: true);
			}
			finally
			{
				DoingProcessing = false;
			}
		}

		private void GetImageByScanning()
		{
			try
			{
				DoingProcessing = true;
				// BeforeScanImage and AfterScanImage bracket the scan; AfterScanImage is raised in
				// finally, so it also fires after a failure.
				OnBeforeScanImage();
				using (QFSampleImageImporter qFSampleImageImporter = new QFSampleImageImporter())
				{
					SampleImage sampleImage = qFSampleImageImporter.ScanNewSampleImage(doOCR: false);
					if (sampleImage != null)
					{
						filesMadeObsolete.Add(uxPagesControl.SelectedSamplePage.Image.ImageFile);
						uxPagesControl.SelectedSamplePage.Image.ImageFile = sampleImage.ImageFile;
						uxPagesControl.SelectedSamplePage.Image.DeleteText();
						uxPagesControl.RefreshSelectedPage();
						uxPreview.RefreshSelectedPage();
						filesCreated.Add(sampleImage.ImageFile);
						ValidateConfiguration();
						IsModified = true;
					}
				}
			}
			catch (Exception e)
			{
				BPManager.ShowErrorBox(e.Message);
				BaseProject.ShowErrorMessage(e, showInDialog: true);
			}
			finally
			{
				OnAfterScanImage();
				DoingProcessing = false;
			}
		}

		private void GetTextByImporting()
		{
			try
			{
				DoingProcessing = true;
				using (QFSampleImageImporter qFSampleImageImporter = new QFSampleImageImporter())
				{
					// The old path is read before the import so it can be marked obsolete, and the
					// path afterwards is marked created.
					string textFile = uxPagesControl.SelectedSamplePage.Image.TextFile;
					SampleImage image = uxPagesControl.SelectedSamplePage.Image;
					if (qFSampleImageImporter.ImportSampleText(image))
					{
						filesMadeObsolete.Add(textFile);
						uxPagesControl.RefreshSelectedPage();
						uxPreview.RefreshSelectedPage();
						filesCreated.Add(image.TextFile);
						ValidateConfiguration();
						IsModified = true;
					}
				}
			}
			catch (Exception e)
			{
				BPManager.ShowErrorBox(e.Message);
				BaseProject.ShowErrorMessage(e, showInDialog: true);
			}
			finally
			{
				DoingProcessing = false;
			}
		}

		private void GetTextByOCRing()
		{
			try
			{
				DoingProcessing = true;
				using (QFSampleImageImporter qFSampleImageImporter = new QFSampleImageImporter())
				{
					using (SampleImageOCROptionsDialog form = new SampleImageOCROptionsDialog())
					{
						// A cancelled options dialog returns early; finally still clears
						// DoingProcessing.
						if (form.ShowDialogRtl(this) == DialogResult.Cancel)
						{
							return;
						}
					}
					SampleImage image = uxPagesControl.SelectedSamplePage.Image;
					// Both old paths are captured because OCR produces a new text file and a new
					// location file.
					string textFile = image.TextFile;
					string locFile = image.LocFile;
					if (qFSampleImageImporter.DoOCR(image, force: true))
					{
						filesMadeObsolete.Add(textFile);
						filesMadeObsolete.Add(locFile);
						uxPagesControl.RefreshSelectedPage();
						uxPreview.RefreshSelectedPage();
						filesCreated.Add(image.TextFile);
						filesCreated.Add(image.LocFile);
						ValidateConfiguration();
						IsModified = true;
					}
				}
			}
			catch (Exception e)
			{
				BPManager.ShowErrorBox(e.Message);
				BaseProject.ShowErrorMessage(e, showInDialog: true);
			}
			finally
			{
				DoingProcessing = false;
			}
		}

		private void HandleProcessingRequest(object sender, RequestEventArgs<ProcessingType> e)
		{
			// AddNew appends a page with the default name, selects it and starts name editing; a
			// request type not handled here is ignored.
			if (e.Value == ProcessingType.AddNew)
			{
				SampleImage sampleImage = new SampleImage();
				sampleImage.Name = Resources.SamplePage_DefaultName;
				PageItem pageItem = uxPagesControl.InsertNew(new SamplePage(sampleImage), -1);
				pageItem.ValueControl.IsSelected = true;
				pageItem.ValueControl.IsEditingName = true;
			}
			else if (e.Value == ProcessingType.ImportImage)
			{
				GetImageByImporting();
			}
			else if (e.Value == ProcessingType.Scan)
			{
				GetImageByScanning();
			}
			else if (e.Value == ProcessingType.ImportText)
			{
				GetTextByImporting();
			}
			else if (e.Value == ProcessingType.OCR)
			{
				GetTextByOCRing();
			}
		}

		private void HandlePagesControl_SelectedPageChanged(object sender, EventArgs<SamplePage> e)
		{
			// The preview follows the selection, and a null page clears it.
			uxPreview.SelectedSampleImage = ((e.Value != null) ? e.Value.Image : null);
		}

		private void HandlePagesControl_ValueChanged(object sender, EventArgs e)
		{
			IsModified = true;
			ValidateConfiguration();
		}

		private void HandlePagesControl_PageRemoved(object sender, EventArgs<SamplePage> e)
		{
			// All three files of a removed page are marked obsolete; FileCollection skips paths
			// that are empty or absent.
			filesMadeObsolete.Add(e.Value.Image.ImageFile);
			filesMadeObsolete.Add(e.Value.Image.TextFile);
			filesMadeObsolete.Add(e.Value.Image.LocFile);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SampleImagesOptionControl2));
			uxContainer = new RtlSplitContainer();
			((ISupportInitialize)uxContainer).BeginInit();
			uxContainer.SuspendLayout();
			base.SuspendLayout();
			resources.ApplyResources(uxContainer, "uxContainer");
			uxContainer.Name = "uxContainer";
			uxContainer.RightToLeftLayout = false;
			uxContainer.SplitterColor = Color.Transparent;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(uxContainer);
			base.Name = "SampleImagesOptionControl2";
			((ISupportInitialize)uxContainer).EndInit();
			uxContainer.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
