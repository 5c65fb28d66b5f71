namespace BPINTERFACES81Lib {
    using System.Runtime.InteropServices;
    
    
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed partial class _IBPSessionEvents_SinkHelper {
        
        /// <summary>
        /// The null check means a callback that arrives before a handler is attached, or after it
        /// is cleared, does nothing; calling a null delegate would throw NullReferenceException
        /// instead.
        /// </summary>
        public void BeginDocument(string a) {
            if ((this.m_BeginDocumentDelegate != null)) {
                this.m_BeginDocumentDelegate(a);
            }
        }
        
        public void EndDocument(string a) {
            if ((this.m_EndDocumentDelegate != null)) {
                this.m_EndDocumentDelegate(a);
            }
        }
        
        public void UnidentifiedPage(string a) {
            if ((this.m_UnidentifiedPageDelegate != null)) {
                this.m_UnidentifiedPageDelegate(a);
            }
        }
        
        public void PageProcessed(string a) {
            if ((this.m_PageProcessedDelegate != null)) {
                this.m_PageProcessedDelegate(a);
            }
        }
        
        /// <summary>
        /// Parameterless callbacks follow the same rule as the string ones and only signal that the
        /// event happened.
        /// </summary>
        public void ProcessingStarted() {
            if ((this.m_ProcessingStartedDelegate != null)) {
                this.m_ProcessingStartedDelegate();
            }
        }
        
        public void ProcessingStopped() {
            if ((this.m_ProcessingStoppedDelegate != null)) {
                this.m_ProcessingStoppedDelegate();
            }
        }
        
        /// <summary>
        /// The status type and both strings reach the delegate unchanged and in the same order, a
        /// then b then c.
        /// </summary>
        public void OnStatusEvent(BPINTERFACES81Lib.BPStatusMessageType a, string b, string c) {
            if ((this.m_OnStatusEventDelegate != null)) {
                this.m_OnStatusEventDelegate(a, b, c);
            }
        }
        /// <summary>
        /// Starts the helper with a zero cookie and no handlers, so every callback is a no-op until
        /// a delegate field is assigned.
        /// </summary>
        internal _IBPSessionEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_BeginDocumentDelegate = null;
            this.m_EndDocumentDelegate = null;
            this.m_UnidentifiedPageDelegate = null;
            this.m_PageProcessedDelegate = null;
            this.m_ProcessingStartedDelegate = null;
            this.m_ProcessingStoppedDelegate = null;
            this.m_OnStatusEventDelegate = null;
        }
    }
    
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed partial class _IBPProcessExEvents_SinkHelper {
        
        /// <summary>
        /// Handles the process event interface and uses the same check-then-forward pattern as the
        /// session helper.
        /// </summary>
        public void OnProcessStarted(string a) {
            if ((this.m_OnProcessStartedDelegate != null)) {
                this.m_OnProcessStartedDelegate(a);
            }
        }
        
        public void OnProcessEnded(string a) {
            if ((this.m_OnProcessEndedDelegate != null)) {
                this.m_OnProcessEndedDelegate(a);
            }
        }
        
        /// <summary>
        /// The string and the integer progress value go to the delegate as received; this method
        /// neither checks nor clamps the number's range.
        /// </summary>
        public void SetProgress(string a, int b) {
            if ((this.m_SetProgressDelegate != null)) {
                this.m_SetProgressDelegate(a, b);
            }
        }
        /// <summary>
        /// Zeroes the cookie and clears all three handlers, so progress and start/end callbacks are
        /// ignored until they are wired.
        /// </summary>
        internal _IBPProcessExEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnProcessStartedDelegate = null;
            this.m_OnProcessEndedDelegate = null;
            this.m_SetProgressDelegate = null;
        }
    }
    
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed partial class _IBPEngineExEvents_SinkHelper {
        
        /// <summary>
        /// Handles the engine event interface; Error and Info each pass an extra integer alongside
        /// the message, while Warning passes the message alone.
        /// </summary>
        public void Error(string a, int b) {
            if ((this.m_ErrorDelegate != null)) {
                this.m_ErrorDelegate(a, b);
            }
        }
        
        public void Warning(string a) {
            if ((this.m_WarningDelegate != null)) {
                this.m_WarningDelegate(a);
            }
        }
        
        public void Info(string a, int b) {
            if ((this.m_InfoDelegate != null)) {
                this.m_InfoDelegate(a, b);
            }
        }
        
        public void EngineStarted() {
            if ((this.m_EngineStartedDelegate != null)) {
                this.m_EngineStartedDelegate();
            }
        }
        
        public void EngineStopped() {
            if ((this.m_EngineStoppedDelegate != null)) {
                this.m_EngineStoppedDelegate();
            }
        }
        
        /// <summary>
        /// The page interface reference is forwarded exactly as received, and this helper does not
        /// release or wrap it.
        /// </summary>
        public void PageCreated(BPINTERFACES81Lib.IBPPageEx a) {
            if ((this.m_PageCreatedDelegate != null)) {
                this.m_PageCreatedDelegate(a);
            }
        }
        
        public void DocumentCreated(BPINTERFACES81Lib.IBPDocumentEx a) {
            if ((this.m_DocumentCreatedDelegate != null)) {
                this.m_DocumentCreatedDelegate(a);
            }
        }
        
        /// <summary>
        /// The object argument is passed on untouched, so the handler must work out its runtime
        /// type itself.
        /// </summary>
        public void OnHelp(BPINTERFACES81Lib.DialogExTypeEnum a, object b) {
            if ((this.m_OnHelpDelegate != null)) {
                this.m_OnHelpDelegate(a, b);
            }
        }
        
        public void ObjectCreated(string a) {
            if ((this.m_ObjectCreatedDelegate != null)) {
                this.m_ObjectCreatedDelegate(a);
            }
        }
        /// <summary>
        /// Clears all nine engine handlers and the cookie, so no engine callback reaches user code
        /// until its delegate is assigned.
        /// </summary>
        internal _IBPEngineExEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_ErrorDelegate = null;
            this.m_WarningDelegate = null;
            this.m_InfoDelegate = null;
            this.m_EngineStartedDelegate = null;
            this.m_EngineStoppedDelegate = null;
            this.m_PageCreatedDelegate = null;
            this.m_DocumentCreatedDelegate = null;
            this.m_OnHelpDelegate = null;
            this.m_ObjectCreatedDelegate = null;
        }
    }
}
