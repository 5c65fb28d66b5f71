using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.Collections;
using Obnevio.Configuration;
using Obnevio.Globalization;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Scripting;
using Obnevio.QuickFields.UI;
using Obnevio.QuickFields.Runtime.Revision;
using Obnevio.Serialization;
using Obnevio.Project.Script;
using Obnevio.QuickFields.Connection.Models.Rest;

namespace Obnevio.QuickFields.Runtime
{
	/// <summary>
	/// Represents the back-end session processor.
	/// </summary>
	public class QFSessionProcessor : SessionProcessor, IQFSessionProcessor
	{
		/// <summary>
		/// Maximum number of objects allowed when running demo version of Quick Fields.
		/// </summary>
		public const int DemoObjectLimit = 500;

		#region Fields

		private ISessionAdapter sessionAdapter = null;
		private RevisionProcessor revisionProcessor = null;
		private QFLogic qfLogic = null;
		private string defaultOpenSessionPath = null;
		private ProcessingThread processingThread = null;
		private bool scanningIntoDocument = false;
		private QFDocumentProcessor documentProcessor = null;
		private SessionVariables sessionVariables = null;
		private QFScriptProcessor scriptProcessor = null;
		private bool showingStatusBar = false;
		private int deletingDocuments = 0;
		private PossibleEmptyFolderList emptyFolderList = null;
		private List<IDisposable> itemsToDisposeAfterProcessing = new List<IDisposable>();
		private int demoObjectCounter = 0;
		private QFLock currentLock = null;
		private FolderCleaner folderCleaner = new FolderCleaner();

		private bool isDemoVersion = false;
		private int pageCount = 0;
		private int totalPageCount = 0;
		private int docCount = 0;
		private int totalDocCount = 0;

		private bool isRescanning = false;
		private bool firstTimeLoadingScannerToolbar = true;
		private bool shouldLoadQueue = false;
		private bool suppressPageDisplay = false;

		/// <summary>
		/// Collects folders that may have become empty after their documents were moved during
		/// processing. It is keyed by folder key, so each folder is tracked only once.
		/// </summary>
		private class PossibleEmptyFolderList : Dictionary<string, Folder>, IDisposable
		{
			#region IDisposable Members

			/// <summary>
			/// Removes every tracked folder that is still empty once processing ends. A folder with
			/// any documents left in it is kept.
			/// </summary>
			public void Dispose()
			{
				foreach (Folder folder in this.Values)
				{
					if (folder.Count == 0)
					{
						Repository repository = folder.Parent as Repository;
						BPManager.Instance.ItemProcessor.DeleteItem(folder);
						repository.Remove(folder);
					}
				}
			}

			public void AddFolder(Folder folder)
			{
				// Adding the same folder twice is ignored, so a folder is deleted at most once on
				// Dispose.
				if (!this.ContainsKey(folder.Key))
					this.Add(folder.Key, folder);
			}

			#endregion

		}// class PossibleEmptyFolderList

		#endregion // Fields

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="QFSessionProcessor"/> class.
		/// </summary>
		internal QFSessionProcessor() : base(new QFStorageManager())
		{
			defaultOpenSessionPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

			processingThread = new ProcessingThread(new ProcessObjectDelegate(this.ProcessObject), System.Globalization.CultureInfo.CurrentUICulture.Name);
			processingThread.ObjectRemoved += new ObjectRemovedFromQueueDelegate(this.ProcessingThread_ObjectRemoved);
			processingThread.ThreadEnded += new EventHandler(this.ProcessingThread_ThreadEnded);
			processingThread.QueueEmpty += new EventHandler(this.ProcessingThread_QueueEmpty);
			processingThread.MarkInUse += new EventHandler(this.ProcessingThread_MarkInUse);
		}

		#endregion // Construction

		#region Public Properties

		/// <summary>
		/// Gets the suggested output directory for sessions.
		/// </summary>
		public override string SessionOutputDirectory
		{
			get
			{
				QFApplicationBase app = (QFApplicationBase) Obnevio.BatchProcessor.Runtime.BPApplication.Instance;
				string dataDirectory = app.CommandLine.DataDirectory;

				// A data directory given on the command line overrides everything and is also
				// saved back as the configured output directory.
				if (!string.IsNullOrWhiteSpace(dataDirectory))
				{
					QFSettings.Current.OutputDirectory = dataDirectory;
					return dataDirectory;
				}

				if (BPManager.Instance.CurrentSession != null)
				{
					// Each session gets its own subfolder, named by its session id, under the
					// output directory.
					string savedDirectory = Path.Combine(QFSettings.Current.OutputDirectory,
						BPManager.Instance.CurrentSession.SessionId.ToString());

					if (!Directory.Exists(savedDirectory))
					{
						try
						{
							Directory.CreateDirectory(savedDirectory);
						}
						catch
						{
							// If the folder cannot be created, the configured output directory is
							// blanked. The path returned below is still the one that failed.
							QFSettings.Current.OutputDirectory = string.Empty;
						}
					}

					return savedDirectory;
				}

				return QFSettings.Current.OutputDirectory;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the demo limit has been reached for this session.
		/// </summary>
		/// <value>
		/// <c>true</c> if demo limit reached; otherwise, <c>false</c>.
		/// </value>
		public bool DemoLimitReached
		{
			// The counter has to pass the limit, not just reach it: with a limit of 500 this is
			// true only from the 501st queued object. CreateDocument and ProcessScannedPage stop
			// scanning when the counter reaches 500, so objects already queued can still push it
			// past.
			get { return this.isDemoVersion && this.demoObjectCounter > DemoObjectLimit; }
		}

		/// <summary>
		/// Gets or sets the current lock on this session.
		/// </summary>
		/// <value>The current lock.</value>
		public QFLock SessionLock
		{
			get { return currentLock; }
			set
			{
				// The previous lock is disposed before the incoming lock is stored.
				if (currentLock != null && currentLock != value)
					currentLock.Dispose();

				currentLock = value;
			}
		}

		#endregion

		#region Protected/Internal Properties

		/// <summary>
		/// Gets or sets a value indicating whether pages are being scanned into the current document,
		/// if one exists.
		/// </summary>
		/// <value>
		/// <c>true</c> if pages should be scanned into the current document, if one exists; otherwise, <c>false</c>.
		/// </value>
		public virtual bool ScanIntoDocument
		{
			get { return scanningIntoDocument; }
			set { scanningIntoDocument = value; }
		}

		internal QFScriptProcessor ScriptProcessor
		{
			get
			{
				if (scriptProcessor == null)
					scriptProcessor = new QFScriptProcessor();

				return scriptProcessor;
			}
		}

		protected virtual string SessionVariablesFile
		{
			get
			{
				string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Obnevio/Quick Fields/SessionVariables");
				if (!Directory.Exists(folder))
					Directory.CreateDirectory(folder);

				return Path.Combine(folder, string.Format("{0}.xml", BPManager.Instance.CurrentSession.SessionId.ToString()));
			}//get
		}

		protected override ISessionItem StartupItem
		{
			get
			{
				if (QFManager.CurrentSession != null)
				{
					return QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Operator ? QFManager.CurrentSession : (ISessionItem)QFManager.CurrentSession.DocumentManager;
				}

				return base.StartupItem;
			}
		}

		#endregion

		#region Custom Public methods

		/// <summary>
		/// Gets the logic object which provides common methods with regards to determining document status
		/// </summary>
		public virtual QFLogic Logic
		{
			get
			{
				if (qfLogic == null)
					qfLogic = new QFLogic();

				return qfLogic;
			}//get
		}

		/// <summary>
		/// Gets the document processor.
		/// </summary>
		public QFDocumentProcessor DocumentProcessor
		{
			get
			{
				if (documentProcessor == null)
				{
					documentProcessor = new QFDocumentProcessor();
					documentProcessor.AddDocument += new DocumentEventDelegate(this.DocumentProcessor_AddDocument);
					documentProcessor.AddPage += new PageEventDelegate(this.DocumentProcessor_AddPage);
					documentProcessor.AddUnidentifiedDocument += new DocumentEventDelegate(this.DocumentProcessor_AddUnidentifiedDocument);
					documentProcessor.AddUnidentifiedPage += new PageEventDelegate(this.DocumentProcessor_AddUnidentifiedPage);
					documentProcessor.EndDocument += new DocumentEventDelegate(this.DocumentProcessor_EndDocument);
					documentProcessor.ShowStatusMessage += new StatusMessagesEventHandler(this.DocumentProcessor_ShowStatusMessage);
					documentProcessor.ShouldIdentifyPage += new IdentifyPageDelegate(this.DocumentProcessor_ShouldIdentifyPage);
				}

				return documentProcessor;
			}
		}

		/// <summary>
		/// Gets the a collection of session variables that can be accessed from within
		/// processes on document classes.
		/// </summary>
		public SessionVariables SessionVariables
		{
			get
			{
				if (sessionVariables == null)
					sessionVariables = new SessionVariables();

				return sessionVariables;
			}// get
		}

		protected override bool OnBeforeChangeSession(ISession newSession)
		{
			// Locking applies only when switching to a different session. Reopening the current
			// session, or closing (null), goes straight to the base class.
			if (newSession != null && BPManager.Instance.CurrentSession != newSession)
			{
				//Quick fields agent is not possible to open a session where the silent scan lock is locked
				if (!QFManager.CommandLine.AgentSessionValidate)
				{

					//We can bail if the session is already locked
					QFLock attempted = QFLock.Create(newSession);
					QFLock existing = null;
					// A free session gets our lock saved at once. An expired foreign lock is
					// discarded, so its holder is treated as gone and nobody is asked.
					if (QFLock.IsSafeToOpen(attempted, out existing))
						QFLock.Save(attempted);
					else if (QFLock.IsLockExpired(existing))
					{
						existing.Dispose();
						existing = null;
					}

					// A live lock held by someone else remains. The message names who holds it: a
					// user, scheduled storing, or the agent. The silent-scan check runs last, so
					// it wins when both flags are set.
					if (existing != null)
					{
						string msg = Resources.LockConflict;
						string userName = existing.User;
						if (existing.IsSilentStore)
							userName = Resources.ScheduledStoring;

						if (existing.IsSilentScan)
							userName = Resources.QuickFieldsAgent;

						string sessionName = newSession.Name;
						msg = string.Format(msg, sessionName, userName);

						if (!BPManager.Application.IsSilent)
						{
							Application.DoEvents();
							if (BPManager.ShowMessageBox(msg,BaseProject.Name, MessageBoxButtons.YesNo,
								MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
							{
								// [Bugfix: 46632] Release the ref-counted open session lock
								BPManager.Instance.ReleaseRefToOpenSessionLock();

								return false;
							}
							else
							{
								// 47039 - Load the scanner tool bar before we open the new session.
								BPManager.Instance.MainForm.BeginInvoke(new VoidDelegate(LoadScannerToolbar));
							}
						}
						else
						{
							// There is nobody to ask in silent mode, so a locked session is always
							// refused.
							BaseProject.ShowErrorMessage(new OperationCanceledException(msg),true);
							return false;
						}
					}
					// Reached both when the session was free and when the user chose to open it
					// anyway. From here our lock is the current lock.
					this.currentLock = attempted;
					
				}
			}
			return base.OnBeforeChangeSession(newSession);
		}

		private void DocumentProcessor_ShouldIdentifyPage(bool shouldIdentifyPage, CancelEventArgs<string> args)
		{
			ScriptProcessor.RunShouldIdentifyPageScript(this.CurrentScanDocument, shouldIdentifyPage, args);
		}

		private void DocumentProcessor_ShowStatusMessage(string objectXml, IDocument document, Page page, int pageNumber, string pageKey)
		{
			this.ReadStatusMessages(objectXml, document, page, pageNumber, pageKey, true);
		}

		private void DocumentProcessor_EndDocument(IDocument document)
		{
			if (this.CurrentScanDocument == document)
				this.EndCurrentDocument();
		}

		private void DocumentProcessor_AddUnidentifiedPage(Page page)
		{
			this.AddPage(page);
		}

		private void DocumentProcessor_AddUnidentifiedDocument(IDocument document)
		{
			this.AddDocument(document);
		}

		private void DocumentProcessor_AddPage(Page page)
		{
			this.AddPage(page);
		}

		private void DocumentProcessor_AddDocument(IDocument document)
		{
			this.AddDocument(document);
		}

		/// <summary>
		/// Gets the COM Program ID of the session class.
		/// </summary>
		public override string SessionProgID
		{
			get { return "BPContainer81.BPSession"; }
		}

		/// <summary>
		/// Gets or sets the factory interface used by this session processor.
		/// </summary>
		/// <returns>
		/// A factory interface that can create other interfaces.
		/// </returns>
		public override ISessionAdapter SessionAdapter
		{
			get
			{
				if (this.sessionAdapter == null)
					this.sessionAdapter = new QFSessionAdapter();

				return this.sessionAdapter;
			}
			set
			{
				if (this.sessionAdapter != null)
					this.sessionAdapter.Dispose();

				this.sessionAdapter = value;
			}
		}

		/// <summary>
		/// Gets or sets the revision processor.
		/// </summary>
		/// <value>The revision processor.</value>
		public virtual RevisionProcessor RevisionProcessor
		{
			get
			{
				if (this.revisionProcessor == null)
					this.revisionProcessor = new RevisionProcessor();

				return this.revisionProcessor;
			}
			set { this.revisionProcessor = value; }
		}

		#endregion

		#region Polymorphic

		/// <summary>
		/// Loads the session variables from file stating what the session variables dictionary equals
		/// </summary>
		public virtual void LoadSessionVariables()
		{
			DirectoryInfo parent = new DirectoryInfo(Directory.GetParent(this.SessionVariablesFile).FullName);

			// An earlier save may have fallen back to a per-user file "<sessionId>_<user>.xml".
			// This picks the most recently written file whose name contains the session id, so the
			// fallback is found too.
			FileInfo correctFile = parent.GetFiles().Where(f => f.Name.Contains(BPManager.Instance.CurrentSession.SessionId.ToString())).OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
			this.SessionVariables.Load(correctFile == null ? this.SessionVariablesFile : correctFile.FullName);
			ClassManager classes = BPManager.Instance.CurrentSession.ClassManager;
			string countToken = Resources.CountToken;
			foreach (SessionVariable variable in this.SessionVariables)
			{
				if (!string.IsNullOrEmpty(variable.DocumentClass))
				{
					QFDocumentClass docClass = classes.FindDocumentClass(variable.DocumentClass) as QFDocumentClass;
					// Only the count variable is pushed back into its document class. Other
					// variables stay in the dictionary alone.
					if (docClass != null && string.Compare(countToken, variable.Name) == 0)
					{
						docClass.Count = variable.VariableValue as string;
					}
				}
			}
		}

		/// <summary>
		/// Updates a variable dictionary depending on the current ContainerObject's session variables and cleans any extraneous session variables.
		/// </summary>
		/// <param name="variables">The variables.</param>
		public virtual void SaveSessionVariables(IDictionary<string, object> variables)
		{
			// set the count variable of every document class
			foreach (DocumentClass classItem in BPManager.Instance.CurrentSession.ClassManager)
			{
				this.SessionVariables.SetVariable(Resources.CountToken, classItem.Count, classItem.Name);
			}

			try
			{
				this.SessionVariables.Save(this.SessionVariablesFile, true);
			}
			catch (UnauthorizedAccessException)
			{
                //Get the actual file name
                var fileName = Path.GetFileNameWithoutExtension(this.SessionVariablesFile);

				String userName = Environment.UserName;
                // The user name becomes part of a file name, so any character not allowed in file
                // names is replaced by an underscore.
                foreach (char c in Path.GetInvalidFileNameChars())
				{
					userName = userName.Replace(c, '_');
				}

				//then file will be <session id>_<username>.xml
                string fileNameWithUsername = Path.Combine(Directory.GetParent(this.SessionVariablesFile).FullName, fileName + "_" + userName + ".xml");

                this.SessionVariables.Save(fileNameWithUsername, true);
			}
		}

		/// <summary>
		/// Stops processing.
		/// </summary>
		public override void StopProcessing()
		{
			if (base.IsProcessing)
			{
				this.processingThread.Pause();
				if (base.IsScanning)
				{
					this.SessionAdapter.StopProcessing();
				}
				else
				{
					this.OnProcessingStopped();
				}
			}
		}

		/// <summary>
		/// Raises <see cref="SessionProcessor.ProcessingStarted"/> event.
		/// </summary>
		public override void OnProcessingStarted()
		{
			// A new list is created for each processing run and registered for disposal. When
			// processing ends, the disposal step deletes the folders that were left empty.
			this.emptyFolderList = new PossibleEmptyFolderList();
			this.itemsToDisposeAfterProcessing.Add(this.emptyFolderList);

			base.OnProcessingStarted();

			if (BPManager.Instance.ProcessResults != null)
				BPManager.Instance.ProcessResults.AutoShowOnlyOnce = true;

			if (BPManager.Instance.OutputViewer != null)
				BPManager.Instance.OutputViewer.AutoShowEnabled = false;

			if (BPManager.Instance.Options.GetOption("AutoClearExistingOutput", false) && BPManager.Instance.OutputViewer != null)
				BPManager.Instance.OutputViewer.Clear();

			if (BPManager.Instance.Options.GetOption("AutoClearExistingProcessResults", false) && BPManager.Instance.ProcessResults != null)
				BPManager.Instance.ProcessResults.Clear();

			// Put the form back into read-only mode.
			if (!isRescanning && BPManager.Instance.PropertyViewer != null)
			{
				// Posted to the UI thread because this override may run on the processing thread.
				// ToggleReadOnlyMode flips the current state instead of setting it, so it depends
				// on being called once here and once again when the thread ends.
				BPManager.Instance.MainForm.BeginInvoke(new VoidDelegate(ToggleReadOnlyMode));
			}
		}

		private void ToggleReadOnlyMode()
		{
			if (BPManager.Instance.PropertyViewer != null)
			{
				if (!QFSettings.Current.ReadOnlyWhileScanning)
					return;

				// Re-posts to the UI thread, because the property viewer may only be changed on
				// the thread that created it.
				if (BPManager.Instance.MainForm.InvokeRequired)
				{
					BPManager.Instance.MainForm.BeginInvoke(new VoidDelegate(ToggleReadOnlyMode));
					return;
				}

				// Inverts the current value rather than setting an explicit one. The start and end
				// of a run must pair up, or the viewer stays in the wrong mode.
				// OnProcessingStarted skips the toggle during a rescan for this reason.
				bool readOnly = BPManager.Instance.PropertyViewer.ReadOnly;
				BPManager.Instance.PropertyViewer.ReadOnly = !readOnly;
			}
		}
		/// <summary>
		/// Raises <see cref="SessionProcessor.ProcessingStopped"/> event.
		/// </summary>
		public override void OnProcessingStopped()
		{
			// A rescan runs outside the queue. It only clears the processing flag and never
			// touches the processing thread or shows the queue dialog.
			if (this.isRescanning)
			{
				base.OnProcessingStopped();
				base.IsProcessing = false;
				return;
			}

			// When the thread is paused off the UI thread, this is marshalled to the UI thread,
			// because the modal queue dialog further down must be shown there.
			if (this.processingThread.IsPaused && BPManager.Instance.MainForm.InvokeRequired)
			{
				BPManager.Instance.MainForm.Invoke(new VoidDelegate(this.OnProcessingStopped));
				return;
			}
			if (!this.processingThread.IsRunning)
			{
				this.ProcessingThread_ThreadEnded(null, null);
			}
			else
			{
				// The thread is still running, so it is only flagged to end once its queue drains.
				// ThreadEnded then does the cleanup.
				this.processingThread.CanTerminate = true;
			}

			// Items are still queued while paused, so the user chooses whether to drop them,
			// resume them, or leave them on hold. Leaving them stops the stats and reports the
			// summary now.
			if (this.processingThread.IsPaused && this.processingThread.QueueHasItems)
			{
				StopScanningDialog dialog = new StopScanningDialog();
				dialog.QueueCount = this.processingThread.QueueCount;
				dialog.ShowDialog(BPManager.Instance.MainForm);

				QueueAction action = dialog.Action;
				if (action == QueueAction.Remove)
				{
					// Remove the existing queue.
					this.processingThread.Terminate();
				}
				else if (action == QueueAction.Resume)
				{
					// Resume the processing queue.
					this.processingThread.Start();
				}
				else
				{
					this.IsProcessing = false;
					this.ReportProcessingSummary();
					if (base.ScanningStats != null)
						base.ScanningStats.Stop();
				}
			}

			base.OnProcessingStopped();
		}

		/// <summary>
		/// Called after an item has been stored.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="options">The options.</param>
		protected override void OnAfterStoreItem(IRevisionItem item, StoreDocumentOptions options)
		{
			bool sendImmediately = false;
			options.TryGetProperty<bool>("SendImmediately", out sendImmediately);

			//Suppress normal storage reporting if we are storing immediately
			if (!sendImmediately)
			{
				base.OnAfterStoreItem(item, options);
				this.ReportStorageSummary(item);

				if (QFUnidentifiedDocumentClass.Instance != null)
					QFUnidentifiedDocumentClass.Instance.CleanupAfterStore(item, options);
			}//if
		}

		protected override StoreDocumentResult OnStoreDocument(IDocument document, StoreDocumentOptions options)
		{
			if (this.Logic.IsUnidentifiedDocument(document))
				return this.StoreUnidentifiedDocument(document, options);

			return base.OnStoreDocument(document, options);
		}

		protected override bool OnStoreFolder(Folder folder, StoreDocumentOptions options)
		{
			if ((((ISessionItem)folder).ItemType == SessionItemType.UnidentifiedFolder) &&
				(!QFLicenseManager.HasFeature("Unidentified Classification")))
			{
				return false;
			}

			return base.OnStoreFolder(folder, options);
		}

		protected override void DeleteDocumentAfterStore(IDocument document, StoreDocumentOptions options)
		{
			using (QFManager.ElevateRights(QFSettings.OperatorRightsSetting.DefaultDelete))
				base.DeleteDocumentAfterStore(document, options);
		}

		public override void RescanPage(IDocument parentDocument, Page page)
		{
			try
			{
				this.isRescanning = true;

				string documentKey = parentDocument.Id;
				string pageKey = ((IStorageItem)page).Id;

				string pageXml = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.ScanSinglePage();

				this.CurrentScanDocument = parentDocument;
				if (!string.IsNullOrEmpty(parentDocument.DocumentClassName))
				{
					//must add the document name and page numbers
					if (!this.SessionAdapter.IsSessionLoaded || BPManager.Instance.CurrentSession.IsModified)
						this.SessionAdapter.LoadSession(this.GenerateSessionXml());

					BPContext context = this.CreateContext(pageXml, null);

					//2015 Updates Rescan
					context.SessionVariables.Add("RESCAN", true.ToString());

					context = this.DocumentProcessor.RunPageProcesses(parentDocument.DocumentClassName, context, parentDocument.IndexOf(page) + 1, page.Key, false);
					pageXml = context.Page;
				}

				// The four file elements are read in order with one forward-only reader. Each
				// check first looks at the current node, because the previous ReadElementString
				// may already sit on the next element.
				using (XmlReader reader = XmlReader.Create(new StringReader(pageXml)))
				{
					//If we find a new ImageFile node then use it
					if (reader.ReadToFollowing("ImageFile"))
					{
						string imageFile = reader.ReadElementString();
						if (!string.IsNullOrEmpty(page.ImageFile))
						{
							// The old file is deleted before the new path is stored, so a rescan
							// never leaves stale images, text, location or annotation files
							// behind.
							if (File.Exists(page.ImageFile))
							{
								File.Delete(page.ImageFile);
							}
						}
						page.ImageFile = imageFile;
					}
					else
					{
						page.ImageFile = string.Empty;
					}

					if (string.Compare(reader.Name, "TextFile") == 0 || reader.ReadToFollowing("TextFile"))
					{
						string newTextFile = reader.ReadElementString();
						if (!string.IsNullOrEmpty(page.TextFile))
						{
							if (File.Exists(page.TextFile))
								File.Delete(page.TextFile);
						}
						page.TextFile = newTextFile;
					}
					else
					{
						page.TextFile = string.Empty;
					}

					if (string.Compare(reader.Name, "LocationFile") == 0 || reader.ReadToFollowing("LocationFile"))
					{
						string newLocationFile = reader.ReadElementString();
						if (!string.IsNullOrEmpty(page.LocationFile))
						{
							if (File.Exists(page.LocationFile))
								File.Delete(page.LocationFile);
						}
						page.LocationFile = newLocationFile;
					}
					else
					{
						page.LocationFile = string.Empty;
					}

					if (string.Compare(reader.Name, "AnnotationFile") == 0 || reader.ReadToFollowing("AnnotationFile"))
					{
						string newAnnotationFile = reader.ReadElementString();
						if (!string.IsNullOrEmpty(page.AnnotationFile))
						{
							if (File.Exists(page.AnnotationFile))
								File.Delete(page.AnnotationFile);
						}
						page.AnnotationFile = newAnnotationFile;
					}
					else
					{
						page.AnnotationFile = string.Empty;
					}
				}

				if (BPManager.Instance.ImageViewer != null)
					BPManager.Instance.ImageViewer.CurrentImageFile = page.ImageFile;
				if (BPManager.Instance.TextViewer != null)
					BPManager.Instance.TextViewer.CurrentTextFile = page.TextFile;
				if (BPManager.Instance.ItemViewer != null)
					BPManager.Instance.ItemViewer.ViewItem(page, BPManager.Instance.ItemViewer.CurrentOptions);

				if (BPManager.Instance.ThumbnailViewer != null)
					BPManager.Instance.ThumbnailViewer.UpdatePage(page);

				// A page without an id is found in storage by its one-based position instead.
				if (pageKey == null)
				{
					int pageNumber = parentDocument.IndexOf(page) + 1;
					this.StorageManager.UpdatePageByPageNumber(documentKey, pageNumber, pageXml);
				}
				else
				{
					this.StorageManager.UpdatePage(documentKey, pageKey, pageXml);
				}
			}
			finally
			{
				this.isRescanning = false;
			}
		}

		private StoreDocumentResult StoreUnidentifiedDocument(IDocument document, StoreDocumentOptions options)
		{
			StoreDocumentResult result = StoreDocumentResult.DefaultResult;

			bool sendImmediately = false;
			options.TryGetProperty<bool>("SendImmediately", out sendImmediately);

			if (!QFLicenseManager.HasFeature("Unidentified Classification"))
			{
				if (sendImmediately)
					this.AddDocumentToUI((QFDocument)document);

				return result;
			}

			try
			{
				if (document.CanStore)
				{
					DocumentClass unidentifiedDocClass = QFUnidentifiedDocumentClass.Instance;
					// Bugfix for QFA - 2143 - null check
					if (unidentifiedDocClass != null)
					{
						unidentifiedDocClass.PrepareDocumentForStore(document, null, options);

						if (this.OnBeforeStoreDocument(document, options))
						{
							result = unidentifiedDocClass.StoreDocument(document, options);
							if (!this.OnAfterStoreDocument(result, document, options))
							{
								return result;
							}
						}
						else
						{
							return result;
						}

						if (this.CurrentScanDocument == document)
							this.CurrentScanDocument = null;

						//Now that we've stored the document, delete it from the queue.
						if (document.Parent != null || document is QFUnidentifiedDocument)
						{
							this.DeleteDocumentAfterStore(document, options);
						}

					}// if (unidentifiedDocClass != null)
				}
				else
				{
					// If we couldn't store it still display it
					if (sendImmediately)
						this.AddDocumentToUI((QFDocument)document);
					return StoreDocumentResult.DefaultResult;
				}
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
				return result;
			}
			finally
			{
				BaseProject.DoEvents();
			}

			return result;
		}

		/// <summary>
		/// Changes the display mode.
		/// </summary>
		/// <param name="displayMode">The display mode.</param>
		virtual internal void ChangeDisplayMode(SessionDisplayMode displayMode)
		{
			if (QFManager.CurrentSession != null && !base.IsSilent)
			{
				QFManager.CurrentSession.DisplayMode = displayMode;

				if (displayMode == SessionDisplayMode.Operator)
					BPManager.Instance.MainForm.CloseWindow(BPManager.Instance.SessionTree);
				else if (displayMode == SessionDisplayMode.Administrator)
					BPManager.Instance.MainForm.Activate(BPManager.Instance.SessionTree);
			}
		}

		/// <summary>
		/// Switches the session to operator mode.
		/// </summary>
		public virtual void SwitchToOperatorMode()
		{
			this.ChangeDisplayMode(SessionDisplayMode.Operator);
		}

		/// <summary>
		/// Switches the session to administrative mode.
		/// </summary>
		public virtual void SwitchToAdministrativeMode()
		{
			QFSession currentSession = QFManager.CurrentSession;
			if (currentSession != null)
			{
				if (currentSession.SecuritySettings.UseAdminPassword)
				{
					using (QFSessionLoginDialog dialog = new QFSessionLoginDialog(currentSession.SecuritySettings.UseSessionPassword))
					{
						dialog.UserMode = SessionDisplayMode.Administrator;
						dialog.DisableModeSwitching = true;
						DialogResult result = dialog.ShowDialog(BPManager.Instance.MainForm);

						if (result != DialogResult.Cancel)
						{
							if (result == DialogResult.OK)
							{
								if (dialog.Password == currentSession.SecuritySettings.AdminPassword.Decrypt())
								{
									this.ChangeDisplayMode(dialog.UserMode);
								}
								else
								{
									BPManager.ShowMessageBox(Errors.PasswordDoesNotMatch);
								}
							}
							else
							{
								BPManager.ShowMessageBox(Errors.PasswordDoesNotMatch);
							}
						}
					}
				}
				else
				{
					this.ChangeDisplayMode(SessionDisplayMode.Administrator);
				}
			}
		}

		#endregion // Custom Public methods

		#region Private methods

		/// <summary>
		/// Loads all engine specific commands in the Session Toolbar
		/// </summary>
		protected override void LoadScannerToolbar()
		{
			if (BPManager.Instance.CurrentSession != null)
			{
				base.LoadScannerToolbar();

				if (this.EngineToolbar == null)
					return;

				BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.EngineToolbar.LargeIcon = QFToolbar.LoadingLargeIcons;
				BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.EngineToolbar.ShowText = QFToolbar.LoadingShowText;

				if (firstTimeLoadingScannerToolbar)
				{
					Obnevio.BatchProcessor.Runtime.BPApplication.Instance.LoadToolbarLayout(this.EngineToolbar.Id);
					firstTimeLoadingScannerToolbar = false;
				}

				//OMPP-385 the code below will add the toolbar to the menu but we need to remove it first
				LfMenu viewMenu = BaseProject.MenuSystem.GetMainMenu("MainMenu").Menus["ViewMenu"].Items[0].Menu;

				if (viewMenu != null)
				{
					//REF: 3275
					viewMenu.Items.Clear();
					QFMenu.GenerateToolbarMenu(viewMenu);
					viewMenu.Items.Sort();
				}
			}
		}

		protected override void OnAfterEngineChanged()
		{
			base.OnAfterEngineChanged();

			if (BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.EngineManager.CurrentEngine != null
				&& string.Compare(BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.ScanDirectory, this.SessionOutputDirectory, StringComparison.InvariantCultureIgnoreCase) != 0)
			{
				BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.ScanDirectory = this.SessionOutputDirectory;
				BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentSession.EngineManager.CurrentEngine);
			}//if

			this.SetMainFormTitle();
		}

		public virtual void SetMainFormTitle()
		{
			if (BPManager.Instance.MainForm != null && BPManager.Instance.MainForm.InvokeRequired)
			{
				BPManager.Instance.MainForm.Invoke(new VoidDelegate(SetMainFormTitle));
				return;
			}

			string sessionName = null;
			string formTitle = null;


			ISession currentSession = BPManager.Instance.CurrentSession;
			if (currentSession != null)
			{
				sessionName = currentSession.Name;

				bool isModified = currentSession.IsModified;
				for (int i = 0; i < currentSession.ClassManager.Count; i++)
				{
					if (currentSession.ClassManager[i] is QFDocumentClass && ((QFDocumentClass)currentSession.ClassManager[i]).IsModified)
					{
						isModified = true;
						break;
					}
				}

				if (isModified)
					sessionName += Resources.IsModifiedCharacter;

				string scanner = BPManager.Instance.CurrentSession.EngineManager.CurrentEngineName;
				if (!string.IsNullOrEmpty(scanner))
				{
					formTitle = string.Format(Resources.WindowTitleFormat, sessionName, scanner);
					formTitle = string.Format(Resources.WindowTitleFormat, formTitle, BaseProject.Name);
				}
				else
				{
					formTitle = string.Format(Resources.WindowTitleFormat, sessionName, BaseProject.Name);
				}

			}
			else
			{
				formTitle = BaseProject.Name;
			}

			if (QFLicenseManager.HasFeature("Demo"))
			{
				formTitle = string.Format(Resources.WindowTitleFormat, formTitle, Resources.Demo);
			}

			if (BPManager.Instance.MainForm != null && !BPManager.Instance.MainForm.InvokeRequired)
			{
				BPManager.Instance.MainForm.Text = formTitle;
			}

		}

		protected override bool OnClosingSession(ISession session)
		{
			if (!QFManager.IsSilent)
				QFManager.Instance.AutoSave.SessionToSave = null;

			bool canClose = true;
			try
			{
				// Move the focus away from a toolbar so that pending edits are committed
				if (BPManager.Instance.MainForm != null)
				{
					Control focusedControl = Obnevio.UI.ControlExtensions.FindFocus(BPManager.Instance.MainForm);
					if (focusedControl != null && focusedControl.Parent is ToolStrip)
						BPManager.Instance.MainForm.Focus();
				}
			}
			catch
			{
			}

			// Saves the document being scanned before any close prompt, so partial scan work is
			// kept even if the user then discards session changes.
			if (this.CurrentScanDocument != null && ((IStorageItem)this.CurrentScanDocument).IsModified)
				this.StorageManager.SaveDocument(this.CurrentScanDocument);

			bool isModified = session != null && session.IsModified;
			if (session != null)
			{
				for (int i = 0; i < session.ClassManager.Count; i++)
				{
					if (session.ClassManager[i] is QFDocumentClass && ((QFDocumentClass)session.ClassManager[i]).IsModified)
					{
						isModified = true;
						break;
					}
				}
			}

			if (session != null)
			{
				if (isModified || string.IsNullOrEmpty(session.Path))
				{
					// No prompt in silent mode, for view-only sessions, or while downloading. In
					// those cases modified changes are dropped and closing goes on.
					if (!Obnevio.BatchProcessor.Runtime.BPApplication.Instance.IsSilent && !((QFSession)session).ViewOnly && !Obnevio.BatchProcessor.Runtime.BPApplication.Instance.IsDownloading)
					{
						DialogResult result = BPManager.ShowMessageBox(Resources.SavePrompt, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
						if (result == DialogResult.Yes)
						{
							QFSession qfSession = (QFSession)session;
							// A session with a remote id is always saved through Save As, so its
							// local copy gets a new path.
							if (qfSession.RemoteId > 0)
								this.SaveCurrentSessionAs();
							else
								canClose = this.SaveCurrentSession(qfSession.Path, false);
						}
						else if (result == DialogResult.Cancel)
						{
							canClose = false;
						}
					}
				}
			}

			if (session != null && canClose)
			{
				if (QFManager.Instance.ScriptManagerExists)
				{
					if (QFManager.Instance.ScriptManager.ExecutionContextExists)
						QFManager.Instance.ScriptManager.DestroyExecutionContext();

					QFManager.Instance.ScriptManager.Reset();
				}

				DocumentReassignment.LastAssignment = null;

				if (!QFManager.IsSilent)
					QFManager.Instance.AutoSave.DeleteAutoSaveFiles(session);
			}

			return canClose && base.OnClosingSession(session);
		}

		/// <summary>
		/// Loads the documents that can be recovered from the storage directory.
		/// </summary>
		public override void LoadRecoveredDocuments()
		{
			try
			{
				if (this.StorageManager != null)
				{
					this.IsRecoveringDocuments = true;
					string[] documentIds = this.StorageManager.GetRecoverableDocuments();
					if (documentIds != null && documentIds.Length != 0)
					{
						Obnevio.UI.ProgressBarItem docItem = null;
						float ratio = 0;
						string description = string.Empty;
						Obnevio.UI.ProgressEvent progressEvent = null;

						try
						{
							if (!this.IsSilent)
							{
								docItem = new Obnevio.UI.ProgressBarItem();
								docItem.Key = "Document";
								docItem.Minimum = 0;
								docItem.Maximum = documentIds.Length;
								docItem.Step = 1;
								docItem.Caption = Resources.PrepareLoadDocumentCaption;

								description = string.Format(Resources.LoadingDocumentCaptionWithPercent, ratio.ToString("P01"));
								progressEvent = new Obnevio.UI.ProgressEvent("Recovering", false, description, new Obnevio.UI.ProgressBarItem[] { docItem });
								progressEvent.Show(BPManager.Instance.MainForm, false);
							}

							for (int i = 0; i < documentIds.Length; i++)
							{
								string documentXml = this.StorageManager.RecoverDocument(documentIds[i], true);
								if (!string.IsNullOrEmpty(documentXml))
								{
									QFDocument document = this.ConstructDocument(documentXml, null, null) as QFDocument;
									if (document != null)
									{
										// Recovered documents are marked so, shown, then unloaded
										// to keep memory low. Documents whose content cannot be
										// read are deleted from storage.
										document.SetState(QFDocumentState.Recovered, true);
										((IStorageItem)document).Id = documentIds[i];
										this.AddDocumentToUI(document);

										if (!this.IsSilent)
										{
											progressEvent.UpdateStatus("Document", i + 1, string.Format(Resources.LoadDocumentCaption, document.Name));
											// Worked example: with 4 documents, after the first
											// the ratio is 1/4, shown as "25.0%".
											ratio = 1F * (i + 1) / documentIds.Length;
											progressEvent.Caption = string.Format(Resources.LoadingDocumentCaptionWithPercent, ratio.ToString("P01"));
										}

										document.UnloadDocument(false);
									}
								}
								else
								{
									this.StorageManager.DeleteStoredDocument(documentIds[i]);
								}
							}
						}
						finally
						{
							if (progressEvent != null)
							{
								progressEvent.Close();
								progressEvent.Dispose();
							}

							foreach (IDisposable item in this.itemsToDisposeAfterProcessing)
								item.Dispose();

							this.itemsToDisposeAfterProcessing.Clear();
						}
					}
				}
			}
			finally
			{
				this.IsRecoveringDocuments = false;
			}
		}

		/// <summary>
		/// Loads the objects stored in the queue into the paused processing thread.
		/// </summary>
		private void LoadQueueObjects()
		{
			if (this.StorageManager.HasQueueObjects())
			{
				string[] queueObjects = this.StorageManager.GetQueueObjects();
				if (queueObjects != null && queueObjects.Length != 0)
				{
					foreach (string objectId in queueObjects)
					{
						// The thread is paused before each object is added, so recovered items
						// wait for the user's choice in CheckProcessingQueue instead of starting
						// at once.
						this.processingThread.Pause();
						this.processingThread.AddObjectToQueue(objectId);
					}
				}
			}
		}

		private void ProcessingThread_QueueEmpty(object sender, EventArgs e)
		{

			if (BPManager.Instance.CurrentSession != null)
			{
				if (BPManager.Instance.CurrentSession.EngineManager.CurrentEngine != null)
				{
					if (BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.SupportsQueueLimits)
					{
						BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.ResetQueue();
					}
				}
			}

			// OMPP-445.
			// isScanning = whenever the session of BPContainer is in scanning mode.
			// This event will be received multiple times when the scan on demand session is running as
			//ConvertProcessing will be kept switiching between 
			//ScanningStarted (isIsScanning = true) and ThreadEnded (isScanning = false).
			//So, only use OnProcessingStopped when it is not IsScanning to prevent this from happenning.
			if (!this.IsScanning)
				this.OnProcessingStopped();
		}

		private void ProcessingThread_MarkInUse(object sender, EventArgs e)
		{
			if (BPManager.Instance.CurrentSession.EngineManager.CurrentEngine != null)
				BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.MarkInUse();
		}

		private void ProcessingThread_ObjectRemoved(string objectId)
		{
			try
			{
				if (this.StorageManager.IsDocumentId(objectId))
				{
					string documentXml = this.StorageManager.RecoverQueuedObject(objectId);
					IDocument doc = this.ConstructDocument(documentXml, null, null);
					if (doc != null)
						doc.Delete();
				}
				else
				{
					string pageXml = this.StorageManager.RecoverQueuedObject(objectId);
					Page page = this.ConstructPage(pageXml, null);
					if (page != null)
						page.Delete();
				}
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
			}
		}

		private void ProcessingThread_ThreadEnded(object sender, EventArgs eventArgs)
		{
			try
			{
				//Might close sql connection during session closing
				if (BPManager.Instance.CurrentSession == null)
					return;

				// An unfinished document is closed when the thread ends, so its last pages are
				// stored.
				if (this.CurrentScanDocument != null)
					this.EndCurrentDocument();

				// Toggle out the readonly mode at the end of the process.
				if (BPManager.Instance.PropertyViewer != null)
				{
					BPManager.Instance.MainForm.BeginInvoke(new VoidDelegate(ToggleReadOnlyMode));
				}
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
			}
			finally
			{
				if (this.ScanningStats != null)
					this.ScanningStats.Stop();

				if (BPManager.Instance.OutputViewer != null)
					BPManager.Instance.OutputViewer.AutoShowEnabled = true;

				if (BPManager.Instance.ProcessResults != null)
					BPManager.Instance.ProcessResults.AutoShowOnlyOnce = false;

				this.ReportProcessingSummary();

				// With send-immediately each document was stored with its summary suppressed. This
				// sends the combined storage summary once at the end of the run.
				if (QFManager.CurrentSession != null && QFManager.CurrentSession.SendImmediately)
				{
					base.OnAfterStoreItem(null, null);

					this.ReportStorageSummary(null);

					if (Obnevio.QuickFields.ComponentModel.QFUnidentifiedDocumentClass.Instance != null)
						Obnevio.QuickFields.ComponentModel.QFUnidentifiedDocumentClass.Instance.CleanupAfterStore(null, null);
				}

				this.IsProcessing = false;
				this.emptyFolderList = null;

				// Disposing the tracked items also deletes folders left empty and releases search
				// indexes made during the run.
				foreach (IDisposable item in this.itemsToDisposeAfterProcessing)
					item.Dispose();

				// Display the demo limit hit message if the demo limit was hit
				if (this.DemoLimitReached)
				{
					OutputMessage output = new OutputMessage(Resources.DemoLimitHit, OutputMessageType.Error);
					if (BPManager.Instance.OutputViewer != null)
					{
						BPManager.Instance.OutputViewer.AddMessage(output);
					}
				}

				itemsToDisposeAfterProcessing.Clear();


				try
				{
					if (!this.suppressPageDisplay  // if some custom code informed us not to...
						  && QFSettings.Current.ImageToDisplay != QFSettings.ImageToDisplaySetting.None)
					{
						if (BPManager.Instance.CurrentItem is IDocument && BPManager.Instance.CurrentPage != null)
							QFItemDesigner.RefreshCurrentPage();
						else
							QFItemDesigner.RefreshCurrentSampleImage();
					}//if
				}
				catch
				{
				}//try...catch
			}
		}
		#endregion

		#region Common Session Processor overrides

		/// <summary>
		/// Creates a new session.
		/// </summary>
		public virtual void CreateNewSession()
		{
			if (this.CloseCurrentSession(false))
			{
				bool needToDeleteSession = false;
				try
				{
					using (BPManager.OpenSessionLock lockOp = BPManager.Instance.RequestOpenSessionLock())
					{
						if (lockOp.CanOpenSession)
							needToDeleteSession = (BPManager.Instance.OpenNewSession() == null);
					}
				}
				catch (OperationCanceledException)
				{
					needToDeleteSession = true;
				}
				catch (Exception exception)
				{
					BaseProject.ShowErrorMessage(exception, true);
					BPManager.ShowErrorBox(exception.Message);

					// OMPP-542 Delete the current session if it is not a cancellation
					needToDeleteSession = true;
				}
				if (needToDeleteSession)
				{
					this.CloseCurrentSession(true);
				}
			}
		}

		/// <summary>
		/// Opens a session based on user choice.
		/// </summary>
		public void OpenSession()
		{
			//Close the current session in order to force the ShowSessionDialog to open
			this.CloseCurrentSession(true);

			//Shows the dialog until the user creates a new session
			while (BPManager.Instance.CurrentSession == null && BPManager.Instance.MainForm != null)
			{
				this.CloseCurrentSession(true);
			}
		}

		/// <summary>
		/// Opens a session from computer.
		/// </summary>
		public void OpenSessionFromComputer()
		{
			try
			{
				using (OpenFileDialog dlg = new OpenFileDialog())
				{
					dlg.Filter = SR.OpenSessionFilter;
					dlg.CheckFileExists = true;
					dlg.AddExtension = true;

					if (dlg.ShowDialog() == DialogResult.OK)
					{
						this.CloseCurrentSession(false);
						this.OpenNewSession(dlg.FileName);
					}
				}//using
			}
			catch (Exception ex)
			{
				BPManager.ShowErrorBox(ex.Message);
				BaseProject.ShowErrorMessage(ex, true);
			}
		}

		/// <summary>
		/// Opens a session from server.
		/// </summary>
		public void OpenSessionFromServer()
		{
			if (CheckServerIsConfigured())
			{
				try
				{
					if (QFManager.Instance.Connection != null)
					{

						using (DownloadSessionDialog dialog = new DownloadSessionDialog())
						{
							if (dialog.ShowDialog() == DialogResult.OK)
							{
								this.CloseCurrentSession(false);
								string filepath = QFUtilManager.RunSessionMaker(dialog.SelectedSession.Id, null);
								this.OpenNewSession(filepath, true);
							}//if
						}
					}
				}
				catch (Exception ex)
				{
					BaseProject.ShowErrorMessage(ex, true);
					BPManager.ShowErrorBox(ex.Message);
				}//end ex
			}//end if
		}//end method

		/// <summary>
		/// Opens the recent session.
		/// </summary>
		public void OpenRecentSession()
		{
			this.CloseCurrentSession(true);
		}

		/// <summary>
		/// Opens a new Quick Fields session.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <param name="fromServer">if set to <c>true</c> [from server].</param>
		public void OpenNewSession(string filePath, bool fromServer = false, bool openAfterPublish = false)
		{
			if (!string.IsNullOrEmpty(filePath))
			{
				String source = fromServer ? "Server" : "Computer";
				var dialogResult = new ShowSessionDialogResults(filePath, false, source, openAfterPublish);
				using (BPManager.OpenSessionLock lockOp = BPManager.Instance.RequestOpenSessionLock())
				{
					if (lockOp.CanOpenSession)
					{
						Dictionary<string, object> createParams = dialogResult.CreateParams();
						QFManager.Instance.OpenNewSession(filePath, createParams, true);
					}
				}
			}
			else
			{
				var dialogResult = new ShowSessionDialogResults(filePath, true, fromServer ? "Server" : "Computer", openAfterPublish);
				using (BPManager.OpenSessionLock lockOp = BPManager.Instance.RequestOpenSessionLock())
				{
					if (lockOp.CanOpenSession)
					{
						Dictionary<string, object> createParams = dialogResult.CreateParams();
						BPManager.Instance.OpenNewSession(createParams);
						QFSession session = BPManager.Instance.CurrentSession as QFSession;
						if (session != null)
						{
							session.UsingDefaultName = true;
							session.IsModified = false;
						}//end if
					}
				}
			}
		}//end method

		/// <summary>
		/// Checks whether the server connection is configured.
		/// </summary>
		/// <returns></returns>
		public bool CheckServerIsConfigured()
		{
			if (!QFSettings.Current.IsQFSOServerSet)
			{
				using (SetQuickFieldsServerDialog dialog = new SetQuickFieldsServerDialog())
				{
					if (dialog.ShowDialog() == DialogResult.OK)
						return QFSettings.Current.IsQFSOServerSet;
					else
						return false;
				}
			}
			else
			{
				return true;
			}
		}



		/// <summary>
		/// Saves the session.
		/// </summary>
		public virtual void SaveSession()
		{
			QFSession qfsession = BPManager.Instance.CurrentSession as QFSession;
			if (qfsession.RemoteId > 0)
			{
				this.SaveCurrentSessionAs();
				return;
			}
			this.SaveCurrentSession(qfsession.Path, false);
		}

		/// <summary>
		/// Saves the session safe.
		/// </summary>
		public virtual void SaveSessionSafe()
		{
			QFSession session = BPManager.Instance.CurrentSession as QFSession;
			string tempPath = null;
			try
			{

				//Save to the temp directory
				tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

				//Copy the curernt file as a file if it exists
				if (File.Exists(session.Path))
				{
					try
					{
						File.Copy(session.Path, tempPath);
					}
					catch
					{
					}
				}

				//Save the actual document. If it fails, the exception will propigate to the next highest level.
				this.SaveCurrentSession(session.Path, false);
			}
			catch
			{
				//The save failed roll back the file IF we were successful preserving it
				try
				{
					// The copy is restored only if it exists and is non-empty, so a failed or
					// empty backup never overwrites the file. The exception is then rethrown
					// either way.
					if (!string.IsNullOrEmpty(tempPath) && File.Exists(tempPath) && new FileInfo(tempPath).Length > 0)
						File.Copy(tempPath, session.Path, true);
				}
				catch
				{
				}
				throw;
			}
			finally
			{
				try
				{
					//Always try to delete the temp file
					if (!string.IsNullOrEmpty(tempPath) && File.Exists(tempPath))
						File.Delete(tempPath);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Imports the session.
		/// </summary>
		public virtual void ImportSession()
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = SR.ImportSessionFilter;
				dlg.CheckFileExists = true;
				dlg.AddExtension = true;

				//Only close the current session if they press ok
				//on the open session dialog
				if (dlg.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
				{
					if (this.CloseCurrentSession(false))
					{
						//Support for Import and Export session
						SessionExporter exporter = new SessionExporter();

						//If the session is canceled, we should close out the
						//current session first
						if (!exporter.ImportSession(dlg.FileName, true))
						{
							QFSessionProcessor processor = BPManager.Instance.SessionProcessor as QFSessionProcessor;
							processor.CloseCurrentSession(true);
						}
					}
					else
					{
						return;
					}
				}// show dialog
				else
				{
					return;
				}
			}//using

			Application.DoEvents();
		}

		/// <summary>
		/// Exports the session.
		/// </summary>
		public virtual void ExportSession()
		{
			if (BPManager.Instance.PropertyViewer != null)
				BPManager.Instance.PropertyViewer.Save();

			try
			{
				BaseProject.ModalWindowDisplaying = true;
				using (SaveFileDialog dlg = new SaveFileDialog())
				{
					dlg.Filter = SR.ImportSessionFilter;
					dlg.FileName = QFManager.CurrentSession.Name;
					dlg.AddExtension = true;

					if (dlg.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
					{
						SessionExporter exporter = new SessionExporter();
						exporter.ExportSession(dlg.FileName);
					}
				}//using
			}
			finally
			{
				BaseProject.ModalWindowDisplaying = false;
			}
		}

		/// <summary>
		/// Saves the current session.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="saveAs">if set to <c>true</c> [save as].</param>
		/// <returns></returns>
		public virtual bool SaveCurrentSession(string path, bool saveAs, bool isRemotePublish = false)
		{
			if (QFManager.CurrentSession == null || QFManager.CurrentSession.ViewOnly)
				return false;

			Guid originalId = QFManager.CurrentSession.SessionId;
			bool originalSaveAs = saveAs;

			if (saveAs)
			{
				// After Save As the document manager is cleared (see below), so the user must
				// confirm that processed documents will be dropped.
				if (QFManager.CurrentSession.DocumentManager.GetTotalCount(SessionItemType.Document) > 0 ||
					QFManager.CurrentSession.DocumentManager.GetTotalCount(SessionItemType.UnidentifiedDocument) > 0)
				{
					if (BPManager.ShowMessageBox(Resources.CantSaveProcessedDocs, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) != DialogResult.Yes)
					{
						return false;
					}
				}
			} //if


			// A migrated session always saves as a new file, and the dialog is forced even if the
			// path is valid.
			if (QFManager.CurrentSession.IsSessionMigrated)
			{
				saveAs = true;
			}

			if (!this.ValidateSessionPath(path) || QFManager.CurrentSession.IsSessionMigrated || QFManager.CurrentSession.IsSessionImported)
			{
				using (SaveFileDialog dlg = new SaveFileDialog())
				{
					dlg.Filter = SR.SaveSessionFilter;
					dlg.AddExtension = true;
					dlg.FileName = QFManager.CurrentSession.Name;

					if (dlg.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
					{
						// OMPP-195 & OMPP-198
						// Need to clear the remote id's before saving out the session in order
						// to prevent confusion
						this.ClearRemoteIds();

						path = dlg.FileName;
						// A session still using its default name is renamed after the chosen file,
						// but not during Save As.
						if (QFManager.CurrentSession.UsingDefaultName && !saveAs)
						{
							string name = Path.GetFileNameWithoutExtension(dlg.FileName);
							string message;

							if (SessionDesigner.ValidateName(name, out message))
							{
								// Rename a session that still uses its default name after the file name
								QFManager.CurrentSession.Name = name;

								this.CallUpdateItem(BPManager.Instance.CurrentSession);
								QFManager.CurrentSession.IsModified = false;
							}
							else
							{
								BPManager.ShowErrorBox(string.Format(Errors.AutonameSessionFailed, name, message));
							}
						}
					}
					else
					{
						return false;
					}
				}//using

				Application.DoEvents();
			}//if

			var saveSessionOptions = new QFSaveSessionOptions(saveAs ? QFSaveSessionOptions.SaveType.SaveAs : QFSaveSessionOptions.SaveType.Save);
			BPManager.Instance.SaveSession(QFManager.CurrentSession, path, saveSessionOptions, isRemotePublish);

			//OMPP-86, OMPP-87
			//Perform the session converted event after the document has been saved.  This ensures that
			//the session tree is properly repaired when converting on a save as.
			if (QFManager.CurrentSession.IsSessionMigrated)
			{
				QFSessionManager.Instance.RemoveSession(QFSessionManager.Instance.FindSession(originalId));
			}

			//OMPP-60, obtains the item viewer to clear the document manager so
			//that it no longer references the current session.  Otherwise, two (2) sessions will appear
			//in the session tree (one for the current session and one for the document manager)
			if (originalSaveAs)
			{
				// Clearing and then setting the revision tree session again keeps the tree from
				// showing both the session and its document manager.
				BPManager.Instance.CurrentSession.DocumentManager.Clear();
				BPManager.Instance.RevisionTree.SetSession(null);
				BPManager.Instance.RevisionTree.SetSession(BPManager.Instance.CurrentSession);
				BPManager.Instance.SessionTree.SelectedItem = (ISessionItem)BPManager.Instance.CurrentSession;
			}

			this.StorageManager.StorageDirectory = this.SessionOutputDirectory;

			//Need to reset the imported session variable
			if (QFManager.CurrentSession.IsSessionImported)
			{
				QFManager.CurrentSession.IsSessionImported = false;
			}

			return true;
		}

		/// <summary>
		/// Saves the current session as.
		/// </summary>
		public virtual void SaveCurrentSessionAs()
		{
			this.SaveCurrentSession(null, true);
		}

		public void PublishSession()
		{
			if (CheckServerIsConfigured())
			{
				Obnevio.QuickFields.LegacyConverter.Publisher publisher = new Obnevio.QuickFields.LegacyConverter.Publisher(QFSettings.Current.QFSOServer);
				Obnevio.QuickFields.LegacyConverter.Downloader downloader = new Obnevio.QuickFields.LegacyConverter.Downloader(QFSettings.Current.QFSOServer);

				try
				{
					using (PublishSessionDialog dialog = new PublishSessionDialog(publisher, downloader))
					{
						dialog.ShowDialog(BPManager.Instance.MainForm);
					}//using

				}
				catch (Exception ex)
				{
					// OMPP-343                    
					string details = string.Empty;

					// Loop through the inner exceptions to try to find the ConnectionFailedException
					while (ex != null)
					{
						if (ex is Obnevio.QuickFields.Connection.Exceptions.ConnectionFailedException)
						{
							details = string.Format(Resources.ConnectionFailedError, ((Obnevio.QuickFields.Connection.Exceptions.ConnectionFailedException)ex).Address);
							break;
						}
						else if (ex.InnerException is Obnevio.QuickFields.Connection.Exceptions.ConnectionFailedException)
						{
							details = string.Format(Resources.ConnectionFailedError, ((Obnevio.QuickFields.Connection.Exceptions.ConnectionFailedException)ex.InnerException).Address);
							break;
						}
						else if (ex.InnerException != null)
						{
							ex = ex.InnerException;
						}
						else
						{
							break;
						}
					}

					if (string.IsNullOrEmpty(details))
						details = ex.Message;

					BPManager.ShowMessageBox(details, Resources.PublishError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Download from Quick Fields Server
		/// </summary>
		public void DownloadSession()
		{
			if (CheckServerIsConfigured())
			{
				try
				{
					using (DownloadSessionDialog dialog = new DownloadSessionDialog())
					{
						if (dialog.ShowDialog() == DialogResult.OK)
						{

							string downloadPath =
								Obnevio.QuickFields.ComponentModel.QFUtilManager.RunSessionMaker(dialog.SelectedSession.Id, null);

							// The current session is closed only after a download succeeds. A
							// cancelled close leaves it open.
							if (!string.IsNullOrEmpty(downloadPath) && this.CloseCurrentSession(false))
							{
								ISession session = BPManager.Instance.OpenNewSession(downloadPath);
								if (session != null)
								{
									QFSaveSessionOptions options = new QFSaveSessionOptions(QFSaveSessionOptions.SaveType.Download);
									options.FilePath = downloadPath;

									QFSessionManager.Instance.UpdateSessionInfo(session, options);
								}
							}
						}//if
					}
				}
				catch (Exception ex)
				{
					BaseProject.ShowErrorMessage(ex, true);
					BPManager.ShowErrorBox(ex.Message);
				}//end ex
			}//end if
		}//end function

		/// <summary>
		/// Closes the current session.
		/// </summary>
		/// <param name="showDialog">if set to <c>true</c> [show dialog].</param>
		/// <returns></returns>
		public virtual bool CloseCurrentSession(bool showDialog)
		{
			if (BPManager.Instance.CurrentSession != null)
			{
				// Variables are saved before the session is torn down, because the session id and
				// class counts they read are gone after ChangeSession(null).
				SaveSessionVariables(null);

				this.processingThread.Reset();

				if (BPManager.Instance.PropertyViewer != null)
					BPManager.Instance.PropertyViewer.Save();

				// Closing can be refused, for example by cancelling the save prompt. The caller
				// then keeps its session and nothing below runs.
				if (!BPManager.Instance.SessionProcessor.ChangeSession(null))
					return false;

				//When Automatically clear session is set
				if (BPManager.Instance.ProcessResults != null)
					BPManager.Instance.ProcessResults.Clear();

				//Bugfix - 3662 Need to clear previous process summary
				if (BPManager.Instance.OutputViewer != null)
					BPManager.Instance.OutputViewer.Clear();

				// Temporary sample and master-form images carry this process id in parentheses, so
				// only this instance's files are removed and other running instances keep theirs.
				string searchPattern = string.Format("*({0}).*", Process.GetCurrentProcess().Id);
				if (Directory.Exists(SampleImages.SampleImageDirectory))
				{
					foreach (string file in Directory.GetFiles(SampleImages.SampleImageDirectory, searchPattern))
					{
						try
						{
							File.Delete(file);
						}
						catch (IOException) { }
						catch (UnauthorizedAccessException) { }
					}
				}

				if (Directory.Exists(MasterFormManager.MasterFormImageDirectory))
				{
					foreach (string file in Directory.GetFiles(MasterFormManager.MasterFormImageDirectory, searchPattern))
					{
						try
						{
							File.Delete(file);
						}
						catch (IOException) { }
						catch (UnauthorizedAccessException) { }
					}
				}
			}

			this.SessionVariables.Clear();

			Application.DoEvents();

			if (showDialog && BPManager.Instance.MainForm != null)
			{
				ShowSessionDialogResults results = null;
				try
				{
					results = ((QFApplication) Obnevio.BatchProcessor.Runtime.BPApplication.Instance).ShowSessionDialog(false);

					if (results != null)
					{

						//New Session Dialog was cancelled while creating a new session
						//this results in closing the app
						if (results.Aborted)
						{
							// A dialog aborted while creating a session counts as success only if
							// some session is still open.
							return BPManager.Instance.CurrentSession != null;
						}

						//OMPP-529, Need to open the file name recently selected
						//rather than the history file
						if (!results.ImportedFile)
						{
							//2015 - APIopenSession bugfix
							string fileName = results.Filepath;

							//OMPP-388
							if (results.ShouldBeMigrated)
							{
								BPManager.ShowErrorBox(ER.FormatErrorMessage(ER.ErrorType.Generic, 222, results.Filepath));
								// A session that must be migrated cannot be opened from here. The
								// user is told and the dialog is shown again.
								return this.CloseCurrentSession(true);
							}//if

							if (!string.IsNullOrEmpty(fileName))
							{
								using (BPManager.OpenSessionLock lockOp = BPManager.Instance.RequestOpenSessionLock())
								{
									if (lockOp.CanOpenSession)
										QFManager.Instance.OpenNewSession(fileName, results.CreateParams(), true);
								}

							}// if...				
							else
							{
								using (BPManager.OpenSessionLock lockOp = BPManager.Instance.RequestOpenSessionLock())
								{
									if (lockOp.CanOpenSession)
									{
										Dictionary<string, object> createParams = results.CreateParams();
										BPManager.Instance.OpenNewSession(createParams);
										QFSession session = BPManager.Instance.CurrentSession as QFSession;
										if (session != null)
										{
											session.UsingDefaultName = true;
											session.IsModified = false;
										}//end if
									}
								}//end using
							}
						}//if (!results.ImportedFile)
					} //if (results != null)
					else
					{
						// A null result means the start page was left by Exit, which leaves the
						// main window without a session, as it does at the first start.
						return BPManager.Instance.CurrentSession != null;
					}
				}
				catch (OperationCanceledException exception)
				{
					if (!exception.Data.Contains("Wizard"))
					{
						// OMPP-543
						BaseProject.ShowErrorMessage(exception, true);
						BPManager.ShowErrorBox(exception.Message);
					}
					this.CloseCurrentSession(true);
				}
				catch (Exception exception)
				{
					// OMPP-381, OMPP-388
					BaseProject.ShowErrorMessage(exception, true);
					if (exception.Data.Contains("ErrorReport") && results != null)
					{

						StringBuilder errorReport = exception.Data["ErrorReport"] as StringBuilder;
						using (Obnevio.UI.ErrorDetailsDialog dlg = new Obnevio.UI.ErrorDetailsDialog(exception.Message, errorReport.ToString()))
						{
							dlg.ShowDetails = false;
							dlg.Text = ER.FormatErrorMessage(ER.ErrorType.Generic, 206, results.Filepath);
							dlg.StartPosition = FormStartPosition.CenterParent;
							dlg.ShowDialog(BPManager.Instance.MainForm);
						}
					}
					else
					{
						BPManager.ShowErrorBox(exception.Message);
					}

					this.CloseCurrentSession(true);
				}


			}
			return true;
		}

		/// <summary>
		/// Validates the session path.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		protected bool ValidateSessionPath(string path)
		{
			if (string.IsNullOrEmpty(path))
				return false;

			if (!Directory.Exists(Path.GetDirectoryName(path)))
				return false;
			return true;
		}

		/// <summary>
		/// Raises <see cref="SessionProcessor.SessionChanged"/> event.
		/// </summary>
		/// <param name="session">The session that is changed.</param>
		protected override void OnSessionChanged(ISession session)
		{
			QFSession qfSession = session as QFSession;
			bool modified = false;

			if (qfSession != null)
			{
				Obnevio.BatchProcessor.ConnectionManager.Restart();

				totalDocCount = 0;
				totalPageCount = 0;

				QFLicenseInformation lic = QFLicenseManager.GetLicenseStateFromConfiguration();
				int daysLeft = lic.TotalDaysOfGrace - lic.DaysIntoGrace;

				MessageBoxIcon icon = MessageBoxIcon.Error;

				bool terminateSession = false;
				Exception exception = null;

				// Every licence state except a grace period ends the session. A grace period only
				// warns, with a milder icon while more than three days remain.
				switch (lic.LicenseState)
				{
					case QFLicenseState.NeverInitialized:
						exception = ER.NewException(103);
						terminateSession = true;
						break;
					case QFLicenseState.GracePeriod:
						exception = ER.NewException(102, daysLeft);
						icon = (daysLeft > 3 ) ? MessageBoxIcon.Information : MessageBoxIcon.Warning;
						break;
					case QFLicenseState.Expired:
						exception = ER.NewException(100, daysLeft);
						terminateSession = true;
						break;
					case QFLicenseState.MissingLicenseFile:
						exception = ER.NewException(101, daysLeft);
						terminateSession = true;
						break;
					case QFLicenseState.InvalidLicense:
						exception = ER.NewException(104, lic.InvalidLicenseDetails);
						terminateSession = true;
						break;
					case QFLicenseState.InvalidVersion:
						exception = ER.NewException(107);
						terminateSession = true;
						break;
					default:
						terminateSession = false;
						break;
				}

				this.isDemoVersion = QFLicenseManager.HasFeature("Demo");

				if (DemoLimitReached)
				{
					OutputMessage output = new OutputMessage(Resources.DemoLimitHit, OutputMessageType.Error);
					if (BPManager.Instance.OutputViewer != null)
					{
						BPManager.Instance.OutputViewer.AddMessage(output);
					}
				}

				if (exception != null)
				{
					BPManager.ShowMessageBox(exception.Message,MessageBoxButtons.OK,icon);
					BaseProject.ShowErrorMessage(exception, true);
				}

				if (terminateSession)
				{
					// Clearing the current session here makes every later step treat the change as
					// a close, down to the lock cleanup at the end.
					BPManager.Instance.CurrentSession = null;
					qfSession = null;
				}
			}

			if (qfSession != null)
			{
				this.ChangeDisplayMode(qfSession.DisplayMode);
				Obnevio.BatchProcessor.ComponentModel.BPTokenResolver.DefaultCanRunRegEx = QFLicenseManager.HasFeature("Pattern Matching");

				if (!string.IsNullOrEmpty(qfSession.Path))
				{
					Type type = qfSession.GetType();

					if (qfSession.IsSessionMigrated)
					{
						Dictionary<string, object> invokeParams = new Dictionary<string, object>();

						//HandleSessionConversions
						QFManager.Instance.AddInManager.RunAddInEvent(string.Format("Migrated{0}Loaded", type.Name), qfSession,
							BPManager.Instance, AddInExecutionSource.Update | AddInExecutionSource.Migrate |
								AddInExecutionSource.SessionOpen, invokeParams);

						Obnevio.BatchProcessor.ConnectionManager.Restart();

						object cancelled = false;
						if (invokeParams.TryGetValue("Cancelled", out cancelled))
						{
							if (cancelled is bool && (bool)cancelled)
							{
								BPManager.Instance.CurrentSession = null;
								qfSession = null;
							}
							else
								modified = true;
						}
						else
							modified = true;
					}
					else if (qfSession.CreateParams == null || !qfSession.CreateParams.ContainsKey("IsRestored"))
					{
						PropertyBag bag = new PropertyBag();
						bag["RestoreSession"] = false;
						bag["IsModified"] = false;
						bag["ForceUpdate"] = (session is QFSession && ((QFSession)session).RemoteId > 0);

						QFManager.Instance.AddInManager.RunAddInEvent(string.Format("{0}Loaded", type.Name), qfSession, BPManager.Instance, AddInExecutionSource.Update | AddInExecutionSource.SessionOpen, bag);

						//Refresh the connection manager as soon as possible for none migrated sessions
						Obnevio.BatchProcessor.ConnectionManager.Restart();

						modified = bag.GetValue<bool>("IsModified");
						if (bag.GetValue<bool>("RestoreSession"))
						{
							Dictionary<string, object> createParams = null;
							if (qfSession.CreateParams != null)
							{
								createParams = new Dictionary<string, object>(qfSession.CreateParams);
							}
							else
							{
								createParams = new Dictionary<string, object>();
							}
							createParams["IsRestored"] = true;

							using (BPManager.OpenSessionLock lockOp = BPManager.Instance.RequestOpenSessionLock())
							{
								if (lockOp.CanOpenSession)
								{
									BPManager.Instance.OpenNewSession(qfSession.Path, createParams);
									this.StorageManager.StorageDirectory = this.SessionOutputDirectory;
								}
							}//using
							// The reopened session runs its own OnSessionChanged. This pass stops
							// here so the base handling is not run twice.
							return;
						}
					}

					if (qfSession != null)
					{
						//[Bugfix: 35208] Clear out the folder
						if (!QFApplication.Instance.IsDownloading)
						{
							this.StorageManager.StorageDirectory = this.SessionOutputDirectory;

							// The per-session storage folder is cleaned before recovered documents
							// are loaded. This is skipped while downloading.
							this.folderCleaner.Cleanup(this.StorageManager.StorageDirectory);
						}
						this.LoadSessionVariables();

						if (!QFApplication.Instance.IsDownloading && this.StorageManager.HasRecoverableDocuments())
							this.LoadRecoveredDocuments();

						// The stored queue is loaded lazily on the first CheckProcessingQueue, not
						// while the session opens.
						this.shouldLoadQueue = true;
					}
				}
				else
				{
					//Need to ensure that the session storage directory is set.
					this.StorageManager.StorageDirectory = this.SessionOutputDirectory;
				}

			}//if 

			if (!Obnevio.BatchProcessor.BPManager.Application.IsSilent)
			{
				QFManager.Instance.AutoSave.SessionToSave = qfSession;
			}//if

			// Let the super class handle other things
			base.OnSessionChanged(qfSession);

			if (qfSession != null)
			{
				QFSessionManager.Instance.NotifySessionOpened(qfSession);

				// [QFC-700] Marking IsModified after SessionOpened because calling SetSession on RevisionTree clears IsModified
				qfSession.IsModified = modified;
			}

			// Needs to run after SessionOpened event fires
			if (QFManager.Instance.HasScripts)
				this.LoadSessionScripts();

			// Must be done after SessionOpened (which saves the currentLock to the settings)
			if (qfSession == null && this.currentLock != null)
			{
				QFLock.DestroyLock(this.currentLock);
				this.currentLock = null;
			}

			this.SetMainFormTitle();
		}//end function

		public virtual void LoadSessionScripts()
		{
			// Scripts load only with the Toolkit licence feature. In administrator mode the user
			// may disable them; in operator mode they are always enabled.
			if (QFLicenseManager.HasFeature("Toolkit") && QFManager.Instance.HasScripts)
			{
				QFManager.Instance.ScriptManager.LoadSessionScripts(QFManager.CurrentSession.ScriptXml);
				QFManager.CurrentSession.ScriptXmlIsProcessed = true;

				//Now that the scripts are loaded, let's see if we need to ask about the
				//script security warning
				if (!this.IsSilent && QFManager.CurrentSession.GeneralSettings.PromptToDisableScripting)
				{
					if (QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator)
					{
						using (ScriptSecurityWarning warningDialog = new ScriptSecurityWarning(QFManager.CurrentSession.Path))
						{
							warningDialog.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
							DialogResult result = warningDialog.ShowDialog(BPManager.Instance.MainForm);
							QFManager.CurrentSession.GeneralSettings.EnableScripting = (result == DialogResult.OK);

							if (warningDialog.DoNotShowAgain)
							{
								QFManager.CurrentSession.GeneralSettings.PromptToDisableScripting = false;

								//[Bugfix: 35212] We need to mark the session as modified if the do not show again is marked
								//so that the next time we open the session, the script warning doesn't show again
								BPManager.Instance.CurrentSession.MarkModified(QFManager.CurrentSession);
							}
						}//if
					}//if
					else
						QFManager.CurrentSession.GeneralSettings.EnableScripting = true;
				}//if

				if (QFManager.CurrentSession.GeneralSettings.EnableScripting)
				{
					QFManager.Instance.ScriptManager.CreateExecutionContext();
				}
			}
		}

		/// <summary>
		/// Updates the connection and field information for the specified document class.
		/// </summary>
		/// <param name="docClass">The document class that needs to be modified.</param>
		public virtual void UpdateDocumentClass(QFDocumentClass docClass)
		{
			this.UpdateDocumentClass(docClass, false, false);
		}

		/// <summary>
		/// Updates the selected document class
		/// </summary>
		/// <param name="docClassToBeModified">The doc class to be modified.</param>
		/// <param name="showMigrationWizard">if set to <c>true</c> [show migration wizard].</param>
		public virtual void UpdateDocumentClass(QFDocumentClass docClassToBeModified, bool showMigrationWizard)
		{
			bool cancelled;
			this.UpdateDocumentClass(docClassToBeModified, showMigrationWizard, true, out cancelled);
		}

		/// <summary>
		/// Updates the selected document class
		/// </summary>
		/// <param name="docClassToBeModified">The doc class to be modified.</param>
		/// <param name="showMigrationWizard">if set to <c>true</c> [show migration wizard].</param>
		/// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
		public virtual void UpdateDocumentClass(QFDocumentClass docClassToBeModified, bool showMigrationWizard, out bool cancelled)
		{
			this.UpdateDocumentClass(docClassToBeModified, showMigrationWizard, true, out cancelled);
		}

		/// <summary>
		/// Updates the selected document class
		/// </summary>
		/// <param name="docClassToBeModified">The doc class to be modified.</param>
		/// <param name="showMigrationWizard">if set to <c>true</c> [show migration wizard].</param>
		/// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
		/// <param name="modifiedDocClass">Document class that has been modified.</param>
		public virtual void UpdateDocumentClass(QFDocumentClass docClassToBeModified, bool showMigrationWizard, out bool cancelled, out QFDocumentClass modifiedDocClass)
		{
			this.UpdateDocumentClass(docClassToBeModified, showMigrationWizard, true, out cancelled, out modifiedDocClass);
		}

		/// <summary>
		/// Updates the selected document class
		/// </summary>
		/// <param name="docClassToBeModified">The doc class to be modified.</param>
		/// <param name="showMigrationWizard">if set to <c>true</c> [show migration wizard].</param>
		/// <param name="allowChangeLocation">if set to <c>true</c> [allow change location].</param>
		public virtual void UpdateDocumentClass(QFDocumentClass docClassToBeModified, bool showMigrationWizard,
			bool allowChangeLocation)
		{
			bool cancelled;
			this.UpdateDocumentClass(docClassToBeModified, showMigrationWizard, allowChangeLocation, out cancelled);
		}

		/// <summary>
		/// Updates the selected document class
		/// </summary>
		/// <param name="docClassToBeModified">The doc class to be modified.</param>
		/// <param name="showMigrationWizard">if set to <c>true</c> [show migration wizard].</param>
		/// <param name="allowChangeLocation">if set to <c>true</c> [allow change location].</param>
		/// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
		public virtual void UpdateDocumentClass(QFDocumentClass docClassToBeModified,
			bool showMigrationWizard, bool allowChangeLocation, out bool cancelled)
		{
			QFDocumentClass modifiedDocClass;
			this.UpdateDocumentClass(docClassToBeModified, showMigrationWizard, allowChangeLocation, out cancelled, out modifiedDocClass);
		}

		/// <summary>
		/// Updates the selected document class
		/// </summary>
		/// <param name="docClassToBeModified">The doc class to be modified.</param>
		/// <param name="showMigrationWizard">if set to <c>true</c> [show migration wizard].</param>
		/// <param name="allowChangeLocation">if set to <c>true</c> [allow change location].</param>
		/// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
		/// <param name="modifiedDocClass">Document class that has been modified.</param>
		public virtual void UpdateDocumentClass(QFDocumentClass docClassToBeModified,
			bool showMigrationWizard, bool allowChangeLocation, out bool cancelled, out QFDocumentClass modifiedDocClass)
		{
			if (BPManager.Instance.PropertyViewer != null)
				BPManager.Instance.PropertyViewer.Save();

			QFSession session = BPManager.Instance.FindSession(docClassToBeModified) as QFSession;
			SessionConnectionProfile originalProfile = new SessionConnectionProfile(docClassToBeModified.Profile);
			SessionConnectionProfile copiedProfile = new SessionConnectionProfile(docClassToBeModified.Profile, false);

			DialogResult result = DialogResult.OK;
			try
			{
				// Update the profile
				if (showMigrationWizard)
				{
					using (SessionProfileManager dlg = new SessionProfileManager())
					{
						dlg.RightToLeftLayout = true;
						dlg.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
						dlg.AddName(docClassToBeModified.Name);
						dlg.ShowMigrationMode(allowChangeLocation, false);
						dlg.Profile = copiedProfile;

						result = dlg.ShowDialog(BPManager.Instance.MainForm);

						if (result == DialogResult.OK && dlg.ProfileChanged)
							copiedProfile.Assign(dlg.Profile, false);
					}
				}
			}
			finally
			{
				// Only actually process the docclass if we hit OK
				if (result == DialogResult.OK)
				{
					List<QFDocumentClass> originalDocClasses = new List<QFDocumentClass>();
					originalDocClasses.Add(docClassToBeModified);

					List<QFDocumentClass> copiedDocClasses = new List<QFDocumentClass>();
					this.UpdateDocumentClass(session, originalDocClasses, copiedDocClasses, originalProfile, copiedProfile);
					modifiedDocClass = copiedDocClasses.Count > 0 ? copiedDocClasses[0] : null;
					cancelled = (copiedDocClasses.Count == 0);
				}
				else
				{
					modifiedDocClass = null;
					cancelled = true;
				}
			}
		}

		private void UpdateDocumentClass(QFSession session, List<QFDocumentClass> docClassesToBeModified,
		 List<QFDocumentClass> copiedDocumentClasses, SessionConnectionProfile originalProfile,
			SessionConnectionProfile copiedProfile)
		{
			// Load the maps from template
			using (LoadMigrationMessageBox dlgMigration = new LoadMigrationMessageBox(docClassesToBeModified, copiedProfile))
			{
				dlgMigration.StartPosition = FormStartPosition.CenterParent;
				if (dlgMigration.ShowDialog(BPManager.Instance.MainForm) != DialogResult.OK)
					return;
				copiedDocumentClasses.AddRange(dlgMigration.CopiedDocumentClasses);
			}

			// Determine the changes
			AddInExecutionSource source = AddInExecutionSource.Update;
			// The case-insensitive server or repository change is what turns an update into a
			// migration for the add-ins.
			if (!string.Equals(originalProfile.Server, copiedProfile.Server, StringComparison.InvariantCultureIgnoreCase) ||
				!string.Equals(originalProfile.Repository, copiedProfile.Repository, StringComparison.InvariantCultureIgnoreCase))
			{
				source |= AddInExecutionSource.Migrate;
			}

			PropertyBag bag = new PropertyBag();
			bag["IsCancelled"] = false;
			Type origType = docClassesToBeModified[0].GetType();

			Obnevio.BatchProcessor.ConnectionManager.Restart();
			QFManager.Instance.AddInManager.RunAddInEvent(origType.Name + "esUpdateConnectionInfo", copiedDocumentClasses, BPManager.Instance, source, bag);

			//Force all connections
			Obnevio.BatchProcessor.ConnectionManager.Restart();

			if (!bag.GetValue<bool>("IsCancelled"))
			{
				if (BPManager.Instance.SessionTreeViewer != null)
					BPManager.Instance.SessionTreeViewer.SuspendUpdate();

				ClassManager classes = session.ClassManager;

				int index = 0;
				foreach (QFDocumentClass origDocClass in docClassesToBeModified)
				{
					QFDocumentClass copyDocClass = copiedDocumentClasses[index];

					int position = classes.IndexOf(origDocClass);
					try
					{
						// Each class is swapped for its copy at the same index. Failures are
						// skipped so the other classes are still replaced.
						classes.Remove(origDocClass);

						AddItemOptions options = new AddItemOptions();
						options.SelectAfterAdd = true;
						options.SuggestedIndex = position;
						options.FlagForSave = true;

						classes.Insert(position, copyDocClass);

						if (BPManager.Instance.SessionTreeViewer != null)
							BPManager.Instance.SessionTreeViewer.ChangeItem(origDocClass, copyDocClass);
					}
					catch
					{
					}
					index++;
				}

				BaseProject.ResetProjectDataCache();
				if (BPManager.Instance.SessionTreeViewer != null)
					BPManager.Instance.SessionTreeViewer.ResumeUpdate();
			}
			else
			{
				// After a cancel the copies are detached and dropped, leaving the original classes
				// unchanged.
				foreach (QFDocumentClass classItem in copiedDocumentClasses)
					classItem.Parent = null;
				copiedDocumentClasses.Clear();
			}
		}

		/// <summary>
		/// Updates all connection and field information for all scanned documents of all document classes.
		/// </summary>
		public void UpdateDocumentClasses()
		{
			if (BPManager.Instance.PropertyViewer != null)
				BPManager.Instance.PropertyViewer.Save();

			QFSession session = QFManager.CurrentSession;

			Dictionary<SessionConnectionProfile, List<QFDocumentClass>> documentClass = new Dictionary<SessionConnectionProfile, List<QFDocumentClass>>();
			foreach (QFDocumentClass docClass in session.ClassManager)
			{
				if (documentClass.ContainsKey(docClass.Profile))
				{
					documentClass[docClass.Profile].Add(docClass);
				}
				else
				{
					List<QFDocumentClass> listClasses = new List<QFDocumentClass>();
					listClasses.Add(docClass);
					documentClass.Add((SessionConnectionProfile)docClass.Profile, listClasses);
				}
			}

			SessionConnectionProfile originalProfile = null;
			List<QFDocumentClass> originalDocumentClasses = null;

			// With one profile there is nothing to choose; otherwise the user picks which
			// profile's classes to update.
			if (documentClass.Count == 1)
			{
				//Get the first pairs
				foreach (KeyValuePair<SessionConnectionProfile, List<QFDocumentClass>> pair in documentClass)
				{
					originalProfile = pair.Key;
					originalDocumentClasses = pair.Value;
				}
			}
			else
			{
				using (ChooseConnectionProfileDialog dialog = new ChooseConnectionProfileDialog())
				{
					dialog.SetProfiles(documentClass.Keys);
					if (dialog.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
					{
						originalProfile = dialog.SelectedProfile;
						originalDocumentClasses = documentClass[dialog.SelectedProfile];
					}
					else
					{
						return;
					}
				}
			}

			SessionConnectionProfile copiedProfile = new SessionConnectionProfile(originalProfile, false);
			using (SessionProfileManager dialog = new SessionProfileManager())
			{
				dialog.RightToLeftLayout = true;
				dialog.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
				dialog.Profile = copiedProfile;
				foreach (QFDocumentClass classItem in originalDocumentClasses)
				{
					dialog.AddName(classItem.Name);
				}
				dialog.ShowMigrationMode(true, true);

				if (dialog.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
				{
					// modify the connection profile
					if (copiedProfile != dialog.Profile)
						copiedProfile.Assign(dialog.Profile, false);

					// modify the document class
					List<QFDocumentClass> copiedDocumentClasses = new List<QFDocumentClass>();
					this.UpdateDocumentClass(session, originalDocumentClasses, copiedDocumentClasses, originalProfile, copiedProfile);
				}
			}
		}

		/// <summary>
		/// Assigns the given document to a document class.
		/// </summary>
		/// <param name="docClass">The document class that the given document will be assigned to.</param>
		/// <param name="document">The document being assigned to another document class.</param>
		/// <param name="reassignmentData">The assignment options for this document reassignment.</param>
		/// <returns></returns>
		public QFDocument AssignDocument(QFDocumentClass docClass, QFDocument document, DocumentReassignmentData reassignmentData)
		{
			//[Bugfix: 71301] First setup the connection
			ISupportConnections connection = docClass as ISupportConnections;
			string repository = string.Empty;

			if (connection != null)
				repository = connection.ConnectionProfile.Repository;

			bool moveToFolder = reassignmentData.HasOption(DocumentReassignmentData.Options.MoveToFolder);
			QFDocument oldDocument = document;
			
			//[Bugfix: 52166] Use string.empty not originalDocument.FolderPath to make sure the document can be
			//assigned to the desired document class even if the folder path is the same and is an autofoldernameformat.
			document = (QFDocument)docClass.AssignDocument(oldDocument, string.Empty, reassignmentData);

			string folderForNewDocument;
			// With MoveToFolder the document goes to the new class's folder; otherwise it stays in
			// its old folder path.
			if(moveToFolder)
				folderForNewDocument = document.FolderPath;
			else
				folderForNewDocument = oldDocument.FolderPath;

			if(oldDocument is QFElectronicDocument)
				((QFElectronicDocument)oldDocument).ElectronicFile = string.Empty;
			
			DocumentRevision revision = BPManager.Instance.CurrentSession.DocumentManager;
			Repository repositoryItem = revision.GetRepository(repository);
			Folder folderItem = null;

			if (repositoryItem == null && !string.IsNullOrEmpty(repository))
			{
				repositoryItem = new Repository();
				repositoryItem.Name = repository;
				AddItemOptions options = new AddItemOptions();
				if (revision.Count < 1)
				{
					options.SuggestedIndex = 0;
				}
				else
				{
					options.SuggestedIndex = revision.Count - 1;
				}
				options.SelectAfterAdd = false;

				BPManager.Instance.ItemProcessor.AddItem(revision, repositoryItem, options);
				BPManager.Instance.CurrentSession.DocumentManager.Add(repositoryItem);
			}

			if (repositoryItem != null)
				folderItem = repositoryItem.GetFolder(folderForNewDocument);

			if (moveToFolder && folderItem == null)
			{
				//Check to see if the folder item exists in the repository item
				bool addFolder = true;
				folderItem = new Folder();
				folderItem.Name = folderForNewDocument;

				//See if the folder already exists
				if (string.IsNullOrEmpty(folderForNewDocument))
				{
					Folder existingFolder = repositoryItem.GetFolder(folderItem.Name);
					if (existingFolder != null)
					{
						folderItem = existingFolder;
						addFolder = false;
					}
				}

				if (addFolder)
				{
					AddItemOptions options = new AddItemOptions();
					options.SuggestedIndex = -1;
					options.SelectAfterAdd = false;

					BPManager.Instance.ItemProcessor.AddItem(repositoryItem, folderItem, options);
					repositoryItem.Add(folderItem);
				}
			}

			if (folderItem != null)
			{
				AddItemOptions options = new AddItemOptions();
				options.SelectAfterAdd = reassignmentData.HasOption(DocumentReassignmentData.Options.SelectDocument);
				options.SuggestedIndex = -1;
				folderItem.Add(document);
				BPManager.Instance.ItemProcessor.AddItem(folderItem, document, options);


				using (QFManager.ElevateRights(QFSettings.OperatorRightsSetting.DefaultDelete))
					BPManager.Instance.ItemProcessor.DeleteItem(oldDocument);

				this.StorageManager.SaveDocument(document);
			}

			if (reassignmentData.HasOption(DocumentReassignmentData.Options.RunProcesses))
			{
				bool selectDocument = reassignmentData.HasOption(DocumentReassignmentData.Options.SelectDocument);
				Page originalPage = BPManager.Instance.CurrentPage;
				if (originalPage == null || !document.Contains(originalPage))
				{
					if (document.Count > 0)
						originalPage = document[0] as Page;
				}

				if (!this.SessionAdapter.IsSessionLoaded || BPManager.Instance.CurrentSession.IsModified)
					this.SessionAdapter.LoadSession(this.GenerateSessionXml());

				this.DocumentProcessor.RunPageProcessesOnDocument(docClass.Name, document);

				//[Bugfix: 64990] we have to manually resolve the document tokens, because
				//in OnDocumentClassTokenResolved, we are implicitly checking if the appropriate format
				//window is open before updating the document or page properties. If the format window
				//isn't open, then the properties will not be marked for save. Now that we are manually
				//resolving the document name, we are manually calling MarkModified on the document.
				//[Bugfix: 66177] Decide if we should call MarkModified after Document Reassignment
				string oldDocumentName = document.Name;
				// The name is cleared so the new class's tokens rebuild it. If they resolve to
				// nothing, the old name is put back.
				document.Name = string.Empty;//set name to empty
				docClass.ResolveDocumentTokens(document, document.Tokens);
				bool markClean = !document.Validate(); //Check to see if the name changed causing the dirty flag
				//or the name is empty so set the name back
				if (string.IsNullOrEmpty(document.Name) && !string.IsNullOrEmpty(oldDocumentName))
				{
					document.Name = oldDocumentName;
				}
				else if (oldDocumentName != document.Name)
				{
					markClean = true;
				}

				if (markClean)
					BPManager.Instance.ItemProcessor.UpdateItem(document);

				document.MarkModified();


				//Bug 56898
				if (originalPage != null && selectDocument)
				{
					//Can't rerun page process or we lose the data
					if (originalPage != BPManager.Instance.CurrentPage)
					{
						BPManager.Instance.ItemProcessor.SelectItem(originalPage);
					}
					else
					{
						//Need to clear the selected items so that the viewer displays the correct thing.
						BPViewerOptions currentOptions = QFItemDesigner.CreateItemViewerOptions(originalPage);
						currentOptions.ImageOptions.RefreshDisplay = true;
						BPManager.Instance.ItemViewer.ViewItem(originalPage, currentOptions);
					}//if
				}//if
			}//if
			return document;
		}

		public override Document CreateDocument(string documentXml)
		{
			try
			{
				string objectId = this.StorageManager.EnqueueDocument(documentXml);
				this.processingThread.AddObjectToQueue(objectId);

				// Determine if we should stop scanning
				if (this.isDemoVersion)
				{
					this.demoObjectCounter++;
					// The scanner is stopped once the counter reaches the limit, but the object
					// that hit it has already been queued above. DemoLimitReached only turns true
					// after one more object has been counted.
					if (this.demoObjectCounter >= DemoObjectLimit)
					{
						QFManager.CurrentSession.EngineManager.CurrentEngine.StopScanning();
					}
				}
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
			}

			return null;
		}

		private void EndCurrentDocument()
		{
			bool skipStoreInCurrentSession = false;

			if (this.CurrentScanDocument != null)
			{
				QFDocumentClass docClass = this.CurrentScanDocument.DocumentClass as QFDocumentClass;
				if (docClass != null)
				{
					// PCount/TPCount are the running page counts and DCount/TDCount the document
					// counts. The T forms are session totals and are reset only when the session
					// changes.
					TokenDictionary tokens = new TokenDictionary();
					tokens[Resources.PageToken] = this.CurrentScanDocument.Count;
					tokens[Resources.PageCountToken] = this.CurrentScanDocument.Count;
					tokens["PCount"] = this.pageCount;
					tokens["TPCount"] = this.totalPageCount;
					tokens["DCount"] = this.docCount;
					tokens["TDCount"] = this.totalDocCount;
					docClass.ResolveDocumentTokens(this.CurrentScanDocument as QFDocument, tokens, QFSettings.Current.LegacyFieldTokenBehavior);

					// Classes that run post-processes at store time skip them here.
					if (!docClass.RunAtStore)
						this.RunPostProcesses(docClass.Name, this.CurrentScanDocument);

					try
					{
						this.RevisionProcessor.ProcessRevisionItemProcessed(this.CurrentScanDocument, null, docClass);
					}
					catch (Exception ex2)
					{
						BaseProject.ShowErrorMessage(ex2, true);
					}

					//OMPP-1103
					if (docClass.DocumentProperties.UsesCountToken)
						this.IncrementDocumentClassCount(this.CurrentScanDocument.DocumentClass);
				}

				if (BPManager.Instance.StatusBar != null)
					BPManager.Instance.StatusBar.StopStatusEvent();

				skipStoreInCurrentSession = this.ScriptProcessor.RunAfterDocumentProcessedScript(this.CurrentScanDocument, skipStoreInCurrentSession);

				QFDocument curDocument = this.CurrentScanDocument as QFDocument;
				curDocument.Validate();

				// Update the existing folder path, if it exists.
				Folder oldFolder = curDocument.Parent as Folder;
				if (oldFolder != null)
				{
					// Processing can change the folder path. The document is then moved to the
					// folder it now resolves to, and the old folder is tracked so it can be
					// deleted if left empty.
					if (!(oldFolder is UnidentifiedDocuments) && string.Compare(oldFolder.Name, curDocument.FolderPath) != 0)
					{
						//Get the parent folder and the repository and readd the document
						Repository repository = oldFolder.Parent as Repository;
						if (repository != null)
						{
							Folder newFolder = AddFolderToUI(curDocument.FolderPath, repository);

							MoveItemOptions options = new MoveItemOptions();
							options.DeleteIfEmpty = false;
							options.MoveForProcessing = true;
							BPManager.Instance.ItemProcessor.MoveItem(curDocument, newFolder, options);

							if (this.emptyFolderList != null && options.OldParentIsEmpty)
								this.emptyFolderList.AddFolder(oldFolder);

							oldFolder = newFolder;
						}
					}
				}

				this.CallUpdateItem(curDocument);
				this.StorageManager.SaveDocument(this.CurrentScanDocument);

				// With send-immediately the document is stored now, unless the after-processed
				// script asked to skip that. A skipped document is shown in the UI instead.
				if (BPManager.Instance.CurrentSession.SendImmediately && !skipStoreInCurrentSession)
				{
					this.CurrentScanDocument.FolderPath = curDocument.FolderPath;
					this.SendDocumentImmediately();
				}
				else
				{
					// Documents that are not selected are unloaded to free memory. The selected
					// one stays loaded for display.
					if (BPManager.Instance.CurrentItem != this.CurrentScanDocument)
					{
						QFDocument storeTimeDocument = this.CurrentScanDocument as QFDocument;
						if (BPManager.Instance.CurrentSession.SendImmediately && skipStoreInCurrentSession)
						{
							this.AddDocumentToUI(storeTimeDocument);
						}

						if (storeTimeDocument != null)
							storeTimeDocument.UnloadDocument();
					}
				}
			}
		}
		
		/// <summary>
		/// Run postprocesses of a certain class
		/// </summary>
		/// <param name="docClassName">Name of the doc class.</param>
		/// <param name="document">The document.</param>
		protected override void RunPostProcesses(string docClassName, IDocument document)
		{
			base.RunPostProcesses(docClassName, document);
			if (document != null)
			{
				TokenDictionary tokens = new TokenDictionary();
				tokens[Resources.PageToken] = ((ICollection<Page>)document).Count;
				tokens[Resources.PageCountToken] = ((ICollection<Page>)document).Count;

				QFDocumentClass docClass = document.DocumentClass as QFDocumentClass;
				if (docClass != null)
					docClass.ResolveDocumentTokens(document as QFDocument, tokens, true, true);
			}
		}

		private void CallUpdateItem(ISessionItem item)
		{
			this.CallUpdateItem(item, false);
		}

		private void CallUpdateItem(ISessionItem item, bool forceUpdate)
		{
			if (!base.IsSilent || forceUpdate)
				BPManager.Instance.ItemProcessor.UpdateItem(item);
		}

		virtual protected void SendDocumentImmediately()
		{
			// The SendImmediately flag makes the store path skip normal reporting and add the
			// document to the UI only if storing fails.
			StoreDocumentOptions options = new StoreDocumentOptions();
			options.SetProperty("SendImmediately", true);
			this.StoreItem(this.CurrentScanDocument, options);
		}

		public override void CompleteDocument(string documentXml)
		{
			IStorageItem item = this.CurrentScanDocument;
			this.StorageManager.CompleteDocument(item.Id, documentXml, true);
		}

		protected override void ErrorReadingDocument(string documentXml)
		{
			Exception ex = ER.NewInvalidOperationException(ER.ErrorReadingDocumentXml);
			ex.Data["xml"] = documentXml;
			AgentErrorLogger.WriteError(ex);

			base.ErrorReadingDocument(documentXml);
		}

		/// <summary>
		/// Reads the page as a <see cref="QFPage"/>, with the tokens and page id of its XML as well
		/// as its files. The page is not added to the document; the document only gives the number
		/// the page will have in it.
		/// </summary>
		public override Page ConstructPage(string pageXml, IDocument document, string pageKey, bool readStatusMessages)
		{
			QFPage page = (QFPage)this.CreatePageObject();

			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;
			settings.IgnoreComments = true;
			settings.CheckCharacters = false;
			using (XmlReader reader = XmlReader.Create(new StringReader(pageXml), settings))
			{
				QFPage.CreatePage(reader, page, null);
			}

			if (!string.IsNullOrEmpty(pageKey))
				((ISessionItem)page).Key = pageKey;

			if (readStatusMessages)
			{
				int pageNumber = (document != null) ? ((ICollection<Page>)document).Count + 1 : 0;
				this.ReadStatusMessages(pageXml, document, page, pageNumber, pageKey, false);
			}

			return page;
		}

		protected override IDocument ReadDocumentData(XmlReader reader, DocumentClass docClass, PageReader pageReader)
		{
			QFDocument qfDocument = null;
			QFDocumentClass qfClass = docClass as QFDocumentClass;
			bool isRecoveringDoc = this.IsRecoveringDocuments;
			FieldValueStore fieldValueStore = new FieldValueStore();
			TagValueStore tagValueStore = new TagValueStore();
			Version version = new Version(8, 1, 0, 0);

			//Bugfix: OMPP-329 Rename Folder Support
			if (isRecoveringDoc)
			{
				return QFDocument.RecoverDocument(reader);
			}
			else
			{
				if (reader.ReadToFollowing("Document"))
				{
					// Read the document attributes
					string name = reader.GetAttribute("Name");
					string docClassName = string.Empty;
					byte documentClassId = 0;
					bool bookmarked = XmlUtility.GetAttributeAsBoolean(reader, "Bookmarked", false);
					string geodata = reader.GetAttribute("GeoData");
					string geotext = reader.GetAttribute("GeoText");

					if (qfClass == null)
					{
						docClassName = reader.GetAttribute("DocumentClass");
						documentClassId = XmlUtility.GetAttributeAsByte(reader, "DocumentClassId", 0);
						if (documentClassId != 0)
							qfClass = BPManager.Instance.CurrentSession.ClassManager.FindById<QFDocumentClass>(documentClassId);
						else if (!string.IsNullOrEmpty(docClassName))
							qfClass = BPManager.Instance.CurrentSession.ClassManager[docClassName] as QFDocumentClass;

						if (qfClass != null)
						{
							docClassName = qfClass.Name;
							documentClassId = qfClass.DocumentClassId;
						}
					}
					else
					{
						docClassName = qfClass.Name;
						documentClassId = qfClass.DocumentClassId;
					}


					//Set it to the docClass Name only if the document is still not named
					if (string.IsNullOrEmpty(name) && qfClass != null)
						name = qfClass.DocumentProperties.DocumentName;


					// Read the electronic file
					string electronicFile = string.Empty;
					if (reader.ReadToFollowing("ElectronicFile"))
						electronicFile = reader.ReadString();

					if (qfClass != null)
					{
						if (string.IsNullOrEmpty(electronicFile))
						{
							qfDocument = qfClass.CreateDocument(false);
						}
						else
						{
							qfDocument =qfClass.CreateElectronicDocument(electronicFile, isRecoveringDoc);
						}
						qfDocument.Name = name;
						qfDocument.DocumentClassId = documentClassId;
					}
					else
					{
						// FIX OMPP-350
						if (string.IsNullOrEmpty(name) || string.Compare(QFSettings.Current.SessionUnidentifiedDocuments.DocumentName, Resources.DefaultDocName) != 0)
							name = QFSettings.Current.SessionUnidentifiedDocuments.DocumentName;

						if (string.IsNullOrEmpty(electronicFile))
						{
							qfDocument = new QFUnidentifiedDocument();
						}
						else
						{
							qfDocument = new QFUnidentifiedElectronicDocument(electronicFile);
						}
						qfDocument.Name = name;
						qfDocument.DocumentClassId = documentClassId;
					}//if


					// Set the bookmark of the document
					qfDocument.IsBookmarked = bookmarked;

					// If there is GeoData, stick it in the DocumentProperties
					if (!string.IsNullOrEmpty(geodata))
					{
						qfDocument.DocumentProperties.Add("GEODATA", geodata);
						qfDocument.DocumentProperties.Add("GEOTEXT", geotext);
					}


					// Set the document properties
					bool initialized = false;
					if (qfClass != null && !isRecoveringDoc)
						initialized = qfClass.InitializeDocument(qfDocument);

					TokenDictionary documentTokens;

					// Read the DocumentProperties (if it exists - older documents don't have it)
					if (reader.ReadToFollowing("DocumentProperties") && !reader.IsEmptyElement)
					{
						// Read the Folder path
						if (reader.ReadToDescendant("Folder") && !reader.IsEmptyElement)
						{
							if (reader.ReadToDescendant("Path"))
								qfDocument.FolderPath = reader.ReadString();

							if (string.IsNullOrEmpty(qfDocument.FolderPath) && qfClass != null)
								qfDocument.FolderPath = qfClass.DocumentProperties.FolderPath;

							if (!reader.IsEmptyElement)
								reader.ReadEndElement();	// Folder
						}

						// Read the Tags
						if (reader.ReadToFollowing("Tags") && reader.ReadToDescendant("Tag"))
						{
							do
							{
								string tagName = reader.GetAttribute("Name");
								string tagValue = reader.ReadString();

								ISupportConnections connection = qfClass as ISupportConnections;
								TagProperties props = null;
								if (connection != null)
								{
									try
									{
										props = connection.Repository.GetTag(tagName);
									}
									catch (Exception ex)
									{
										BaseProject.ShowErrorMessage(ex);
									}
								}
								if (props == null)
								{
									props = new TagProperties();
									props.Name = tagName;
								}

								tagValueStore[props] = tagValue;
							}
							while (reader.ReadToNextSibling("Tag"));
						}

						// Document Class fields will not be populated for locally created document classes
						// (qfClass.DocumentProperties.Fields.FieldValueStore). So read form the file if exists
						if (reader.ReadToFollowing("Fields"))
						{
							fieldValueStore.ReadXml(reader, version, null);
						}

						// A template is looked up only when the class did not initialise the
						// document, which saves a server lookup.
						if (reader.Name == "Template" && !initialized && !isRecoveringDoc) //2014 - Optimzation to not lookup the tenmplates if there are already initialized
						{
							TemplateProperties props = new TemplateProperties();
							string id = reader.GetAttribute("Id");
							props.Name = reader.ReadElementContentAsString();

							int result;
							if (int.TryParse(id, out result))
							{
								props.Id = result;
							}

							qfDocument.Fields.Template = Obnevio.BatchProcessor.ComponentModel.Design.TemplateDesignHelper.GetFullTemplate(docClass as ISupportConnections, props);
						}
					}//if

					reader.ReadToFollowing("PropertyBag");
					if (reader.IsEmptyElement)
					{
						reader.Read();
					}
					else
					{
						reader.Read();
						// Reads property elements until the closing PropertyBag tag. Each
						// ReadPropertyElement call must advance the reader, or this never ends.
						while (reader.Name != "PropertyBag")
						{
							Pair<string, string> pair = BPPropertyBagHelper.ReadPropertyElement(reader);
							if (pair != null)
							{
								qfDocument.DocumentProperties.Add(pair.First, pair.Second);
							}
						}
					}

					// Read the tokens
					documentTokens = TokenDictionary.Create(reader);
					qfDocument.Tokens.SetTokens(documentTokens);


					//We are done reading the other build options
					if (isRecoveringDoc)
					{
						qfDocument.Fields.CopyFieldValuesFrom(fieldValueStore);
						if (tagValueStore.TagCount > 0)
							qfDocument.Tags.TagValueStore.Assign(tagValueStore);
					}
					else
					{
						using (Obnevio.BatchProcessor.ComponentModel.BPTokenResolver resolver = new Obnevio.BatchProcessor.ComponentModel.BPTokenResolver(qfDocument.Tokens))
						{
							qfDocument.Name = resolver.ResolveTokens(qfDocument.Name);
							qfDocument.FolderPath = resolver.ResolveTokens(qfDocument.FolderPath);

							//QFC-3784
							//Resolved token values may conatin tokens, must resolve it again.
							foreach (TagProperties tag in tagValueStore.Tags)
							{
								string value = tagValueStore[tag];
								value = resolver.ResolveTokens(value);
								qfDocument.Tags.SetTagValue(tag, (value != null), value);
							}

							if (fieldValueStore.FieldCount > 0)
							{
								foreach (string fieldName in fieldValueStore.FieldNames)
								{
									List<Object> values = new List<Object>();

									object[] fieldValues = (object[])fieldValueStore[fieldName];
									foreach (object fieldValue in fieldValues)
									{
										if (fieldValue is string)
										{
											values.Add(resolver.ResolveTokens((string)fieldValue));
										}
										else
										{
											// Null field values are dropped, so a field of all
											// nulls is set to an empty array.
											if (fieldValue == null)
												continue;
											values.Add(fieldValue);
										}

									}

									qfDocument.Fields.SetFieldValue(fieldName, values.ToArray());
								}
							}
						}
					}

					string oldPath = qfDocument.FolderPath;
					bool forceUpdate = false;
					this.SetDocumentProperties(qfClass, qfDocument, null, forceUpdate, out oldPath);
					qfDocument.FolderPath = oldPath;

					// Read the pages
					if (reader.ReadToFollowing("Pages") &&
						reader.ReadToDescendant("Page"))
					{
						int pageNumber = 0;

						do
						{
							using (XmlReader subtreeReader = reader.ReadSubtree())
							using (StringWriter writer = new StringWriter())
							using (XmlTextWriter xmlWriter = new XmlTextWriter(writer))
							{
								xmlWriter.WriteNode(subtreeReader, false);
								if (pageReader != null)
								{
									// Page numbers passed to the reader start at 1.
									pageReader(qfDocument, ++pageNumber, writer.ToString());
								}//if
							}// using
						}
						while (reader.ReadToNextSibling("Page"));
					}
				}
			}
			return qfDocument;
		}

		/// <summary>
		/// Initiates the background processing.
		/// </summary>
		public override void StartProcessing()
		{
			QFSession session = BPManager.Instance.CurrentSession as QFSession;

			if (!this.CheckDriveInfo())
				return;

			QueueAction action = this.CheckProcessingQueue();
			if (action == QueueAction.None)
				return;

			//[Bugfix: 45458] Restore all durations if the processing queue doesn't have any items in it.
			if (action == QueueAction.Process)
			{
				this.ResetStats();
			}

			this.processingThread.Start();
			if (!this.ValidateProcessing(session))
				return;

			if (!this.ScanIntoDocument)
				this.CurrentScanDocument = null;

			// Process only drains queued items. Resume or Remove also starts a new scan, which
			// resets per-run counters and the engine settings.
			if (action != QueueAction.Process)
			{
				// [Bugfix: 37961] Reset the processing totals
				this.docCount = 0;
				this.pageCount = 0;

				if (session.EngineManager.CurrentEngine != null)
				{
					session.EngineManager.CurrentEngine.ScanDirectory = this.SessionOutputDirectory;

					//2015 Scan on demand updates
					BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.SetQueueLimit();

					BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.UseJPEGCompression = QFSettings.Current.UseJPEGCompression;
					BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.JPGQuality = QFSettings.Current.JPGQuality;
				}
				base.StartProcessing();
			}
			else
			{
				// Causes another currency problem - because
				// The session doesn't get loaded until after the process is started
				// Which causes the views to refresh hence the currency problem.  Moving it outside the
				// try block in order to fix this problem
				if (!this.SessionAdapter.IsSessionLoaded)
					this.SessionAdapter.LoadSession(this.GenerateSessionXml());

				base.IsProcessing = true;
			}

		}

		private bool CheckDriveInfo()
		{
			try
			{
				DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(this.SessionOutputDirectory));
				if (driveInfo != null)
				{
					// The threshold is 5 MB (5 × 1024 × 1024 bytes). Interactive users may cancel;
					// silent runs only log a warning and continue.
					if (driveInfo.AvailableFreeSpace < (long)(5 * (1024 * 1024)) && !base.IsSilent)
					{
						using (Obnevio.UI.MessageBoxPrompt dialog = new Obnevio.UI.MessageBoxPrompt("LowSpacePrompt", "LowSpacePrompt", DialogResult.OK, !base.IsSilent, MessageBoxButtons.YesNo))
						{
							DialogResult result = dialog.Show(BPManager.Instance.MainForm, Resources.LowSpace, BPManager.Application.AppInfo.ApplicationName).Result;
							if (result == DialogResult.No)
							{
								return false;
							}
						}
					}

					if (driveInfo.AvailableFreeSpace < (long)(5 * (1024 * 1024)) && base.IsSilent)
					{
						OutputMessage output = new OutputMessage(Resources.LowSpace, OutputMessageType.Warning);
						if (BPManager.Instance.OutputViewer != null)
						{
							BPManager.Instance.OutputViewer.AddMessage(output);
						}
					}
				}
			}
			catch { }

			return true;
		}

		/// <summary>
		/// Validates if processing is started premises are met.
		/// </summary>
		/// <param name="session"></param>
		/// <returns></returns>
		private bool ValidateProcessing(QFSession session)
		{
			if (!this.ValidateSessionPath(session.Path))
			{
				if (BPManager.ShowMessageBox(Resources.MustSaveSession, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
				{
					return false;
				}

				if (!this.SaveCurrentSession(session.Path, false))
					return false;

				this.StorageManager.StorageDirectory = this.SessionOutputDirectory;
			}

			List<string> repoNotConfigured = null;
			// Every class is cast to QF8DocumentClass, so a session holding another class type
			// throws here. Only enabled classes without a repository block processing.
			foreach (QF8DocumentClass classItem in session.ClassManager)
			{
				if (classItem.ConnectionProfile == null || string.IsNullOrEmpty(classItem.ConnectionProfile.Repository))
				{
					if (classItem.Enabled)
					{
						if (repoNotConfigured == null)
							repoNotConfigured = new List<string>();
						repoNotConfigured.Add(classItem.Name);
					}
				}//if
			}//foreach

			if (repoNotConfigured != null && repoNotConfigured.Count > 0)
			{
				string docClassListString = string.Join(", ", repoNotConfigured.ToArray());
				BPManager.ShowErrorBox(string.Format(Errors.InvalidDocClassConnection, docClassListString));
				return false;
			}//if

			return true;
		}

		/// <summary>
		/// Resumes a session that was paused.
		/// </summary>
		public override void ResumeScanning()
		{
			QueueAction action = this.CheckProcessingQueue();
			if (action != QueueAction.None)
				this.processingThread.Start();

			if (action == QueueAction.Resume || action == QueueAction.Remove)
			{
				base.ResumeScanning();
				this.SessionAdapter.StartProcessing(String.Empty);
			}
			else if (action != QueueAction.None)
			{
				base.IsProcessing = true;
			}
		}

		public override void ProcessScannedPage(string pageXml)
		{
			try
			{
				string objectId = this.StorageManager.EnqueuePage(pageXml);
				this.processingThread.AddObjectToQueue(objectId);

				// Determine if we should stop scanning
				if (this.isDemoVersion)
				{
					this.demoObjectCounter++;
					// Uses the same stop rule as CreateDocument. Pages and documents share one
					// counter, so the limit covers both kinds together.
					if (this.demoObjectCounter >= DemoObjectLimit)
					{
						QFManager.CurrentSession.EngineManager.CurrentEngine.StopScanning();
					}
				}
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
			}

		}

		private string RetrieveStoredPage(string pageId)
		{
			return this.StorageManager.RecoverQueuedObject(pageId);
		}

		private string RetrieveStoredDocument(string documentId)
		{
			return this.StorageManager.RecoverQueuedObject(documentId);
		}

		private QueueAction CheckProcessingQueue()
		{
			// Runs only once per session open. The flag is cleared so the stored queue is not
			// loaded into the thread a second time.
			if (this.shouldLoadQueue)
			{
				this.LoadQueueObjects();
				this.shouldLoadQueue = false;
			}


			QueueAction action = QueueAction.Resume;
			if (this.processingThread.QueueHasItems || this.StorageManager.HasQueueObjects())
			{
				// [Bugfix: 51105] We need to determine whether or not the queue
				// is in memory or on disk
				bool inMemory = (this.processingThread.QueueCount > 0);
				int queueCount = inMemory ? this.processingThread.QueueCount : this.StorageManager.GetQueueObjects().Length;

				// In silent mode there is no dialog, so the action stays Resume and stored work is
				// always picked up.
				if (!this.IsSilent)
				{
					ChooseQueueDialog dialog = new ChooseQueueDialog();
					dialog.QueueCount = queueCount;
					dialog.ShowDialog(BPManager.Instance.MainForm);

					action = dialog.Action;
				}

				if (action == QueueAction.Remove)
				{
					if (!inMemory)
					{
						string[] queueObjects = this.StorageManager.GetQueueObjects();
						if (queueObjects != null && queueObjects.Length > 0)
						{
							foreach (string objectId in queueObjects)
							{
								if (this.StorageManager.IsDocumentId(objectId))
									DeleteQueuedDocument(objectId);
								else
									DeleteQueuedPage(objectId);
							}
						}
					}
					else
					{
						while (this.processingThread.QueueCount > 0)
						{
							string objectId = this.processingThread.GetObjectFromQueue();
							if (this.StorageManager.IsDocumentId(objectId))
								DeleteQueuedDocument(objectId);
							else
								DeleteQueuedPage(objectId);
						}
					}
				}
				else if (action == QueueAction.Process || action == QueueAction.Resume)
				{
					if (!inMemory)
					{
						string[] queueObjects = this.StorageManager.GetQueueObjects();
						if (queueObjects != null && queueObjects.Length > 0)
						{
							foreach (string objectId in queueObjects)
								this.processingThread.AddObjectToQueue(objectId);
						}
					}

					if (!this.SessionAdapter.IsSessionLoaded || BPManager.Instance.CurrentSession.IsModified)
						this.SessionAdapter.LoadSession(this.GenerateSessionXml());

					if (action == QueueAction.Process)
					{
						// With Process, the thread ends once this queue is drained instead of
						// waiting for new scans.
						this.processingThread.CanTerminate = true;
					}
				}
				else
				{
					// Any other dialog answer, such as cancel, becomes None, which tells callers
					// to do nothing.
					action = QueueAction.None;
				}
			}

			return action;
		}

		private string GetFirstDocumentPage(string documentXml)
		{
			//QFC-4299
			//Improve page id: Checking that the scanned document or object has a page or not.
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;
			settings.IgnoreComments = true;
			settings.CheckCharacters = false;

			using (StringReader textReader = new StringReader(documentXml))
			using (XmlReader reader = XmlReader.Create(textReader))
			{
				if (reader.ReadToFollowing("Pages") &&
					!reader.IsEmptyElement &&
					reader.ReadToDescendant ("Page"))
				{
					using (XmlReader subtreeReader = reader.ReadSubtree())
					using (StringWriter writer = new StringWriter())
					using (XmlTextWriter xmlWriter = new XmlTextWriter(writer))
					{
						xmlWriter.WriteNode(subtreeReader, false);
						return writer.ToString();
					}//using(...
				} //if
			} //using(...
			return String.Empty;
		}

		protected override void OnScanDocumentChanged(IDocument oldDocument)
		{
			try
			{
				QFDocument doc = this.CurrentScanDocument as QFDocument;
				if (doc != null)
					doc.SetState(QFDocumentState.Scanned, true);

				base.OnScanDocumentChanged(oldDocument);
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
			}
		}

		private void ProcessDocument(string documentXml)
		{
			try
			{
				// A new document normally closes the one being scanned. When scanning into a
				// document, pages are added to it instead.
				if (!this.ScanIntoDocument && this.CurrentScanDocument != null)
				{
					this.EndCurrentDocument();
					this.CurrentScanDocument = null;
				}

				this.SessionVariables.SetVariable("PCount", this.pageCount, null);
				this.SessionVariables.SetVariable("TPCount", this.totalPageCount, null);
				this.SessionVariables.SetVariable("DCount", this.docCount, null);
				this.SessionVariables.SetVariable("TDCount", this.totalDocCount, null);

				BPContext context = this.CreateContext(string.Empty, documentXml);
				string context2 = this.DocumentProcessor.RunPreProcesses(context.ToString(), true);
				context = BPContext.Load(context2);
				this.UpdateSessionVariables(context.SessionVariables);

				//QFC-3597
				//Proper page identification.
				if ( String.IsNullOrEmpty(GetFirstDocumentPage (context.Document)) )//Pageless Xml
				{
					this.suppressPageDisplay = false;

					//QFC-3113
					//Continue Lookup option for pageless documents. 
					//Identify document and process to give Continue Lookup option.
					this.DocumentProcessor.IdentifyDocument(context2);

					if (this.Logic.IsIdentifiedDocument(this.CurrentScanDocument))
					{
						//Identified document. End the current process.
						string docClassName = this.CurrentScanDocument.DocumentClass.Name;
						BPContext contextEOD = BPContext.Load(context2);
						if (this.DocumentProcessor.IsEndOfDocument(docClassName,
							contextEOD, 0))
						{
							this.EndCurrentDocument();
							this.CurrentScanDocument = null;
						} //if
					}//if
				}
				else
				{
					PageReader pageReader = (targetDoc, pageNumber, pageXml) =>
					{
						//QFC-3597
						//Single document with multiple pages.
						if (pageNumber == 1)
						{
							this.CurrentScanDocument = targetDoc;
							object edoc;
							this.suppressPageDisplay = targetDoc.Tokens.TryGetValue("Document Edoc", out edoc);
							string stredoc = edoc as string;
							if (this.suppressPageDisplay && stredoc != null)
							{
								this.suppressPageDisplay = stredoc.EndsWith(".pdf");
							}
						}

						this.ProcessPage(pageXml, true);
					};
					this.ConstructDocument(context.Document, null, pageReader);
				} //if...else
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				this.ReportMessage(new OutputMessage(comEx.Message, OutputMessageType.Error));
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
			}
		}

		private void UpdateSessionVariables(IDictionary<string, string> contextVariables)
		{
			// OMPP-466
			this.UpdateSessionVariables(contextVariables, string.Empty);
		}

		private void UpdateSessionVariables(IDictionary<string, string> contextVariables, string docClass)
		{
			if (contextVariables != null)
			{
				foreach (KeyValuePair<string, string> pair in contextVariables)
				{
					this.SessionVariables.SetVariable(pair.Key, pair.Value, docClass);
				}
			}
		}

		/// <summary>
		/// Removes a page or object from the queue and then processes it and stores it to disk
		/// </summary>
		/// <param name="objectId"></param>
		private void ProcessObject(string objectId)
		{
			try
			{
				// Retrieve the object from the queue
				if (this.StorageManager.IsDocumentId(objectId))
				{
					string documentXml = this.RetrieveStoredDocument(objectId);
					if (this.ScriptProcessor.RunCreateDocumentScript(documentXml, out documentXml))//out Xml has document xml for return xml with completed document
						ProcessDocument(documentXml);
				}
				else
				{
					string pageXml = this.RetrieveStoredPage(objectId);
					if (this.ScriptProcessor.RunCreatePageScript(pageXml, out pageXml))
						ProcessPage(pageXml, false);
				}
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
			}
		}

		private void ProcessPage(string pageXml, bool fromDocument)
		{
			try
			{
				//update variables
				this.pageCount++;
				this.totalPageCount++;
				this.SessionVariables.SetVariable("PCount", this.pageCount, null);
				this.SessionVariables.SetVariable("TPCount", this.totalPageCount, null);
				this.SessionVariables.SetVariable("DCount", this.docCount, null);
				this.SessionVariables.SetVariable("TDCount", this.totalDocCount, null);

				BPContext context = this.CreateContext(pageXml, string.Empty, string.Empty);

				QFPage page = QFPage.CreatePage(pageXml);
				//Resolve page tokens, for pages from documents,
				//page tokens are resolved in Create()
				//Resolving them agains would screw them.
				if (fromDocument == false)
				{
					//Suppress display if the page is an EDOCUMENT token.
					object edoc;
					this.suppressPageDisplay = page.Tokens.TryGetValue("Document Edoc", out edoc);
					string stredoc = edoc as string;
					if (this.suppressPageDisplay && stredoc != null)
					{
						this.suppressPageDisplay = stredoc.EndsWith(".pdf");
					}

				}

				// Display the page in the preview
				if (!this.suppressPageDisplay  // if some custom code informed us not to...
					  && QFSettings.Current.ImageToDisplay != QFSettings.ImageToDisplaySetting.None
					  && BPManager.Instance.ItemViewer != null)
				{
					BPViewerOptions viewerOptions = QFItemDesigner.CreateItemViewerOptions(page);
					BPManager.Instance.ItemViewer.ViewItem(page, viewerOptions);
				}

				string pageContext = this.DocumentProcessor.RunPreProcesses(context.ToString(), false);

				// Update the variables again - so that the page xml setting
				// sets the session variable
				context = BPContext.Load(pageContext);
				this.UpdateSessionVariables(context.SessionVariables, string.Empty);

				//QFC-3113
				string pageId = Guid.NewGuid().ToString();

				pageContext = this.DocumentProcessor.IdentifyPage(pageContext, pageId);//we need to identify only certain pages that have property that can be trigged by Doc Class

				//2016 CreateDocument Bug Fix - Testing for creation fixing a few bugs
				if (this.Logic.IsIdentifiedDocument(this.CurrentScanDocument))
				{
					string docClassName = CurrentScanDocument.DocumentClassName;
					// The page's number within its document, one-based. A document already holding
					// 2 pages gets page 3.
					int pageNumber = this.CurrentScanDocument.Count + 1;

					//RunPageProcesses requires a context that has been run through the preprocess
					context = BPContext.Load(pageContext);

					context.AddTokens(this.CurrentScanDocument.Tokens, false);
					context.SessionVariables["DCount"] = this.docCount.ToString();
					context.SessionVariables["TDCount"] = this.totalDocCount.ToString();
					this.SetContextSessionVariables(context, docClassName);
					BPContext newContext = this.DocumentProcessor.RunPageProcesses(docClassName, context, pageNumber, pageId);

					if (this.IsSilent)
						this.ModifyOutputLog();

					//Update the SessionVariables stuff. We can't update the pageXml because it is all XML based.
					this.UpdateSessionVariables(newContext.SessionVariables, docClassName);

					//After the pagecount has been updated, then we can run the post process
					if (!newContext.RemovePage)
					{
						if (!suppressPageDisplay 
							&& QFSettings.Current.ImageToDisplay == QFSettings.ImageToDisplaySetting.BeingProcessed
							&& BPManager.Instance.ItemViewer != null)
						{
							if (this.CurrentScanDocument != null)
							{
								//Bugix 37168 - Display the last page in the document
								BPViewerOptions viewerOptions = QFItemDesigner.CreateItemViewerOptions(this.CurrentScanDocument[pageNumber - 1] as Page);
								viewerOptions.ImageOptions.RefreshDisplay = true;
								BPManager.Instance.ItemViewer.ViewItem(this.CurrentScanDocument[pageNumber - 1] as Page, viewerOptions);
							}
						}

						bool endDocument = this.DocumentProcessor.IsEndOfDocument(docClassName, newContext, pageNumber);
						// A script can override the end-of-document decision.
						endDocument = this.ScriptProcessor.RunAfterPageProcessedScript(this.CurrentScanDocument, endDocument);

						if (endDocument)
						{
							this.EndCurrentDocument();
							this.CurrentScanDocument = null;
						}//if
					}
					else
					{
						this.ScanningStats.RecordPage(docClassName);
					}//if
				}//if

			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				this.ReportMessage(new OutputMessage(comEx.Message, OutputMessageType.Error));
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
			}
		}

		/// <summary>
		/// Updates the document class count by one
		/// </summary>
		/// <param name="docClass">The doc class.</param>
		public void IncrementDocumentClassCount(DocumentClass docClass)
		{
			try
			{
				if (docClass == null || string.IsNullOrEmpty(docClass.Count))
					return;

				//We need to update our document count
				string strCount = docClass.Count;
				int count = int.Parse(strCount);

				// Builds a format string such as "{0:D4}" from the stored length, so the new count
				// is zero-padded to the same number of digits.
				string format = string.Format("{{0:D{0}}}", strCount.Length);
				docClass.Count = string.Format(format, ++count);
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
			}
		}


		protected override BPContext RunPostProcesses(string documentClassName, string pageXml, string documentId, int pageNumber, TokenDictionary documentTokens, int pageCount)
		{
			BPContext context = this.CreateContext(pageXml, string.Empty);
			context.DocumentId = documentId;
			context.AddTokens(documentTokens, false);
			context.AddToken(Resources.PageToken, pageNumber);
			context.AddToken(Resources.PageCountToken, pageCount);

			BPContext result = base.RunPostProcesses(documentClassName, context.ToString(), documentId, pageNumber, documentTokens, pageCount);
			this.UpdateSessionVariables(result.SessionVariables, documentClassName);
			return result;
		}

		protected override BPContext RunPostProcesses(string documentClassName, string pageXml, IDocument document, int pageNumber, TokenDictionary documentTokens)
		{
			foreach (string fieldName in document.Fields.FieldValueStore.FieldNames)
			{
				// Each field is exposed as a token. No value gives null, one value gives that
				// value, and several give the whole array.
				string fieldValueTokenName = string.Format("{0}.{1}", Resources.DynamicFieldsTokenFormat, fieldName);

				int length = ((object[])document.Fields.FieldValueStore[fieldName]).Length;
				if (length == 0)
					documentTokens[fieldValueTokenName] = null;
				else if (length == 1)
					documentTokens[fieldValueTokenName] = ((object[])document.Fields.FieldValueStore[fieldName])[0];
				else
					documentTokens[fieldValueTokenName] = (object[])document.Fields.FieldValueStore[fieldName];
			}

			return this.RunPostProcesses(documentClassName, pageXml, document.Id, pageNumber, documentTokens, ((ICollection<Page>)document).Count);
		}

		/// <summary>
		/// Creates the context.
		/// </summary>
		/// <param name="pageXml">The page XML.</param>
		/// <param name="documentXml">The document XML.</param>
		/// <returns></returns>
		internal BPContext CreateContext(string pageXml, string documentXml)
		{
			return this.CreateContext(pageXml, documentXml, string.Empty);
		}

		internal BPContext CreateContext(string pageXml, string documentXml, string documentClass)
		{
			BPContext context = new BPContext(Guid.NewGuid().ToString(), pageXml, documentXml);

			context.AddToken(Resources.DateToken.ToUpperInvariant(), System.DateTime.Now.ToShortDateString());
			context.AddToken(Resources.TimeToken.ToUpperInvariant(), System.DateTime.Now.ToLongTimeString());
			context.AddToken(Resources.DateTimeToken.ToUpperInvariant(), System.DateTime.Now.ToString());

			if (!string.IsNullOrEmpty(documentXml))
				context.DocumentId = Guid.NewGuid().ToString();

			SetContextSessionVariables(context, documentClass);

			return context;
		}

		private void SetContextSessionVariables(BPContext context, string documentClass)
		{
			foreach (SessionVariable variable in this.SessionVariables)
			{
				//OMPP-466
				if (string.IsNullOrEmpty(variable.DocumentClass) || string.Compare(documentClass, variable.DocumentClass, true) == 0)
				{
					string value = (variable.VariableValue != null) ? variable.VariableValue.ToString() : string.Empty;

					if (context.SessionVariables.ContainsKey(variable.Name))
						context.SessionVariables[variable.Name] = value;
					else
						context.SessionVariables.Add(variable.Name, value);
				}
			}
		}

		protected override void SetDocumentProperties(DocumentClass documentClass, IDocument document, TextReader documentXml, bool readPages, out string folderPath)
		{
			if (documentClass == null)
			{
				if (document is QFDocument)
					folderPath = ((QFDocument)document).FolderPath;
				else
					folderPath = string.Empty;
				return;
			}

			QFDocumentProperties props = documentClass.DocumentProperties as QFDocumentProperties;
			document.Volume = props.Volume;
			document.Fields.Template = props.Template;

			// Bugfix 3032 [documentPath has a higher importance than the documentClass folder path]
			folderPath = ((QFDocument)document).FolderPath;

			if (string.IsNullOrEmpty(folderPath))
				folderPath = props.FolderPath;

			//Only assign when not recovering documents
			if (!this.IsRecoveringDocuments)
			{
				// [Bugfix - 44760]
				if (document.Fields.FieldValueStore.FieldCount == 0 && props.Fields.FieldValueStore.FieldCount > 0)
					document.Fields.CopyFieldValuesFrom(props.Fields.FieldValueStore);

				//[Bugfix - 44760] copy tags from document class
				if (props.Tags.HasValueStore && props.Tags.TagValueStore.TagCount > 0)
				{
					if (!document.Tags.HasValueStore || document.Tags.TagValueStore.TagCount == 0)
						document.Tags.TagValueStore.Assign(props.Tags.TagValueStore);
				}
			}
		}

		private void AddDocument(IDocument document)
		{
			QFDocument qfDocument = document as QFDocument;
			qfDocument = this.ScriptProcessor.RunDocumentAddedScripts(qfDocument);
			
			bool isNewDocument = (qfDocument != this.CurrentScanDocument);
			this.CurrentScanDocument = qfDocument;

			if (isNewDocument)
			{
				if (this.ScanningStats != null)
				{
					if (qfDocument.DocumentClass != null)
						this.ScanningStats.RecordDocument(qfDocument.DocumentClass.Name);

					SessionVariables.SetVariable ("DCount", ++this.docCount, null);
					SessionVariables.SetVariable ("TDCount", ++this.totalDocCount, null);
				}

				//Update output file
				IOutputView outputViewer = BPManager.Instance.OutputViewer;
				IProcessResults processResults = BPManager.Instance.ProcessResults;
				if (outputViewer != null || processResults != null)
				{
					string summaryMessage;
					if (this.Logic.IsUnidentifiedDocument(this.CurrentScanDocument))
						summaryMessage = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.UnidentifiedDocumentCreatedSummary);
					else
						summaryMessage = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.DocumentCreatedSummary, qfDocument.DocumentClass.Name);

					if (outputViewer != null)
					{
						outputViewer.AddMessage(new OutputMessage(summaryMessage, OutputMessageType.Success, qfDocument));
					}

					if (processResults != null)
					{
						processResults.AddMessage(new OutputMessage(summaryMessage, OutputMessageType.Success, qfDocument));
					}
				}
			}//if isNewDocument

			//If we are sending immediately, don't add the document to the UI
			//The UI will be updated right before storing.
			if (!QFManager.CurrentSession.SendImmediately)
				this.AddDocumentToUI(qfDocument);
		}

		private void AddPage(Page page)
		{
			if (this.CurrentScanDocument != null)
			{
				bool isUnexpectedDocType = false;
				if (this.CurrentScanDocument.Parent == null)
				{
					bool wasUnidentified = this.Logic.IsUnidentifiedDocument(this.CurrentScanDocument);
					this.AddDocument(this.CurrentScanDocument);
					// Adding the document can identify it through the added scripts. The page is
					// then not recorded under the class it now belongs to.
					if (wasUnidentified && this.Logic.IsIdentifiedDocument(this.CurrentScanDocument))
					{
						isUnexpectedDocType = true;
					}
				}

				this.CurrentScanDocument.Add(page);

				//Resolve document tokens when the page count is increased
				if (QFSettings.Current.LegacyFieldTokenBehavior)
				{
					QFDocumentClass docClass = this.CurrentScanDocument.DocumentClass as QFDocumentClass;
					if (docClass != null)
						docClass.ResolveDocumentTokens(this.CurrentScanDocument as QFDocument, page.Tokens, true);
				}
				
				if (this.ScanningStats != null)
				{
					if (this.CurrentScanDocument is QFUnidentifiedDocument)
					{
						this.ScanningStats.RecordUnidentifiedPage();
					}
					else
					{
						DocumentClass docClass = this.CurrentScanDocument.DocumentClass;
						if(isUnexpectedDocType)
							return;
						this.ScanningStats.RecordPage(docClass != null ? docClass.Name : string.Empty);
					}
				}

				//If we are sending immediately, don't add the document to the UI
				//The UI will be updated right before storing.
				if (!QFManager.CurrentSession.SendImmediately)
					this.AddPageToUI(this.CurrentScanDocument, page);

				IOutputView outputView = BPManager.Instance.OutputViewer;
				if (outputView != null)
				{
					OutputMessage addPageMessage = new OutputMessage(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.AddPageSummary, this.CurrentScanDocument.Count), OutputMessageType.Success, this.CurrentScanDocument, page);
					outputView.AddMessage(addPageMessage);
				}//if
			}
		}

		private void AddPageToUI(IDocument document, Page page)
		{
			if (document.Parent == null)
				AddDocument(document);

			QFPage qfPage = page as QFPage;//this is a QFPage

			if (BPManager.Instance.CurrentItem == document)
			{
				if (BPManager.Instance.CurrentPage == null || !document.Contains(BPManager.Instance.CurrentPage))
				{
					BPManager.Instance.ItemProcessor.SelectItem(qfPage);
					if (BPManager.Instance.ImageViewer != null)
						BPManager.Instance.ImageViewer.EnsureImageVisible();
				}
				if (BPManager.Instance.ThumbnailViewer != null)
					BPManager.Instance.ThumbnailViewer.AddPage(qfPage);
			} //if
		}

		private void AddDocumentToUI(QFDocument document)
		{
			if (document.DocumentClass is QF8DocumentClass)
			{
				string repositoryName = ((QF8DocumentClass)document.DocumentClass).RepositoryName;
				AddDocumentToUI(document, repositoryName);
 				// A QF8 class supplies its repository name. Documents without a repository go to
 				// the unidentified documents.
 				return;
			}
			else if (Logic.IsUnidentifiedDocument(document))
			{
				AddUnidentifiedDocument(document);
				return;
			}
			else
			{
				AddDocumentToUI(document, string.Empty);
				return;
			}
		}
			
		private void AddDocumentToUI(QFDocument document, string repositoryName)
		{
			if (string.IsNullOrEmpty(repositoryName))
			{
				AddUnidentifiedDocument(document);
				return;
			}

			string folderPath = document.FolderPath;

			// Folder paths in the tree are rooted with a leading backslash. "A\B" becomes "\A\B".
			if (folderPath != null && !folderPath.StartsWith("\\"))
				folderPath = @"\" + folderPath;

			DocumentRevision revision = BPManager.Instance.CurrentSession.DocumentManager;
			Repository repository = revision.GetRepository(repositoryName);
			Folder folder = null;

			if (repository == null && !string.IsNullOrEmpty(repositoryName))
			{
				repository = new Repository();
				repository.Name = repositoryName;

				AddItemOptions options = new AddItemOptions();
				if (revision.Count < 1)
				{
					options.SuggestedIndex = 0;
				}
				else
				{
					options.SuggestedIndex = revision.Count - 1;
				}
				options.SelectAfterAdd = false;

				BPManager.Instance.ItemProcessor.AddItem(revision, repository, options);
				BPManager.Instance.CurrentSession.DocumentManager.Add(repository);
			}


			if (repository != null)
			{
				
				// A search index is made on first use and disposed when processing ends.
				if (!repository.IsIndexed)
				{
					IDisposable indexSearcher = repository.CreateSearchIndex();
					itemsToDisposeAfterProcessing.Add(indexSearcher);
				}

				folder = AddFolderToUI(folderPath, repository);
			}

			if (folder != null)
			{
				AddItemOptions options = new AddItemOptions();
				options.SelectAfterAdd = false;
				options.SuggestedIndex = -1;
				BPManager.Instance.ItemProcessor.AddItem(folder, document, options);
				folder.Add(document);
			}
		}

		virtual protected Folder AddFolderToUI(string folderPath, Repository repository)
		{
			Folder folder = repository.GetFolder(folderPath);
			if (folder == null)
			{
				//Check to see if the folder item exists in the repository item
				bool addFolder = true;

				//We need to add root folders so that way it doesn't break
				//rename folder support (OMPP-329).
				folder = new Folder();
				folder.Name = folderPath;

				//See if the folder already exists
				if (string.IsNullOrEmpty(folderPath))
				{
					Folder existingFolder = repository.GetFolder(folder.Name);
					if (existingFolder != null)
					{
						folder = existingFolder;
						addFolder = false;
					}
				}

				if (addFolder)
				{
					AddItemOptions options = new AddItemOptions();
					options.SuggestedIndex = -1;
					options.SelectAfterAdd = false;
					BPManager.Instance.ItemProcessor.AddItem(repository, folder, options);

					repository.Add(folder);
				}
			}

			return folder;
		}

		#endregion

		#region Overrides

		protected override void ReportMessage(OutputMessage outputMessage)
		{
			IOutputMessageView outputMessageView = BPManager.Instance.ProcessResults;
			if (outputMessageView != null)
			{
				outputMessageView.AddMessage(outputMessage);
			}

			IOutputView outputView = BPManager.Instance.OutputViewer;
			if (outputView != outputMessageView && outputView != null)
			{
				outputView.AddMessage(outputMessage);
			}
		}

		protected override void ReportProcessingSummary()
		{
			if (BPManager.Instance.CurrentSession == null)
				return;
			IOutputView outputView = BPManager.Instance.OutputViewer;
			if (outputView != null && this.ScanningStats != null)
			{
				StringBuilder summaryBuilder = new StringBuilder();
				summaryBuilder.AppendLine(Resources.ProcessingSummary);
				summaryBuilder.AppendLine(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.PagesProcessedSummary, this.ScanningStats.TotalPages));
				summaryBuilder.AppendLine(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture,Resources.ReportDocumentsIdentified, (this.ScanningStats.TotalDocs - this.ScanningStats.TotalUnidentifiedDocuments)));

				//OMPP-261
				if (QFSettings.Current.UseDetailedProcessingSummary)
				{
					foreach (DocumentClass docClass in BPManager.Instance.CurrentSession.ClassManager)
					{
						int numberOfDocuments = 0;
						if (this.ScanningStats.DocumentCountByClass.ContainsKey(docClass.Name))
						{
							numberOfDocuments = this.ScanningStats.DocumentCountByClass[docClass.Name];
						}

						int numberOfPages = 0;
						if (this.ScanningStats.PageCountByClass.ContainsKey(docClass.Name))
						{
							numberOfPages = this.ScanningStats.PageCountByClass[docClass.Name];
						}

						summaryBuilder.AppendLine(string.Format(Resources.ReportDocumentClassFormat, numberOfDocuments, docClass.Name, numberOfPages));
					}
				}

				summaryBuilder.AppendLine(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.ReportDocumentsNotIdentified, this.ScanningStats.TotalUnidentifiedDocuments));
				summaryBuilder.AppendLine(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.ProcessErrorsSummary, this.ScanningStats.ErrorCount));
				if (!BPManager.Application.IsTest)
					summaryBuilder.Append(string.Format(Resources.ReportPPM, this.ScanningStats.PagesPerMinute)); //OMPP-392

				outputView.AddMessage(new OutputMessage(summaryBuilder.ToString(), OutputMessageType.Information));
			}
		}

		private void AddUnidentifiedDocument(IDocument document)
		{
			QFItemProcessor itemProcessor = BPManager.Instance.ItemProcessor as QFItemProcessor;

			if (QFSettings.Current.SessionUnidentifiedDocuments.IsConfigured)
			{
				//If it was configured, set the proper document name
				string unidentifiedDocumentName = QFSettings.Current.SessionUnidentifiedDocuments.DocumentName;

				//OMPP-374 - Don't overwrite the document name if it already had one
				if (string.IsNullOrEmpty(((INamedItem)document).Name))
					((INamedItem)document).Name = unidentifiedDocumentName;
			}

			if (this.ScanningStats != null)
				this.ScanningStats.RecordUnidentifiedDocument();

			IOutputView outputView = BPManager.Instance.OutputViewer;
			IProcessResults processResults = BPManager.Instance.ProcessResults;
			if (outputView != null || processResults != null)
			{
				string unidentifiedDocument = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.UnidentifiedDocumentCreatedSummary);

				if (outputView != null)
				{
					outputView.AddMessage(new OutputMessage(unidentifiedDocument, OutputMessageType.Success, document));
				}

				if (processResults != null)
				{
					processResults.AddMessage(new OutputMessage(unidentifiedDocument, OutputMessageType.Success, document));
				}
			}

			itemProcessor.AddUnidentifiedDocument(BPManager.Instance.CurrentSession, document);
		}

		protected override Page CreatePageObject()
		{
			return new QFPage();
		}

		protected override IDocument CreateDocumentObject()
		{
			return new QFDocument();
		}

		public override bool CleanupItem(ISessionItem item, DeleteItemOptions options)
		{
			if (item.ItemType == SessionItemType.UnidentifiedFolder)
			{
				this.OnDeleteFolder(item as Folder, options);
				return true;
			}//if

			return base.CleanupItem(item, options);
		}

		protected override void CleanupStorageFiles(DocumentRevision docManager, Obnevio.BatchProcessor.DeleteItemOptions options)
		{
			// The nesting counter lets a folder delete inside a repository delete share one status
			// event. Only the outermost call starts and stops it.
			if (!this.IsSilent && deletingDocuments == 0)
			{
				// Use the wait cursor
				Cursor.Current = Cursors.WaitCursor;

				// Show the status event based on the total amount of pages
				if (BPManager.Instance.StatusBar != null)
				{
					this.showingStatusBar = true;
					int totalDocuments = docManager.GetTotalCount(SessionItemType.Page);
					BPManager.Instance.StatusBar.StartStatusEvent(Resources.DeletingAllDocuments, 0, totalDocuments, 1, false);
				}
			}

			this.deletingDocuments++;

			base.CleanupStorageFiles(docManager, options);

			//Additionally scan the unidentified documents folder, because
			//unidentified documents won't be deleted if they are reassigned to
			//another document class. [Bugfix: 36420]
			QFDocumentRevision qfDocRevision = docManager as QFDocumentRevision;
			if (qfDocRevision != null)
			{
				this.OnDeleteFolder(qfDocRevision.UnidentifiedDocuments, options);
			}

			this.deletingDocuments--;

			if (!this.IsSilent && deletingDocuments == 0)
			{
				if (BPManager.Instance.StatusBar != null)
				{
					BPManager.Instance.StatusBar.StopStatusEvent();
					this.showingStatusBar = false;
				}

				// Use the default cursor
				Cursor.Current = Cursors.Default;
			}
		}

		protected override bool OnDeleteRepository(Repository repository, DeleteItemOptions options)
		{
			if (!this.IsSilent && deletingDocuments == 0)
			{
				// Use the wait cursor
				Cursor.Current = Cursors.WaitCursor;

				// Show the status event based on the total amount of pages
				if (BPManager.Instance.StatusBar != null)
				{
					this.showingStatusBar = true;
					int totalDocuments = repository.GetTotalCount(SessionItemType.Page);
					BPManager.Instance.StatusBar.StartStatusEvent(string.Format(Resources.DeletingRepositoryDocuments, repository.Name), 0, totalDocuments, 1, false);
				}
			}

			this.deletingDocuments++;

			bool result = base.OnDeleteRepository(repository, options);

			this.deletingDocuments--;

			if (!this.IsSilent && deletingDocuments == 0)
			{
				if (BPManager.Instance.StatusBar != null)
				{
					BPManager.Instance.StatusBar.StopStatusEvent();
					this.showingStatusBar = false;
				}

				// Use the default cursor
				Cursor.Current = Cursors.Default;
			}

			return result;
		}

		protected override bool OnDeleteFolder(Folder folder, DeleteItemOptions options)
		{
			if (!this.IsSilent && deletingDocuments == 0)
			{
				// Use the wait cursor
				Cursor.Current = Cursors.WaitCursor;

				// Show the status event based on the total amount of pages
				if (BPManager.Instance.StatusBar != null)
				{
					this.showingStatusBar = true;
					int totalDocuments = folder.GetTotalCount(SessionItemType.Page);
					BPManager.Instance.StatusBar.StartStatusEvent(string.Format(Resources.DeletingFolderDocuments, folder.Name), 0, totalDocuments, 1, false);
				}
			}

			this.deletingDocuments++;

			bool result = base.OnDeleteFolder(folder, options);

			this.deletingDocuments--;

			if (!this.IsSilent && deletingDocuments == 0)
			{
				if (BPManager.Instance.StatusBar != null)
				{
					BPManager.Instance.StatusBar.StopStatusEvent();
					this.showingStatusBar = false;
				}

				// Use the default cursor
				Cursor.Current = Cursors.Default;
			}

			return result;
		}

		protected override bool OnDeleteDocument(IDocument document, DeleteItemOptions options)
		{
			int numPages = ((ICollection<Page>)document).Count;

			QFDocument qfDoc = document as QFDocument;
			bool result = true;
			// [Bugfix: OMPP-191] Don't want to delete the document twice
			if (qfDoc == null || !qfDoc.HasState(QFDocumentState.Deleted))
				result = base.OnDeleteDocument(document, options);

			// Step the status event by the number of pages of the document
			if (BPManager.Instance.StatusBar != null && this.showingStatusBar)
				BPManager.Instance.StatusBar.StepStatusEvent(numPages);


			return result;
		}

		/// <summary>
		/// Deletes the queued page.
		/// </summary>
		/// <param name="queuedPageId">The id of page that was in the queue.</param>
		private void DeleteQueuedPage(string queuedPageId)
		{
			// Recover the page (don't want events fired while recovering it.
			string pagePossiblyXml = this.StorageManager.RecoverQueuedObject(queuedPageId, true);

			// Make sure there was a page to recover and then delete it.
			if (!string.IsNullOrEmpty(pagePossiblyXml))
			{
				Page page = this.ConstructPage(pagePossiblyXml, null);
				if (page != null)
					page.Delete();
			}
		}

		/// <summary>
		/// Deletes the queued document.
		/// </summary>
		/// <param name="queuedDocumentId">The id of the document that was in the queue.</param>
		private void DeleteQueuedDocument(string queuedDocumentId)
		{
			// Recover the document (don't want events fired while recovering it.
			string docPossiblyXml = this.StorageManager.RecoverQueuedObject(queuedDocumentId, true);

			// Make sure there was a document to recover and then delete it.
			if (!string.IsNullOrEmpty(docPossiblyXml))
			{
				IDocument doc = this.ConstructDocument(docPossiblyXml, null, null);
				if (doc != null)
					doc.Delete();
			}
		}

		/// <summary>
		/// Clears the remote ids.
		/// </summary>
		private void ClearRemoteIds()
		{
			QFSession session = QFManager.CurrentSession;
			if (session != null)
				session.ClearRemoteIds();

			// Clear the remote ID in document classes
			foreach (DocumentClass docClass in session.ClassManager)
			{
				QF8DocumentClass qf8DocClass = docClass as QF8DocumentClass;
				if (qf8DocClass != null)
					qf8DocClass.ClearRemoteIds();
			}
		}

		protected override void OnBeforeStoreItem(IRevisionItem item, StoreDocumentOptions options)
		{
			// Activity is read before the base call, which may start the stats. With
			// send-immediately an active run adds one more expected document instead of resetting
			// the count.
			bool isActive = this.StoringStats != null &&
				this.StoringStats.IsActive;
			base.OnBeforeStoreItem(item, options);

			//OMPP-59 If the option is set to send immediately
			// don't show the option for sending immediately
			bool show = false;
			options.TryGetProperty<bool>("SendImmediately", out show);


			this.StoringStats.ShowProgress = !show && !this.IsSilent;

			if (show)
			{
				if (!isActive)
					this.StoringStats.ExpectedTotalDocuments = 1;
				else this.StoringStats.ExpectedTotalDocuments++;
			}
			else
			{

				switch (item.ItemType)
				{
					// Pages and unknown item types get no progress window.
					case SessionItemType.Page:
						return;
					case SessionItemType.Session:
						this.StoringStats.ExpectedTotalDocuments = ((DocumentRevision)item).GetTotalCount(SessionItemType.Document);
						break;
					case SessionItemType.Repository:
						this.StoringStats.ExpectedTotalDocuments = ((Repository)item).GetTotalCount(SessionItemType.Document);
						break;
					case SessionItemType.Folder:
						this.StoringStats.ExpectedTotalDocuments = ((Folder)item).GetTotalCount(SessionItemType.Document);
						break;
					case SessionItemType.UnidentifiedFolder:
						this.StoringStats.ExpectedTotalDocuments = ((Folder)item).GetTotalCount(SessionItemType.UnidentifiedDocument);
						break;
					case SessionItemType.Document: //Unidentified documents are considered documents.
					case SessionItemType.UnidentifiedDocument:
						this.StoringStats.ExpectedTotalDocuments = 1;
						break;
					default:
						return;
				}
			}

			List<Obnevio.UI.ProgressBarItem> items = new List<Obnevio.UI.ProgressBarItem>();
			string description = string.Empty;
			float ratio = 0;
			// The document bar is shown only when more than one document is expected. A single
			// document shows only page progress.
			if (this.StoringStats.ExpectedTotalDocuments != 1)
			{
				Obnevio.UI.ProgressBarItem docItem = new Obnevio.UI.ProgressBarItem();
				docItem.Key = "Document";
				docItem.Minimum = 0;
				docItem.Maximum = this.StoringStats.ExpectedTotalDocuments;
				docItem.Step = 1;
				docItem.Caption = Resources.StoringPrepareDocuments;

				description = string.Format(Resources.StoringDocumentsCaption, ratio.ToString("P01"));
				items.Add(docItem);
			}
			else
			{
				description = string.Format(Resources.StoringPagesCaption, ratio.ToString("P01"));
			}

			Obnevio.UI.ProgressBarItem pageItem = new Obnevio.UI.ProgressBarItem();
			pageItem.Key = "Page";
			pageItem.Minimum = 0;
			pageItem.Maximum = this.StoringStats.ExpectedTotalDocuments;
			pageItem.Step = 1;
			pageItem.Caption = Resources.StoringPreparePages;
			items.Add(pageItem);


			if (this.StoringStats.ShowProgress)
			{
				this.StoringStats.ProgressEvent = new Obnevio.UI.ProgressEvent("Storing", (this.StoringStats.ExpectedTotalDocuments != 1), description, items.ToArray());
				this.StoringStats.ProgressEvent.Show(BPManager.Instance.MainForm, false);
			}
		}

		public override void StartedStoringDocument(string documentName, int totalPageCount)
		{
			base.StartedStoringDocument(documentName, totalPageCount);

			if (!this.IsSilent)
			{
				if (this.StoringStats.ShowProgress)
				{
					if (this.StoringStats.ExpectedTotalDocuments != 1)
					{
						this.StoringStats.ProgressEvent.Caption = string.Format(Resources.StoringDocumentsCaption, this.StoringRatio.ToString("P01"));
						this.StoringStats.ProgressEvent.UpdateStatus("Document", int.MinValue, string.Format(Resources.StoringDocument, documentName));
					}
					this.StoringStats.ProgressEvent.UpdateProgressSize("Page", 0, totalPageCount, 1);
					this.StoringStats.ProgressEvent.UpdateStatus("Page", 0, Resources.StoringPrepareDocuments);
				}
				else
				{
					if (BPManager.Instance.StatusBar != null)
					{
						BPManager.Instance.StatusBar.StartStatusEvent(string.Format(Resources.StoringDocument, documentName), 0, totalPageCount, 1, false);
					}
				}
			}
		}

		public override void StoredPage(string documentName, int pageNumber)
		{
			base.StoredPage(documentName, pageNumber);
			if (!this.IsSilent)
			{
				if (this.StoringStats.ShowProgress)
				{
					// Bugfix - 2104 - Need to ensure that we have the actual page count
					int maximumPages = this.StoringStats.ProgressEvent.GetItem("Page").Maximum;
					if (this.StoringStats.ExpectedTotalDocuments == 1)
					{
						// Worked example: 3 pages stored of a 12-page maximum shows "25.0%".
						float ratio = ((float)this.StoringStats.TotalPages) / maximumPages;
						this.StoringStats.ProgressEvent.Caption = string.Format(Resources.StoringPagesCaption, ratio.ToString("P01"));
					}
					this.StoringStats.ProgressEvent.UpdateStatus("Page", pageNumber, string.Format(Resources.StoringPage, pageNumber, maximumPages));
				}
				else
				{
					if (BPManager.Instance.StatusBar != null)
						BPManager.Instance.StatusBar.StepStatusEvent();
				}
			}
			else
			{
				// [QFC-785] Keep the output log up to date while storing
				this.ModifyOutputLog();
			}
		}

		/// <summary>
		/// Updates the the output log file as running 
		/// </summary>
		private void ModifyOutputLog()
		{
			//Tracker 1230, only update the output file to prevent processes
			//on Quick Fields Agent from unnecessarily being terminated
			try
			{
				QFApplicationBase app = (QFApplicationBase)Obnevio.BatchProcessor.BPManager.Application;
				if (!string.IsNullOrEmpty(app.CommandLine.OutputFile))
				{
					System.IO.File.SetLastWriteTimeUtc(app.CommandLine.OutputFile, DateTime.UtcNow);
				}
			}
			catch (Exception exception2)
			{
				BaseProject.ShowErrorMessage(exception2);
			}
		}


		public override void DoneStoringDocument(string documentName, StoreDocumentResult result)
		{
			base.DoneStoringDocument(documentName, result);

			if (!this.IsSilent)
			{
				if (this.StoringStats.ShowProgress)
				{
					if (this.StoringStats.ExpectedTotalDocuments != 1)
					{
						this.StoringStats.ProgressEvent.Caption = string.Format(Resources.StoringDocumentsCaption, this.StoringRatio.ToString("P01"));
						this.StoringStats.ProgressEvent.UpdateStatus("Document", -1, string.Format(Resources.StoringDocument, documentName));
					}
				}
				else
				{
					if (BPManager.Instance.StatusBar != null)
						BPManager.Instance.StatusBar.StopStatusEvent();
				}
			}
		}
	
		private float StoringRatio
		{
			get
			{
				// Capped at 1, because send-immediately can store more documents than were first
				// expected. Example: 3 stored of 2 expected gives 1, not 1.5.
				if (this.StoringStats.TotalDocumentsStored > this.StoringStats.ExpectedTotalDocuments)
					return 1F;
				else
					return (((float)this.StoringStats.TotalDocumentsStored) / this.StoringStats.ExpectedTotalDocuments);
			}
		}

		protected override bool OnAfterStoreDocument(StoreDocumentResult result, IDocument document, StoreDocumentOptions options)
		{
			if (this.IsSilent && BPManager.Instance.OutputViewer != null)
			{
				if (result.Success)
				{
					OutputMessage outputMessage = new OutputMessage(string.Format(Resources.DocumentStoredReport, ((INamedItem)document).Name, result.Item.Path), OutputMessageType.Success);
					BPManager.Instance.OutputViewer.AddMessage(outputMessage);
				}
			}

			this.ScriptProcessor.RunAfterDocumentStoredScript(document, result);

			bool sendImmediately = false;
			options.TryGetProperty<bool>("SendImmediately", out sendImmediately);
			if (result.Success)
			{
				RunWorkflowOptions workflowOptions = options.ServiceContainer.GetService(typeof(RunWorkflowOptions)) as RunWorkflowOptions;
				if (workflowOptions != null && workflowOptions.RunWorkflow && !string.IsNullOrEmpty(workflowOptions.WorkflowServer) && !string.IsNullOrEmpty(workflowOptions.Workflow))
				{
					try
					{
						WorkflowRunner workflowRunner = new WorkflowRunner(workflowOptions);
						workflowRunner.Run(result, document.Tokens);
					}
					catch (Exception ex)
					{
						this.ShowError(ex, document, options);
					}
				}
			}
			else
			{
				if (sendImmediately)
				{
					//Now add it to the UI and
					//unload it
					QFDocument qfDocument = (QFDocument)document;

					this.AddDocumentToUI(qfDocument);

					qfDocument.UnloadDocument();
				}
			}

			if (sendImmediately)
			{
				// Each immediately sent document is collected right away, keeping memory low
				// during long scan-and-store runs.
				GC.Collect();
			}

			return base.OnAfterStoreDocument(result, document, options);
		}

		protected override bool OnBeforeStoreDocument(IDocument document, StoreDocumentOptions options)
		{
			bool shouldStore = this.ScriptProcessor.RunBeforeDocumentStoredScript(document);

			return shouldStore && base.OnBeforeStoreDocument(document, options);
		}

		private void ReportStorageSummary(ISessionItem targetItem)
		{
			if (this.StoringStats != null && this.StoringStats.IsActive)
				this.StoringStats.Stop();

			IOutputView outputView = BPManager.Instance.OutputViewer;
			if (outputView != null && this.StoringStats != null)
			{
				string summaryTitle = Resources.StorageSummary;
				
				if (this.IsSilent)
				{
					if (targetItem == null)
					{
						summaryTitle = Resources.ImmediateStoringSummary;
					}
					else if (targetItem == QFManager.CurrentSession.DocumentManager)
					{
						summaryTitle = Resources.IdentifiedStoringSummary;
					}
					else
					{
						summaryTitle = Resources.UnidentifiedStoringSummary;
					}
				}//IsSilent

				StringBuilder summaryBuilder = new StringBuilder();
				summaryBuilder.AppendLine(summaryTitle);
				summaryBuilder.AppendLine(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.PagesStoredSummary, this.StoringStats.TotalPages));
				summaryBuilder.AppendLine(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.DocumentsStoredSummary, this.StoringStats.TotalDocumentsStored));
				summaryBuilder.AppendLine(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.DocumentsNotStoredSummary, this.StoringStats.TotalFailedDocuments));
				summaryBuilder.AppendLine(string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, Resources.StorageErrorsSummary, this.StoringStats.ErrorCount));

				outputView.AddMessage(new OutputMessage(summaryBuilder.ToString(), OutputMessageType.Information));
			}
		}
		#endregion

		#region IQFSessionProcessor Members

		/// <summary>
		/// Notifies the session processor that a revision item has changed.
		/// </summary>
		public virtual bool NotifyRevisionPropertyChanged(ISessionItem item, PropertyInfo property, object oldValue, object newValue, BPItemDesigner itemDesigner, object context)
		{
			return this.RevisionProcessor.ProcessRevisionPropertyChanged(item, property, oldValue, newValue, itemDesigner, context);
		}//end method

		/// <summary>
		/// Notifies the session processor that the tab key was hit on the control that is editing the revision data.
		/// </summary>
		public virtual bool NotifyRevisionPropertyKeyUp(Keys currentKey, ISessionItem item, PropertyInfo property, object value, BPItemDesigner designer, object context, out Keys outputKey)
		{
			return this.RevisionProcessor.ProcessRevisionPropertyKeyHit(item, property, value, currentKey, designer, context, out outputKey);
		}//end method

		/// <summary>
		/// Notifies the session processor that a property has been selected inside of a edit control.
		/// </summary>
		public virtual bool NotifyRevisionPropertySelected(ISessionItem item, PropertyInfo property, object value, BPItemDesigner itemDesigner, object context)
		{
			return this.RevisionProcessor.ProcessRevisionPropertySelected(item, property, value, itemDesigner, context);
		}
		#endregion
	}
}
