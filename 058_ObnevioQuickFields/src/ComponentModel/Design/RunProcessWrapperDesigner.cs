using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class RunProcessWrapperDesigner : BPTypedItemDesigner<RunProcessWrapper>
	{
		private BPItemDesigner documentDesigner;
		private ProcessDesigner processDesigner;
		private RunProcessWrapper wrapper;
		private Page currentPage;

		public override string PropertyViewerTitle
		{
			get
			{
				// Needs OnInitialize to have run first, because processDesigner is assigned there.
				return this.processDesigner.PropertyViewerTitle;
			}
		}

		/// <summary>
		/// Gets whether the item should default to the wizard instead of the property viewer.
		/// </summary>
		protected override bool DefaultToPropertyWizard
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the text to cancel operations on the item.
		/// </summary>
		public override string CancelText
		{
			get
			{
				return string.Format(Resources.CancelRunProcess, GetItemDisplayName(processDesigner.Item, false));	
			}
		}

		/// <summary>
		/// Called when the wizard is performing its finish operations.
		/// </summary>
		public override void OnFinishWizard()
		{			
			// The document is selected before the run, so the process works on the document and
			// its progress is shown there.
			BPManager.Instance.ItemProcessor.SelectItem(wrapper.Document);

			try
			{
				if (BPManager.Instance.StatusBar != null)
				{
					Cursor.Current = Cursors.WaitCursor;
					// Progress events from the session are suppressed while the status bar shows
					// progress, with one step per page of the document (wrapper.Document.Count).
					BPManager.Instance.SessionProcessor.IgnoreProgressEvents = true;
					string name = CreateItemDesigner(wrapper.Proxy).PropertyViewerTitle;
					BPManager.Instance.StatusBar.StartStatusEvent(string.Format(Resources.RunningProcess, name), 0, ((System.Collections.Generic.ICollection<Page>)wrapper.Document).Count, 1, false);
				}

				// If RunProxy throws, the status event is still stopped and progress events
				// are no longer ignored.
				wrapper.RunProxy();
			}
			finally
			{
				if (BPManager.Instance.StatusBar != null)
				{
					// Pending UI messages are processed so the status bar draws its final state
					// before it is stopped.
					Application.DoEvents();
					BPManager.Instance.StatusBar.StopStatusEvent();
					BPManager.Instance.SessionProcessor.IgnoreProgressEvents = false;
				}
				Cursor.Current = Cursors.Default;
			}

			// The page noted in OnBeforeSelected is restored. If it is still current, it is viewed
			// again so the results of the run show up.
			if (currentPage != null)
			{
				if (currentPage != BPManager.Instance.CurrentPage)
				{
					BPManager.Instance.ItemProcessor.SelectItem(currentPage);
				}
				else
				{
					BPManager.Instance.CurrentItemDesigner.ViewItem(currentPage);
				}
			}
		}

		/// <summary>
		/// Called when the wizard is canceled.
		/// </summary>
		public override void OnCancelWizard()
		{
			BPManager.Instance.ItemProcessor.SelectItem(Item);	

			if (currentPage != null)
			{
				BPManager.Instance.ItemProcessor.SelectItem(currentPage);
			}
		}

		protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
		{
			((IPropertyViewerItemDesigner) this.processDesigner).OnPropertyChanged(propertyName, oldValue, newValue);
		}

		/// <summary>
		/// Called before item selection occurs.
		/// </summary>
		/// <param name="selectOptions">The selection options.</param>
		/// <returns><c>false</c> to cancel selection.</returns>
		protected override bool OnBeforeSelected(SelectItemOptions selectOptions)
		{
			// The current page is captured before selection changes it, so the finish and cancel
			// steps can return to it.
			currentPage = BPManager.Instance.CurrentPage;
			return this.processDesigner.BeforeSelected(selectOptions);
		}

		protected override void OnSelectItem(SelectItemOptions selectOptions)
		{
			// The proxy process, not the wrapper, becomes the current item, while this designer
			// stays the current designer.
			BPManager.Instance.CurrentItem = Item.Proxy;
			BPManager.Instance.CurrentItemDesigner = this;
		}

		/// <summary>
		/// Called after item selection occurs.
		/// </summary>
		protected override void OnAfterSelected(SelectItemOptions selectOptions)
		{
			this.processDesigner.ItemToView = BPManager.Instance.CurrentPage;
			this.processDesigner.AfterSelected(selectOptions);
		}

		/// <summary>
		/// Called when the item loses selection.
		/// </summary>
		protected override void OnLostSelection(ISessionItem newSelectedItem, SelectItemOptions selectOptions)
		{
			base.OnLostSelection(newSelectedItem, selectOptions);
		}

		protected override void OnInitialize(ISessionItem value)
		{
			base.OnInitialize(value);
			wrapper = Item;
			documentDesigner = BPItemDesigner.CreateItemDesigner(Item.Document);
			// Throws if the proxy's designer is not a ProcessDesigner; the properties and service
			// container all delegate to it.
			processDesigner = (ProcessDesigner)BPItemDesigner.CreateItemDesigner(Item.Proxy);
		}

		protected override ServiceContainer CreateServiceContainer()
		{
			return new ServiceContainer(this.processDesigner);
		}

		protected override void OnSetCurrentSampleImage()
		{
			base.OnSetCurrentSampleImage();
			// The sample image is passed on to the process designer, so both use the same image.
			this.processDesigner.CurrentSampleImage = this.CurrentSampleImage;
		}
	}
}
