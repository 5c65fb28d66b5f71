using System;
using System.Xml.XPath;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;


namespace Obnevio.QuickFields.Runtime
{
	/// <summary>
	/// INTERNAL:
	///		This class implements the session adapter for the standard QuickFields session objects.  It provides
	///		the session manipulation functionality needed by the QuickFields components and user interface.
	/// </summary>
	internal class QFSessionAdapter : BPSessionAdapter
	{
		#region Construction

		public QFSessionAdapter()
		{
		}


		#endregion

		#region Attributes

		public override string SessionProgID 
		{
			get
			{ 
				return this.sessionProgId; 
			}
			set
			{
				// Prog IDs are compared case-insensitively, so a change only in letter case
				// neither recreates the session nor replaces the stored value.
				if (string.Compare(this.sessionProgId, value, true) != 0)
				{ 
					string previous = this.sessionProgId;
					this.sessionProgId = value;
					// Need to recreate the session object so its is ready to recieve properties.  Only recreate
					// if this is not the first time.
					if (!string.IsNullOrEmpty(previous))
					{
						this.Destroy();
						this.InternalCreate();
					}
				}
			
			}
		}

		public virtual bool IsEngineConnected
		{
			get	{ return this.isEngineConnected; }
		}

		#endregion

		#region Private Interface

		/// <summary>
		///		Gets the session runtime object.  It will create the runtime object if it has not already been created.
		/// </summary>
		/// <returns>The current session runtime object.</returns>
		private BPINTERFACES81Lib.IBPSessionEx SessionRuntimeObject
		{
			get 
			{ 
				if (this.sessionRuntimeObject == null)
				{
					this.InternalCreate();
				}
				return this.sessionRuntimeObject;
			}
		}


		#endregion

		#region Protected Interface

		/// <summary>
		///		Internal method that will create a new host ActiveX command session runtime object.
		/// </summary>
		protected override void InternalCreate()
		{
			// Create the session object
			object session = this.ConstructSessionObject();
			if (session != null)
			{
				this.sessionRuntimeObject = (BPINTERFACES81Lib.IBPSessionEx) session;
			}
			else
			{
				this.sessionRuntimeObject = null;
			}

			// Setup communications
			if (this.sessionRuntimeObject != null)
			{
				// Pass the child object with a delegate for how to handle events
				this.ConnectEvents(this.sessionRuntimeObject);

				// Tell session what culture to use
				//		we want the culture-sensitive resources used for the current session
				//		to be used for the user interface.
				try
				{
					this.sessionRuntimeObject.Culture = CultureInfo.CurrentUICulture.Name;
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		///		Internal method that will destroy the ActiveX session runtime object.
		/// </summary>
		protected override void InternalDestroy()
		{
			try
			{
				// Release the command session object
				this.sessionRuntimeObject = null;
			}
			catch (Exception)
			{
			}
		}

		protected override object InternalGetProperty(string propertyName)
		{
			if (this.sessionRuntimeObject != null)
			{
				return this.sessionRuntimeObject.get_Properties(propertyName);
			}
			else
			{
				return null;
			}
		}

		protected override void InternalSetProperty(string propertyName, object propertyValue)
		{
			if (this.sessionRuntimeObject != null)
			{
				this.sessionRuntimeObject.set_Properties(propertyName, propertyValue);
			}
		}

		protected override ReadOnlyCollection<string> InternalGetPropertyNames()
		{
			List<string> names = new List<string>();
			if (this.sessionRuntimeObject != null)
			{
				object obj = this.sessionRuntimeObject.GetPropertyNames();
				string[] propertyNames = obj as string[];
				if (propertyNames != null)
				{
					names.AddRange(propertyNames);
				}
			}
			return names.AsReadOnly();
		}

		protected override bool InternalIdentifyDocument(string documentClass, string documentXml, out string identifiedDocument)
		{
			if (this.sessionRuntimeObject != null)
			{
				// Goes through the lazy property, though the null check above means no object is
				// created here.
				return this.SessionRuntimeObject.IdentifyDocument(documentClass, documentXml, out identifiedDocument);
			}
			else
			{
				// Callers get an empty string rather than null when there is no runtime object to
				// identify against.
				identifiedDocument = String.Empty;
				return false;
			}
		}

		protected override bool InternalIdentifyPage(string documentClass, string pageXml, out string identifiedPage)
		{
			if (this.sessionRuntimeObject != null)
			{
				return this.sessionRuntimeObject.IdentifyPage(documentClass, pageXml, out identifiedPage);
			}
			else
			{
				identifiedPage = string.Empty;
				return false;
			}
		}

		protected override bool InternalIsEndOfDocument(string documentClassName, string pageXml, int pageNumber)
		{
			// With no runtime object this reports false, so the page is never treated as the end
			// of a document.
			return ((this.sessionRuntimeObject != null) && (this.sessionRuntimeObject.RunEndProcesses(documentClassName, pageXml, pageNumber)));
		}

		protected override string InternalProcessDocument(string processesXml, string documentXml)
		{
			if (this.sessionRuntimeObject != null)
			{
				return this.sessionRuntimeObject.ProcessDocument(processesXml, documentXml);
			}
			else
			{
				return documentXml;
			}
		}

		protected override string InternalProcessPage(string processesXml, string pageXml)
		{
			if (this.sessionRuntimeObject != null)
			{
				return this.sessionRuntimeObject.ProcessPage(processesXml, pageXml);
			}
			else
			{
				return pageXml;
			}
		}

		protected override string InternalPreProcessPage(string pageXml)
		{
			if (this.sessionRuntimeObject != null)
			{
				return this.sessionRuntimeObject.RunPreProcesses(pageXml);
			}
			else
			{
				return pageXml;
			}
		}

		protected override string InternalRunImageProcesses(string documentClassName, string pageXml, int pageNumber)
		{
			if (this.sessionRuntimeObject != null)
			{
				return this.sessionRuntimeObject.RunImageProcesses(documentClassName, pageXml, pageNumber);
			}
			else
			{
				return pageXml;
			}
		}

		protected override string InternalPostProcessPage(string documentClassName, string pageXml, int pageNumber)
		{
			if (this.sessionRuntimeObject != null)
			{
				return this.sessionRuntimeObject.RunPostProcesses(documentClassName, pageXml, pageNumber);
			}
			else
			{
				return pageXml;
			}
		}

		protected override void InternalCancelProcessing()
		{
			if (this.sessionRuntimeObject != null)
			{
				sessionRuntimeObject.Cancel();
			}
		}

		protected override bool InternalCanResume()
		{
			// Always reports that processing can resume, yet InternalResumeProcessing throws, so
			// resuming ends in that error.
			return true;
		}

		/// <summary>
		///		Handle loading a session.
		/// </summary>
		/// <param name="sessionXml">Session to load.</param>
		protected override void InternalLoadSession(string sessionXml)
		{
			// The XML is saved before loading so ReloadSession can retry the same session even
			// when this load throws.
			this.savedSessionXml = sessionXml;
			try
			{
				// Throws if no runtime object exists yet; the exception is traced with the prog ID
				// and rethrown to the caller.
				this.sessionRuntimeObject.LoadFromXML(sessionXml);
			}
			catch (Exception e)
			{
				Trace.TraceWarning("QFSessionAdapter.InternalLoadSession - " + "sessionProgId: " + this.sessionProgId 
					+ ", Exception: " + e.Message);
				throw;
			}
			// Only reached on success, so a failed load never marks the session as loaded.
			this.IsSessionLoaded = true;
		}

		/// <summary>
		///		Handle starting a processing session.
		/// </summary>
		/// <param name="sessionXml">Session to load.</param>
		protected override void InternalStartProcessing(string sessionXml)
		{
			// The engine is read once up front, so event hookup, the data-directory property and
			// StartScanning all go to the same engine even if a session load in between throws.
			EngineProxy engine = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine;
			// The EngineDisposed handler is attached at most once per adapter, so repeated starts
			// do not stack duplicate handlers on the engine manager.
			if (!this.isEngineDisposedConnected)
			{
				BPManager.Instance.CurrentSession.EngineManager.EngineDisposed += this.EngineManager_EngineDisposed;
				this.isEngineDisposedConnected = true;
			}
			// A null or empty session string skips loading and scans with whatever session is
			// already loaded.
			if (!String.IsNullOrEmpty(sessionXml))
			{
				this.InternalLoadSession(sessionXml);
			}
			this.ConnectEngineEvents(engine);
			QFApplicationBase app = (QFApplicationBase)BPApplication.Instance;
			string dataDir = app.CommandLine.DataDirectory;
			if (!string.IsNullOrEmpty(dataDir))
			{
				engine.SetEngineProperty("DATADIR", dataDir);
			}
			engine.StartScanning();
		}

		/// <summary>
		/// Handlers come off the disposed engine so it no longer calls into this adapter, and the
		/// connected flag is cleared for the next engine.
		/// </summary>
		protected void EngineManager_EngineDisposed(object sender, EventArgs<EngineProxy> e)
		{
			this.DisconnectEngineEvents(e.Value);
		}

		/// <summary>
		///		Handle stopping processing.
		/// </summary>
		protected override void InternalStopProcessing()
		{
			// Stops the engine current at this moment, which may differ from the one scanning
			// started on if the engine was replaced.
			BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.StopScanning();
		}


		/// <summary>
		///		Handle resuming processing.
		/// </summary>
		/// <param name="sessionXml"></param>
		protected override void InternalResumeProcessing(string sessionXml)
		{
			throw new NotImplementedException(Errors.NoResumingError);
		} // End of Method InternalResumeProcessing


		/// <summary>
		///		Indicates whether or not an error is potentially restartable.  This usually indicates a communications
		///		failure between the process and the task adapter.  This allows the adapter to reestablish itself.
		/// </summary>
		/// <param name="hresult">The result code returned from the operation.</param>
		/// <returns>True if the error can be restarted otherwise false.</returns>
		protected override bool IsRestartableError(int hresult)
		{
			// Adds one more result code to the base restartable set, so that failure also lets the
			// adapter reestablish itself and reload the session.
			return (base.IsRestartableError(hresult) ||
				(hresult == -2147219199));
		} // End of Method IsRestartableError


		/// <summary>
		///		This method is used to reload the session after a restart.  The session object will need to 
		///		be reloaded.
		/// </summary>
		/// <returns>True if the session was loaded and false if not.</returns>
		protected override bool ReloadSession()
		{
			// With nothing saved yet, the current session is published to XML so a restart can
			// still rebuild the runtime object.
			if (string.IsNullOrEmpty(this.savedSessionXml))
			{
				IBPPublisher session = (IBPPublisher)BPManager.Instance.CurrentSession;
				this.savedSessionXml = BPPublisherHelper.PublishToString(session);
			}
			if (!string.IsNullOrEmpty(this.savedSessionXml))
			{
				// A failed reload clears the saved XML, so the next restart republishes from the
				// current session instead of retrying the same text.
				if (!this.LoadSession(this.savedSessionXml))
				{
					this.savedSessionXml = string.Empty;
				}
				else
				{
					return true;
				}
			}
			return false;
		} // End of method ReloadSession


		/// <summary>
		///		Hook-up to engine for getting images and data.
		/// </summary>
		/// <param name="engine">Scanning engine to use.</param>
		protected virtual void ConnectEngineEvents(EngineProxy engine)
		{
			// Register event handlers
			if (!this.IsEngineConnected || !engine.IsEngineConnected)
			{
				engine.DocumentCreated += this.Engine_DocumentCreated;
				engine.PageCreated += this.Engine_PageCreated;
				engine.EngineStarted += this.Engine_EngineStarted;
				engine.EngineStopped += this.Engine_EngineStopped;
                this.isEngineConnected = true;
			}
		}

		/// <summary>
		///		Break-down connection to engine.
		/// </summary>
		/// <param name="engine">Scanning engine to release.</param>
		protected virtual void DisconnectEngineEvents(EngineProxy engine)
		{
			// Unregister event handlers
			engine.DocumentCreated -= this.Engine_DocumentCreated;
			engine.PageCreated -= this.Engine_PageCreated;
			engine.EngineStarted -= this.Engine_EngineStarted;
			engine.EngineStopped -= this.Engine_EngineStopped;
            // The flag is cleared whichever engine is passed, since only one engine is tracked.
            this.isEngineConnected = false;
		}

		/// <summary>
		///		The page created event handler will be called for each page processed; the page's xml
		///		is passed on to the session processor.
		/// </summary>
		/// <param name="source">Should be an EngineProxy object.</param>
		/// <param name="e">Information about the scanned page.</param>
		protected void Engine_PageCreated(object source, PageArgs e)
		{
			BPManager.Instance.SessionProcessor.ProcessScannedPage(e.XML);
		}

		/// <summary>
		///		The scan done event handler will be called whenever the engine has stopped scannining for any reason.
		/// </summary>
		/// <param name="sender">Should be an EngineProxy object.</param>
		/// <param name="e">Event arguments.</param>
		protected void Engine_EngineStopped(object sender, EventArgs e)
		{
			BPManager.Instance.SessionProcessor.OnProcessingStopped();
		}

		/// <summary>
		///		The scan start event handler will be called whenever the engine has started scannining.
		/// </summary>
		/// <param name="sender">Should be an EngineProxy object.</param>
		/// <param name="e">Event arguments.</param>
		protected void Engine_EngineStarted(object sender, EventArgs e)
		{
			// The engine event may arrive on another thread, so that thread takes the application
			// UI culture before processing starts.
			Thread.CurrentThread.CurrentUICulture = ((Obnevio.Project.ApplicationBase)Obnevio.BatchProcessor.Runtime.BPApplication.Instance).UICulture;
			BPManager.Instance.SessionProcessor.OnProcessingStarted();
		}

		/// <summary>
		///		The document created event handler will be called for each document processed with the first 
		///		parameter being the engine that processed the document and the second being a reference to 
		///		the newly created document.
		/// </summary>
		/// <param name="source">Should be an EngineProxy object.</param>
		/// <param name="e">Reference to the newly created document.</param>
		protected void Engine_DocumentCreated(object source, DocumentArgs e)
		{
			BPManager.Instance.SessionProcessor.CreateDocument(e.XML);
		}

		#endregion

		#region Fields
		private string sessionProgId = "BPContainer81.BPSession";
		private string engineProgId = string.Empty;
		private BPINTERFACES81Lib.IBPSessionEx sessionRuntimeObject;
		private bool isEngineConnected = false;
		private bool isEngineDisposedConnected = false;
		private string savedSessionXml = string.Empty;
		#endregion
	}
}
