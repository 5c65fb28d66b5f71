/*
 * Pairs one ProcessProxy and its ProcessRunner with a document, and optionally a chosen list of
 * pages, so the process can appear in the session tree and then be run. Built from pages, it takes
 * the document from the first page's parent, so that list must be non-empty and its first page
 * must belong to an IDocument. RunProxy applies the process to each chosen page, refreshing the
 * thumbnail viewer, status bar and current sample image, or to every page of the document with
 * only status updates when no pages were given.
 */
using System;
using System.ComponentModel;
using Obnevio.BatchProcessor;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using System.Collections;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields.ComponentModel
{
	/// <summary>
	/// Wraps a RevisionProcess to carry a set of pages for execution.
	/// </summary>
	[Designer(typeof(RunProcessWrapperDesigner), typeof(BPItemDesigner))]
	public class RunProcessWrapper : ISessionItem, ICompositeImageItem
	{
		//The document that the processes will be run on.
		IDocument document;

		//The processProxy that will be run.
		ProcessProxy proxy;

		//The runner that will run the process.
		ProcessRunner runner;

		//A listing of some pages that we will be running processes on.
		IList<Page> pages;

		public RunProcessWrapper(IDocument document, ProcessProxy process, ProcessRunner runner)
		{
			this.document = document;
			this.proxy = process;
			this.runner = runner;
		}
		public RunProcessWrapper(IList<Page> pages, ProcessProxy process, ProcessRunner runner)
		{
			// pages[0] throws on an empty list; a parent that is not an IDocument leaves document
			// null, and Key or Images then fail.
			this.document = ((Page)pages[0]).Parent as IDocument;
			this.pages = pages;
			this.proxy = process;
			this.runner = runner;
		}

		#region ISessionItem Members
		[Browsable(false)]
		public String Key
		{
			get
			{
				// Follows the document's key with a "W" prefix, so document key "D7" gives "WD7";
				// the setter ignores assignments.
				return "W" + document.Key;
			}
			set
			{
			}
		}

		[Browsable(false)]
		public SessionItemType ItemType
		{
			get
			{
				return SessionItemType.None;
			}
		}

		[Browsable(false)]
		public ISessionItem Parent
		{
			get
			{
				// Always reports the document; assignments are ignored.
				return document;
			}
			set
			{
			}
		}

		string ISessionItem.Name
		{
			get { return proxy.Name; }
		}
		#endregion

		public IList<Page> Pages
		{
			get
			{
				return pages;
			}
		}

		[Browsable(false)]
		public ProcessProxy Proxy
		{
			get
			{
				return proxy;
			}
		}

		[Browsable(false)]
		public IDocument Document
		{
			get
			{
				return document;
			}
		}

		[Browsable(false)]
		public IEnumerable Images
		{
			get
			{
				return document.Images;
			}
		}

		[Browsable(false)]
		public int ImageCount
		{
			get
			{
				return ((ICompositeImageItem)document).Count;
			}
		}

		/// <summary>
		/// Runs this.proxy on the pages in this.pages.
		/// </summary>
		public void RunProxy()
		{
			// Null pages means the document constructor was used, so the whole document is
			// processed below.
			if (this.pages != null)
			{
				foreach (Obnevio.BatchProcessor.ComponentModel.Page p in this.pages)
				{
					this.runner.ApplyProcessOnPage(proxy, p);
					//Update the view if necessary.
					if (BPManager.Instance.ThumbnailViewer != null)
					{
						BPManager.Instance.ThumbnailViewer.UpdatePage(p);
					}
					if (BPManager.Instance.StatusBar != null)
						BPManager.Instance.StatusBar.StepStatusEvent();

					// Only the page currently shown triggers a sample-image refresh.
					if (p == BPManager.Instance.CurrentPage)
					{
						QFItemDesigner.RefreshCurrentSampleImage();
					}
				}
			}
			else
			{
				// The document is read as a page list; Count is read again on each pass.
				for (int i = 0; i < ((ICollection<Page>)document).Count; i++)
				{
					Obnevio.BatchProcessor.ComponentModel.Page p = (Obnevio.BatchProcessor.ComponentModel.Page)((IList<Page>)document)[i];
					this.runner.ApplyProcessOnPage(proxy, p);
					if (Obnevio.BatchProcessor.BPManager.Instance.StatusBar != null)
						Obnevio.BatchProcessor.BPManager.Instance.StatusBar.StepStatusEvent();
				}
			}
		}

		/// <summary>
		/// Index is passed straight to the document's own image indexer.
		/// </summary>
		public IImageItem GetImageItem(int index)
		{
			return ((ICompositeImageItem)document)[index];
		}

		int ICompositeImageItem.Count
		{
			get { return ImageCount; }
		}

		IImageItem ICompositeImageItem.this[int index]
		{
			get { return GetImageItem(index); }
		}
	}
}
