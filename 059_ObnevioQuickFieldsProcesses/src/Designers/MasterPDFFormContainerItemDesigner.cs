using System;
using System.Collections.Generic;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.UI;
using Obnevio.Base;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.QuickFields.Processes.Proxies;

namespace Obnevio.QuickFields.Processes.Designers
{
	/// <summary>
	/// The designer that provides property grid editing functionality for PDF master forms.
	/// </summary>
	public class MasterPDFFormContainerItemDesigner : BPMasterFormContainerItemDesigner, ISampleEDocDesigner
	{
		/// <summary>
		/// Gets the pre-processing item that owns the current item.
		/// </summary>
		private QFPreProcessing PreProcessing
		{
			// Null when the item's parent is not a QFPreProcessing, which makes every sample EDoc
			// member below a no-op or null.
			get { return ((BaseTreeItemImpl)Item).Parent as QFPreProcessing; }
		}

		/// <summary>
		/// Gets the sample EDoc used to create the master form in the current<see cref="P:Designer.Item" /> .
		/// </summary>
		/// <value>The sample EDoc.</value>
		public QFElectronicDocument SampleEDoc
		{
			get
			{
				if (PreProcessing == null)
					return null;
				else
					return PreProcessing.SampleEDoc;
			}
		}

		/// <summary>
		/// Gets the path to the sample EDoc used to create the master form in the current<see cref="P:Designer.Item" /> .
		/// </summary>
		/// <value>The path to the sample EDoc.</value>
		public string SampleEDocPath
		{
			get
			{
				if (SampleEDoc == null)
					return null;
				else
					return SampleEDoc.ElectronicFile;
			}
		}

		/// <summary>
		/// Sets the path of the sample EDoc to be used to create this master form.
		/// </summary>
		/// <param name="path">Path to the sample EDoc.</param>
		public void SetSampleEDoc(string path)
		{
			if (PreProcessing != null)
				PreProcessing.SetSampleEDoc(path);
		}

		/// <summary>
		/// Imports the sample EDoc used to create the master form.
		/// </summary>
		public void ImportEDoc()
		{
			if (PreProcessing != null)
				PreProcessing.ImportEDoc();
		}

		protected override void OnGetItemActionCommands(List<Command> actionCommandList)
		{
			base.OnGetItemActionCommands(actionCommandList);
			// The test-process action is removed for PDF master forms; nothing happens if the base
			// list does not contain it.
			Command testProcessCommand = actionCommandList.Find(x => x.ID == "Action.TestProcess");
			if (testProcessCommand != null)
				actionCommandList.Remove(testProcessCommand);
		}

		/// <summary>
		/// Gets the default item to be selected when the item is selected in the batch explorer. The default item
		/// appears in the viewer and its property grid properties are displayed.
		/// </summary>
		protected override ISessionItem DefaultViewerItem
		{
			get
			{
				// Falls back to the base default only when there is no sample EDoc, for example
				// when the parent is not a pre-processing item.
				if (SampleEDoc != null)
					return SampleEDoc;
				else
					return base.DefaultViewerItem;
			}
		}

		/// <summary>
		/// Property indicating whether we should include the sample images within the Master Form panel. Currently
		/// there is no mechanism to keep these images synchronized with the EDoc pages.
		/// </summary>
		/// <value><c>true</c> if [include master forms as sample images]; otherwise, <c>false</c>.</value>
		protected override bool IncludeMasterFormsAsSampleImages
		{
			// Always false, because the sample images would not stay in step with the EDoc pages.
			get { return false; }
		}

		protected override void OnLostSelection(ISessionItem newSelection, SelectItemOptions selectOptions)
		{
			base.OnLostSelection(newSelection, selectOptions);
			// Closes the EDoc shown in the viewer once selection moves away, after the base
			// handler has run.
			CloseOpenEdocSample();
		}

		protected override bool OnShutdown(CloseReason reason)
		{
			// Closes the viewer's document before the base shutdown, so it happens even if the
			// base then vetoes the close.
			CloseOpenEdocSample();
			return base.OnShutdown(reason);
		}

		private void CloseOpenEdocSample()
		{
			// Does nothing when there is no item viewer or the item has no pre-processing parent.
			if (BPManager.Instance.ItemViewer != null && PreProcessing != null)
			{
				Obnevio.QuickFields.UI.IEDocViewer viewer = BPManager.Instance.ItemViewer.GetPanelService<Obnevio.QuickFields.UI.IEDocViewer>();
				if (viewer != null)
					viewer.CloseDocument();
			}
		}

		protected override void OnInitialize(ISessionItem value)
		{
			base.OnInitialize(value);
			// Set after base initialization so these PDF values replace any import filter or title
			// the base assigns.
			ImportFilter = Resources.PDFFields_ImportFilter;
			ImportTitle = Resources.PDFFields_ImportTitle;
		}

		/// <summary>
		/// Processes the item after it has been pasted.
		/// </summary>
		/// <param name="originalItem">Copy of item on clipboard.</param>
		/// <param name="newItem">New item to be added to collection.</param>
		/// <param name="targetItem">Proposed parent.</param>
		/// <param name="index">Proposed index.</param>
		/// <param name="fromCopy">Whether or not this came from a copy operation.</param>
		/// <param name="fromDrag">Whether or not this came from a drag-and-drop operation.</param>
		/// <param name="hasChanged">If true, subitems have been modified and should be resynchronized.</param>
		/// <returns></returns>
		public override bool ProcessPastedItem(ISessionItem originalItem, ref ISessionItem newItem, ISessionItem targetItem, int index, bool fromCopy, bool fromDrag, ref bool hasChanged)
		{
			// The first master form's name is captured before the base paste runs, so it can be
			// restored if the base renames it.
			string formContainerName = null;
			ReadPDFProcessProxy originalPDF = originalItem as ReadPDFProcessProxy;
			ReadPDFProcessProxy newPDF = newItem as ReadPDFProcessProxy;
			// Only a paste between two ReadPDFProcessProxy items that already has at least one
			// master form keeps its name.
			if (originalPDF != null && newPDF != null && originalPDF.MasterForms.Count > 0)
				formContainerName = originalPDF.MasterForms[0].Name;

			bool returnValue = base.ProcessPastedItem(originalItem, ref newItem, targetItem, index, fromCopy, fromDrag, ref hasChanged);

			// A non-null name implies newPDF was non-null above; this assumes the pasted item
			// still holds a master form at index 0.
			if (formContainerName != null)
				newPDF.MasterForms[0].Name = formContainerName;

			return returnValue;
		}
	}
}
