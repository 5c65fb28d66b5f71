/*
 * Relays callbacks from four event sources to managed code. Each sealed class has one public
 * method per event, and that method passes its arguments unchanged to a matching delegate field
 * when the field is non-null; otherwise the call does nothing. The internal constructors set a
 * cookie field to zero and clear every delegate, so no event is forwarded until a delegate is
 * assigned after construction.
 */
namespace SelsaTo {
    using System.Runtime.InteropServices;
    
    
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed partial class _IBPProcessExEvents_SinkHelper {
        
        /// <summary>
        /// Forwards the string as received; with no delegate set, the event is dropped rather than
        /// kept for later.
        /// </summary>
        public void OnProcessStarted(string a) {
            if ((m_OnProcessStartedDelegate != null)) {
                m_OnProcessStartedDelegate(a);
            }
        }
        
        public void OnProcessEnded(string a) {
            if ((m_OnProcessEndedDelegate != null)) {
                m_OnProcessEndedDelegate(a);
            }
        }
        
        /// <summary>
        /// Both the string and the integer pass through as given with no range check, so any int
        /// the source sends reaches the delegate.
        /// </summary>
        public void SetProgress(string a, int b) {
            if ((m_SetProgressDelegate != null)) {
                m_SetProgressDelegate(a, b);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create a sink; the cookie starts at zero
        /// before any connection value is stored.
        /// </summary>
        internal _IBPProcessExEvents_SinkHelper() {
            m_dwCookie = 0;
            m_OnProcessStartedDelegate = null;
            m_OnProcessEndedDelegate = null;
            m_SetProgressDelegate = null;
        }
    }

    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed partial class _IBPSessionEvents_SinkHelper {

        public void BeginDocument(string a)
        {
            if ((m_BeginDocumentDelegate != null))
            {
                m_BeginDocumentDelegate(a);
            }
        }

        public void EndDocument(string a) {
            if ((m_EndDocumentDelegate != null)) {
                m_EndDocumentDelegate(a);
            }
        }
        
        public void UnidentifiedPage(string a) {
            if ((m_UnidentifiedPageDelegate != null)) {
                m_UnidentifiedPageDelegate(a);
            }
        }

        public void PageProcessed(string a) {
            if ((m_PageProcessedDelegate != null)) {
                m_PageProcessedDelegate(a);
            }
        }
        
        /// <summary>
        /// Takes no arguments, so the delegate learns only that processing began.
        /// </summary>
        public void ProcessingStarted() {
            if ((m_ProcessingStartedDelegate != null)) {
                m_ProcessingStartedDelegate();
            }
        }
        
        public void ProcessingStopped() {
            if ((m_ProcessingStoppedDelegate != null)) {
                m_ProcessingStoppedDelegate();
            }
        }
        
        /// <summary>
        /// The enum value and both strings reach the delegate in the order they arrive.
        /// </summary>
        public void OnStatusEvent(BPStatusMessageType a, string b, string c) {
            if ((m_OnStatusEventDelegate != null)) {
                m_OnStatusEventDelegate(a, b, c);
            }
        }

        internal _IBPSessionEvents_SinkHelper() {
            m_dwCookie = 0;
            m_BeginDocumentDelegate = null;
            m_EndDocumentDelegate = null;
            m_UnidentifiedPageDelegate = null;
            m_PageProcessedDelegate = null;
            m_ProcessingStartedDelegate = null;
            m_ProcessingStoppedDelegate = null;
            m_OnStatusEventDelegate = null;
        }
    }

    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed partial class _IBPTokenEvents_SinkHelper {
        
        /// <summary>
        /// Both strings are forwarded in order; nothing here compares them or skips a call when
        /// they are equal.
        /// </summary>
        public void OnValueChanged(string a, string b) {
            if ((m_OnValueChangedDelegate != null)) {
                m_OnValueChangedDelegate(a, b);
            }
        }

        internal _IBPTokenEvents_SinkHelper() {
            m_dwCookie = 0;
            m_OnValueChangedDelegate = null;
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed partial class _IBPDocumentClassEvents_SinkHelper {
        
        public void Info(string a) {
            if ((m_InfoDelegate != null)) {
                m_InfoDelegate(a);
            }
        }

        /// <summary>
        /// Forwards the message and its integer code together in one call.
        /// </summary>
        public void Error(string a, int b) {
            if ((m_ErrorDelegate != null)) {
                m_ErrorDelegate(a, b);
            }
        }
        
        public void Warning(string a) {
            if ((m_WarningDelegate != null)) {
                m_WarningDelegate(a);
            }
        }

        /// <summary>
        /// Clears all three delegates, so Info, Error and Warning stay silent until handlers are
        /// attached.
        /// </summary>
        internal _IBPDocumentClassEvents_SinkHelper() {
            m_dwCookie = 0;
            m_InfoDelegate = null;
            m_ErrorDelegate = null;
            m_WarningDelegate = null;
        }
    }
}
