/*
 * Wraps a COM session object behind ISessionAdapter. It creates the object from a ProgID, or with
 * a licence when plain creation is refused, and registers itself on the object's session and
 * process connection points. Events raised through the base type reach static handlers that relay
 * them to BPManager's session processor or to ProcessingResults. One shared adapter is built
 * lazily by Instance, which attaches those handlers. Public commands call protected virtual
 * Internal methods that a derived adapter can replace, and most of them swallow the COM errors
 * that mean the server is unavailable or faulted instead of rethrowing them.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Forms;

using SelsaTo;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using Obnevio.BatchProcessor.Scanning;
using Obnevio.BatchProcessor.ComponentModel;

using Obnevio.Project;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Converts BPComponent events to BatchProcessor events.
    /// Interfaces with BPComponent object.
    /// </summary>
    /// <remarks>
    /// The BatchProcessor member is of type IBPSession. For more information about the methods
    /// and properties for the BatchProcessor object, refer to the OLE API Programmers
    /// Guide help file.
    /// </remarks>
    public class BPSessionAdapter : _IBPSessionImpl, ISessionAdapter
    {
        /// <summary>
        /// HRESULT returned when the class refuses to be created without a licence;
        /// ConstructSessionObject takes it as the signal to retry with a licence.
        /// </summary>
        private const int CLASS_E_NOTLICENSED = unchecked((int)0x80040112);
        /// <summary>
        /// This and the next HRESULT are the only ones IsRestartableError accepts, so the command
        /// wrappers swallow only these two.
        /// </summary>
        private const int RPC_S_SERVER_UNAVAILABLE = unchecked((int)0x800706BA);
        private const int RPC_E_SERVERFAULT = unchecked((int)0x80010105);

        #region Static Members
        /// <summary>
        /// The shared adapter, created on the first read of Instance.
        /// </summary>
        static BPSessionAdapter instance = null;
        public static BPSessionAdapter Instance
        {
            get
            {
                // Handlers are attached only when the adapter is built, so each event reaches
                // BPManager once however often Instance is read.
                if (instance == null)
                {
                    instance = new BPSessionAdapter();

                    // Every handler below is static and reads BPManager.Instance when the event
                    // fires, so events go to whatever session processor is current at that moment.
                    instance.UnidentifiedPageCreated += new Obnevio.BatchProcessor.ComponentModel.PageCreatedEventHandler(Session_UnidentifiedPageCreated);
                    instance.ProcessedPage += new Obnevio.BatchProcessor.ComponentModel.PageProcessedEventHandler(Session_ProcessedPage);
                    instance.DocumentCreated += new Obnevio.BatchProcessor.ComponentModel.DocumentCreatedEventHandler(Session_DocumentCreated);
                    instance.DocumentCompleted += new Obnevio.BatchProcessor.ComponentModel.DocumentCompletedEventHandler(Session_DocumentCompleted);
                    instance.OnMessage += new Obnevio.BatchProcessor.ComponentModel.SessionMessageEventHandler(Session_OnMessage);
                    instance.ProcessStarted += new Obnevio.BatchProcessor.ComponentModel.ProcessStatusEventHandler(Session_ProcessStarted);
                    instance.ProcessProgress += new Obnevio.BatchProcessor.ComponentModel.ProcessProgressEventHandler(Session_ProcessProgress);
                    instance.ProcessEnded +=new Obnevio.BatchProcessor.ComponentModel.ProcessStatusEventHandler(Session_ProcessEnded);
                    instance.StoppedProcessing += new EventHandler(Session_StoppedProcessing);
                    instance.StartedProcessing += new EventHandler(Session_StartedProcessing);
                }
                return instance;
            }
        }

        static void Session_StartedProcessing(object sender, EventArgs e)
        {
            BPManager.Instance.SessionProcessor.OnProcessingStarted();
        }

        static void Session_StoppedProcessing(object sender, EventArgs e)
        {
            BPManager.Instance.SessionProcessor.OnProcessingStopped();
        }

        static void Session_ProcessEnded(object source, string processName)
        {
            BPManager.Instance.SessionProcessor.CompleteProgress(processName);
        }

        static void Session_ProcessProgress(object source, Obnevio.BatchProcessor.ComponentModel.StatusArgs e)
        {
            // Progress values are passed on as they come, within the 0 to 100 range that
            // Session_ProcessStarted opened with a step of 1.
            BPManager.Instance.SessionProcessor.UpdateProgress(e.Name, e.Progess);
        }

        static void Session_ProcessStarted(object source, string processName)
        {
            // Opens a progress range from 0 to 100 with step 1 under the process name;
            // ProcessProgress then reports within it, and ProcessEnded closes it under the same
            // name.
            BPManager.Instance.SessionProcessor.StartProgress(processName, 0, 100, 1);
        }

        static void Session_OnMessage(object source, Obnevio.BatchProcessor.ComponentModel.SessionMessageArgs e)
        {
            Obnevio.BatchProcessor.ComponentModel.OutputMessageType type;
            // Warning and Error map one to one, and every other message kind is logged as
            // Information.
            switch (e.MessageType)
            {
                case Obnevio.BatchProcessor.ComponentModel.Message.Warning:
                    type = Obnevio.BatchProcessor.ComponentModel.OutputMessageType.Warning;
                    break;
                case Obnevio.BatchProcessor.ComponentModel.Message.Error:
                    type = Obnevio.BatchProcessor.ComponentModel.OutputMessageType.Error;
                    break;
                default:
                    type = Obnevio.BatchProcessor.ComponentModel.OutputMessageType.Information;
                    break;
            }
            ProcessingResults.LogMessage(e.Item, e.Message, type);
            
        }

        static void Session_DocumentCreated(object source, Obnevio.BatchProcessor.ComponentModel.DocumentArgs e)
        {
            // The document XML from the event is passed on as is; the adapter does not parse it.
            BPManager.Instance.SessionProcessor.CreateDocument(e.XML);
        }

        static void Session_DocumentCompleted(object source, Obnevio.BatchProcessor.ComponentModel.DocumentArgs e)
        {
            BPManager.Instance.SessionProcessor.CompleteDocument(e.XML);
        }

        static void Session_ProcessedPage(object source, Obnevio.BatchProcessor.ComponentModel.PageArgs e)
        {
            BPManager.Instance.SessionProcessor.ProcessScannedPage(e.XML);
        }

        static void Session_UnidentifiedPageCreated(object source, Obnevio.BatchProcessor.ComponentModel.PageArgs e)
        {
            BPManager.Instance.SessionProcessor.ProcessUnidentifiedPage(e.XML);
        }
        #endregion
        
        /// <summary>
        /// Cookies returned by Advise. The value -1 means not subscribed: DisconnectEvents checks
        /// for it before Unadvise and restores it afterwards.
        /// </summary>
        int cookie = -1;
        int processEventsCookie = -1;

        /// <summary>
        /// Protected, so outside code reaches the shared adapter through Instance. InternalCreate
        /// is virtual, so a derived override runs here before the derived constructor's body.
        /// </summary>
        protected BPSessionAdapter()
        {
            InternalCreate();
        }

        protected virtual void InternalCreate()
        {
            // A null result from ConstructSessionObject passes through the cast; the adapter then
            // has no session, and commands that check m_pMySession skip their call.
            m_pMySession = (IBPSession)ConstructSessionObject();

            if (m_pMySession != null)
            {
                // Events are connected before the culture is set, and only when a session object
                // exists.
                ConnectEvents(m_pMySession);

                try
                {
                    // Sends the UI culture name, such as en-US, to the session; a failure is only
                    // logged, and the adapter stays usable.
                    m_pMySession.set_Properties("CULTURE", CultureInfo.CurrentUICulture.Name);
                }
                catch (Exception exception)
                {
                    Scanning.Logging.ScanningLogger.Current.HandleError(exception);
                }
            }
        }

        /// <summary>
        /// Creates the session object of <see cref="SessionProgID"/>, with its licence when it
        /// refuses to be created without; null when even that fails (the failure is shown).
        /// </summary>
        protected object ConstructSessionObject()
        {
            object session = null;
            // When no type is found for the ProgID, creation stops with an exception. A licence
            // failure, by contrast, ends with null.
            System.Type t = Obnevio.Project.LicensedCOMBuilder.GetTypeFromProgID(this.SessionProgID);
            if (t == null)
                throw ER.NewException(ER.CantCreateBPSession);

            // Only the not-licensed HRESULT falls through to the licensed path; any other COM
            // error propagates to the caller.
            try
            {
                //creating instance with no license.
                session = Activator.CreateInstance(t);
            }
            catch (COMException exc)
            {
                if (exc.ErrorCode == CLASS_E_NOTLICENSED)
                    session = null;
                else
                    throw;
            }

            // Reached only after the not-licensed error. Creation by the class GUID with a licence
            // key follows, and if that fails the error is shown to the user and null is returned.
            if (session == null)
            {
                try
                {
                    //creating instance with license.
                    Guid guid = t.GUID;
                    
                    session = LicensedCOMBuilder.GetObject(guid, "<license-key>") ;
                }
                catch (Exception exception)
                {
                    Obnevio.Project.BaseProject.ShowErrorMessage(exception);
                }
            }
            
            return session;
        }

        /// <summary>
        /// Subscribes this object to both the session and process event sources of the session
        /// object. The cookies are kept so DisconnectEvents can unsubscribe.
        /// </summary>
        protected void ConnectEvents(object session)
        {
            // The cast throws InvalidCastException when the object has no connection points. Both
            // points are found on this one container, and each Advise registers this object as the
            // sink.
            IConnectionPointContainer cpc = (IConnectionPointContainer)session;  //cast to the interface 
            System.Guid guid = typeof(_IBPSessionEvents).GUID;
            cpc.FindConnectionPoint(ref guid, out _SessionEvents);   //find the connection point server
            _SessionEvents.Advise(this, out cookie);                    //connect

            guid = typeof(_IBPProcessExEvents).GUID;
            cpc.FindConnectionPoint(ref guid, out _ProcessEvents);

            // If this Advise fails, the session cookie is already stored, so DisconnectEvents can
            // still undo the first subscription.
            _ProcessEvents.Advise(this, out processEventsCookie);
        }
        
        /// <summary>
        /// The finalizer runs the same teardown as Dispose; Dispose suppresses it once the teardown
        /// has been done.
        /// </summary>
        ~BPSessionAdapter()
        {
            Destroy();
        }

        protected void Destroy()
        {
            InternalDestroy();
        }

        /// <summary>
        /// Teardown disconnects events and drops the session reference; a derived adapter can
        /// override this to add its own cleanup.
        /// </summary>
        protected virtual void InternalDestroy()
        {
            DisconnectEvents();
        }

        #region Members

        /// <summary>
        /// Found in ConnectEvents and kept for the matching Unadvise calls.
        /// </summary>
        IConnectionPoint _SessionEvents;
        IConnectionPoint _ProcessEvents;

        /// <summary>
        /// The getter stores a default ProgID when none is set. Construction reads it through
        /// ConstructSessionObject, so a built adapter always holds a value.
        /// </summary>
        public virtual string SessionProgID
        {
            get
            {
                if (string.IsNullOrEmpty(sessionProgId))
                     sessionProgId = "BPContainerClient91.BPSession";
                return sessionProgId;
            }
            set
            {
                // The comparison ignores case, so a value that differs only in case changes
                // nothing. The session is rebuilt only when a previous value existed, and after
                // construction one always does.
                if (string.Compare(sessionProgId, value, true) != 0)
                {
                    string oldValue = sessionProgId;
                    sessionProgId = value;
                    if (!string.IsNullOrEmpty(oldValue))
                    {
                        // Destroy disconnects events and clears m_pMySession; only then does
                        // InternalCreate build a session for the new ProgID.
                        Destroy();
                        InternalCreate();
                    }
                }
            }
        }
        private string sessionProgId;

        protected IBPSession m_pMySession;
        #endregion

        #region Process Commands
        /// <summary>
        /// The engine last given to the session; ResumeProcessing compares against it so the same
        /// engine is not set twice.
        /// </summary>
        private EngineProxy currentEngine;

        /// <param name="xmlSession">XML</param>
        /// <remarks>If there are any BPErrors thrown, then the session will already have raised the exceptions.</remarks>
        /// <exception cref="COMException">A COM Exception was thrown.</exception>
        public void StartProcessing(string xmlSession, EngineProxy engine)
        {
            // A server-unavailable or server-fault error is swallowed, and the call returns with
            // nothing started; any other COM error propagates.
            try
            {
                // Recreates the session when DisconnectEvents or a failed creation left none.
                if (m_pMySession == null)
                    InternalCreate();

                //set the appropriate engine; a session that could not be created gets none
                if (engine != null && m_pMySession != null)
                {
                     // A null engine leaves the session's current engine in place, which is how
                     // the ISessionAdapter overload starts.
                     currentEngine = engine;
                     m_pMySession.Engine = engine.BPEngineEx;
                }

                // Runs even without a session object; the base InternalStartProcessing then does
                // nothing.
                InternalStartProcessing(xmlSession);
            }
            catch (COMException ex)
            {
                if (!IsRestartableError(ex.ErrorCode))
                {
                    throw;
                }
            }
        }

        /// <remarks>If there are any BPErrors thrown, then the session will already have raised the exceptions.</remarks>
        public void StopProcessing()
        {
            try
            {
                InternalStopProcessing();
            }
            catch (COMException ex)
            {
                if (!IsRestartableError(ex.ErrorCode))
                {
                    throw;
                }
            }
        }

        /// <remarks>If there are any BPErrors thrown, then the session will already have raised the exceptions.</remarks>
        public void CancelProcessing()
        {
            try
            {
                InternalCancelProcessing();
            }
            catch (COMException ex)
            {
                if (!IsRestartableError(ex.ErrorCode))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Reports false both when the session cannot resume and when the server is unavailable or
        /// faulted.
        /// </summary>
        public bool CanResume
        {
            get
            {
                try
                {
                    return InternalCanResume();
                }
                catch (COMException ex)
                {
                    if (!IsRestartableError(ex.ErrorCode))
                    {
                        throw;
                    }
                }
                return false;
            }
        }

        /// <remarks>If there are any BPErrors thrown, then the session will already have raised the exceptions.</remarks>
        public void ResumeProcessing(string sessionXml, EngineProxy engine)
        {
            try
            {
                // A missing session or empty XML makes this a no-op; unlike StartProcessing, no
                // session is created here.
                if (m_pMySession != null && !string.IsNullOrEmpty(sessionXml))
                {
                    //set the appropriate engine
                    if (engine != null && this.currentEngine != engine)
                    {
                        this.currentEngine = engine;
                        this.m_pMySession.Engine = engine.BPEngineEx;
                    }
                    InternalResumeProcessing(sessionXml);
                }
            }
            catch (COMException ex)
            {
                if (!IsRestartableError(ex.ErrorCode))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike the other commands, a restartable error here builds a new session object and
        /// calls ReloadSession, and the caller then gets an empty string.
        /// </summary>
        public string ProcessPage(string processesXML, string pageXML)
        {
            try
            {
                return InternalProcessPage(processesXML, pageXML);
            }
            catch (COMException exc)
            {
                if (IsRestartableError(exc.ErrorCode))
                {
                    InternalCreate();
                    ReloadSession();
                }
                else
                {
                    throw;
                }
            }
            // Reached only after a restartable error was handled; a successful call returns from
            // inside the try.
            return string.Empty;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Property access goes straight to the Internal methods, with no handling of COM errors.
        /// </summary>
        public object GetProperty(string propertyName)
        {
            return InternalGetProperty(propertyName);
        }

        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void SetProperty(string propertyName, object propertyValue)
        {
            InternalSetProperty(propertyName, propertyValue);
        }

        /// <returns></returns>
        public ReadOnlyCollection<string> GetPropertyNames()
        {
            return InternalGetPropertyNames();
        }
        #endregion

        #region ISessionAdapter
        /// <summary>Starts processing with the engine already set on the session.</summary>
        public void StartProcessing(string sessionXml)
        {
            StartProcessing(sessionXml, null);
        }

        /// <summary>Resumes processing with the engine already set on the session.</summary>
        public void ResumeProcessing(string sessionXml)
        {
            ResumeProcessing(sessionXml, null);
        }

        /// <summary>
        /// The document and page stage methods below pass straight through. In this base adapter
        /// their Internal versions return the input unchanged, or false.
        /// </summary>
        public string ProcessDocument(string processesXML, string docXML)
        {
            return InternalProcessDocument(processesXML, docXML);
        }

        public bool IdentifyPage(string documentClass, string pageXml, out string identifiedPageXml)
        {
            return InternalIdentifyPage(documentClass, pageXml, out identifiedPageXml);
        }

        public bool IdentifyDocument(string documentClass, string documentXml, out string identifiedDocumentXml)
        {
            return InternalIdentifyDocument(documentClass, documentXml, out identifiedDocumentXml);
        }

        public string RunPreProcesses(string pageXml)
        {
            return InternalPreProcessPage(pageXml);
        }

        public string RunImageProcesses(string documentClassName, string pageXml, int pageNumber)
        {
            return InternalRunImageProcesses(documentClassName, pageXml, pageNumber);
        }

        public string RunPostProcesses(string documentClassName, string pageXml, int pageNumber)
        {
            return InternalPostProcessPage(documentClassName, pageXml, pageNumber);
        }

        public bool IsEndOfDocument(string documentClassName, string pageXml, int pageNumber)
        {
            return InternalIsEndOfDocument(documentClassName, pageXml, pageNumber);
        }

        /// <summary>
        /// Loads the session into the engine session; false when it could not be loaded.
        /// </summary>
        public bool LoadSession(string sessionXml)
        {
            // Reset first, so a skipped or failed load reports false.
            IsSessionLoaded = false;
            try
            {
                if (m_pMySession == null)
                    InternalCreate();
                // Empty XML, or a session that could not be created, leaves IsSessionLoaded false
                // without an error.
                InternalLoadSession(sessionXml);
            }
            catch (COMException ex)
            {
                if (!IsRestartableError(ex.ErrorCode))
                    throw;
                // A restartable error reports false instead of throwing.
                IsSessionLoaded = false;
            }
            return IsSessionLoaded;
        }

        /// <summary>
        /// Whether the engine session holds a loaded session; set by the load step.
        /// </summary>
        public bool IsSessionLoaded { get; protected set; }

        /// <summary>
        /// Disconnects events and drops the session; the finalizer is then suppressed because
        /// teardown is done.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Session commands a derived adapter replaces
        protected virtual object InternalGetProperty(string propertyName)
        {
            if (m_pMySession != null)
                return m_pMySession.get_Properties(propertyName);
            return null;
        }

        protected virtual void InternalSetProperty(string propertyName, object propertyValue)
        {
            if (m_pMySession != null)
                m_pMySession.set_Properties(propertyName, propertyValue);
        }

        protected virtual ReadOnlyCollection<string> InternalGetPropertyNames()
        {
            // The base adapter knows no property names, so it returns an empty read-only list.
            List<string> list = new List<string>();
            return list.AsReadOnly();
        }

        protected virtual void InternalLoadSession(string sessionXml)
        {
            if (m_pMySession != null && !string.IsNullOrEmpty(sessionXml))
            {
                // IsSessionLoaded turns true only when LoadFromXML returns without throwing.
                m_pMySession.LoadFromXML(sessionXml);
                IsSessionLoaded = true;
            }
        }

        protected virtual void InternalStartProcessing(string sessionXml)
        {
            // The XML is loaded before BeginProcessing. With empty XML the load is skipped, and
            // processing begins on whatever the session last loaded.
            InternalLoadSession(sessionXml);
            if (m_pMySession != null)
                m_pMySession.BeginProcessing();
        }

        protected virtual void InternalStopProcessing()
        {
            if (m_pMySession != null)
                m_pMySession.StopProcessing();
        }

        protected virtual void InternalCancelProcessing()
        {
            if (m_pMySession != null)
                m_pMySession.Cancel();
        }

        protected virtual bool InternalCanResume()
        {
            return m_pMySession != null && m_pMySession.CanResume;
        }

        protected virtual void InternalResumeProcessing(string sessionXml)
        {
            InternalLoadSession(sessionXml);
            // Reached through ResumeProcessing, which has already checked that the session exists.
            m_pMySession.ResumeProcessing();
        }

        protected virtual string InternalProcessPage(string processesXml, string pageXml)
        {
            if (m_pMySession != null)
                return m_pMySession.ProcessPage(processesXml, pageXml);
            // Without a session the result is empty, the same as ProcessPage returns after a
            // restartable error.
            return string.Empty;
        }

        /// <summary>
        /// The session engine here runs documents only through its page processing, so a document
        /// comes back as it went in.
        /// </summary>
        protected virtual string InternalProcessDocument(string processesXml, string documentXml)
        {
            return documentXml;
        }

        protected virtual string InternalPreProcessPage(string pageXml)
        {
            return pageXml;
        }

        protected virtual string InternalRunImageProcesses(string documentClassName, string pageXml, int pageNumber)
        {
            return pageXml;
        }

        protected virtual string InternalPostProcessPage(string documentClassName, string pageXml, int pageNumber)
        {
            return pageXml;
        }

        protected virtual bool InternalIdentifyDocument(string documentClass, string documentXml, out string identifiedDocument)
        {
            identifiedDocument = documentXml;
            // False tells the caller the document was not identified; the XML comes back
            // unchanged.
            return false;
        }

        protected virtual bool InternalIdentifyPage(string documentClass, string pageXml, out string identifiedPage)
        {
            identifiedPage = pageXml;
            // False means not identified; the page XML comes back unchanged.
            return false;
        }

        protected virtual bool InternalIsEndOfDocument(string documentClassName, string pageXml, int pageNumber)
        {
            // The base adapter never reports an end of document on its own.
            return false;
        }

        /// <summary>
        /// Loads the session again into an engine session re-created after a server failure; this
        /// adapter keeps no session text, so there is nothing to load.
        /// </summary>
        protected virtual bool ReloadSession()
        {
            // ProcessPage ignores this result.
            return false;
        }
        #endregion

        /// <summary>
        /// Disconnects any events.  
        /// </summary>
        public void DisconnectEvents()
        {
            // Each Unadvise runs only for a cookie that was set. If the first one throws, the
            // second is skipped, and the error is shown rather than thrown.
            try
            {
                //unsubscribe from events
                if (cookie != -1)
                    _SessionEvents.Unadvise(cookie);
                if (processEventsCookie != -1)
                    _ProcessEvents.Unadvise(processEventsCookie);
            }
            catch (System.Runtime.InteropServices.COMException exc)
            {
                BaseProject.ShowErrorMessage(exc);
            }
            finally
            {
                // Runs whether Unadvise succeeded or not, so the adapter always ends with no
                // session and both cookies at -1. StartProcessing and LoadSession then create a
                // new session.
                m_pMySession = null;
                cookie = -1;
                processEventsCookie = -1;
            }
        }

        /// <summary>
        /// Virtual, so a derived adapter can widen the set of HRESULTs treated as recoverable.
        /// </summary>
        protected virtual bool IsRestartableError(int hresult)
        {
            if ( hresult == RPC_S_SERVER_UNAVAILABLE
                || hresult == RPC_E_SERVERFAULT )
            {
                // The server is unavailable or faulted
                // Return true so that Stop Processing can be successful
                return true;
            }

            return false;
        }
    }
}
