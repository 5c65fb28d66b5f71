using System;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
	/// <summary>
	/// Represents processing results
	/// </summary>
	public class ProcessingResults
	{
		static ProcessingResults instance;
		/// <summary>
		/// Created lazily through the session factory, so a subclass supplied there handles all
		/// static logging calls.
		/// </summary>
		static ProcessingResults Instance
		{
			get
			{
				if (instance == null)
					instance = BPManager.Instance.SessionFactory.CreateProcessingResults();
				return instance;
			}
		}

		/// <summary>
		/// Log document creation.
		/// </summary>
		/// <param name="document">document being created</param>
		protected virtual void OnLogDocumentCreation(Document document)
		{
			string message = string.Format(Resources.CreateDocumentMessage, document.Name);
			IOutputView view = GetOutputView();
			if (view != null)
				view.AddMessage(new OutputMessage(message, OutputMessageType.Information, -1, document));
		}

		/// <summary>
		/// Log document creation.
		/// </summary>
		/// <param name="document">document being created</param>
		public static void LogDocumentCreation(Document document)
		{
			Instance.OnLogDocumentCreation(document);
		}

		/// <summary>
		/// Log page creation.
		/// </summary>
		/// <param name="page">page being created</param>
		protected virtual void OnLogPageCreation(Page page)
		{
			ISessionItem item = page as ISessionItem;
			string parentName = string.Empty;
			// The message uses the parent document's page count, not its name.
			if (item.Parent is IDocument)
			{
				parentName = ((IDocument)item.Parent).Count.ToString();
			}
			string message = string.Format(Resources.PageCreationMessage, parentName);
			IOutputView view = GetOutputView();
			if (view != null)
				view.AddMessage(new OutputMessage(message, OutputMessageType.Information, -1, page));
		}

		/// <summary>
		/// Log page creation.
		/// </summary>
		/// <param name="page">page being created</param>
		public static void LogPageCreation(Page page)
		{
			Instance.OnLogPageCreation(page);
		}

		/// <summary>
		/// Log a message to the message viewer
		/// </summary>
		/// <param name="owner">Owner of the output</param>
		/// <param name="message">Message to log</param>
		/// <param name="messageType">Type of output message</param>
		protected virtual void OnLogMessage(string owner, string message, OutputMessageType messageType)
		{
			IOutputMessageView view = GetMessageViewer();
			if (view != null)
			{
				view.AddMessage(new OutputMessage(message, messageType, -1, owner, null, Guid.Empty, -1, Guid.Empty, null, Guid.Empty));
				IBPOptionsEx options = BPManager.Instance.Options as IBPOptionsEx;
				// The output pane is shown for errors when that option is set, and for warnings
				// only when the options object implements IBPOptionsEx.
				bool show = BPManager.Instance.Options.ShowOutputPaneOnError && messageType == OutputMessageType.Error;
				if (options != null)
					show |= options.ShowOutputPaneOnWarning && messageType == OutputMessageType.Warning;
				if (show)
					ShowWindow();
			}
		}

		private void ShowWindow()
		{
			try
			{
				// Calls from a worker thread are marshalled to the UI thread before the form is
				// touched.
				if (((Control)BPManager.Instance.MainForm).InvokeRequired)
				{
					((Control)BPManager.Instance.MainForm).Invoke(new Obnevio.VoidDelegate(ShowWindow));
				}
				else
				{
					//Show output viewer
					IOutputMessageView messageView = GetMessageViewer();
					BPManager.Instance.MainForm.Activate((IBackendItem)messageView);
				}
			}
			catch (Exception err)
			{
				// Failures in showing the pane are reported, not thrown, so logging itself never
				// fails here.
				Obnevio.Project.BaseProject.ShowErrorMessage(err, true);
			}
		}

		/// <summary>
		/// Log a message to the message viewer
		/// </summary>
		/// <param name="owner">Owner of the output</param>
		/// <param name="message">Message to log</param>
		/// <param name="messageType">Type of output message</param>
		public static void LogMessage(string owner, string message, OutputMessageType messageType)
		{
			Instance.OnLogMessage(owner, message, messageType);
		}

		/// <summary>
		/// Get the viewer used to log messages.
		/// </summary>
		/// <returns></returns>
		static IOutputMessageView GetMessageViewer()
		{
			return BPManager.Instance.OutputMessageViewer;
		}
		static IOutputView GetOutputView()
		{
			return BPManager.Instance.OutputViewer;
		}
	}
}
