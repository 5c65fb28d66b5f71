namespace Interop.MelnoTor {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Outgoing (source) dispinterface of the text control. The sink helper implements it and the
    /// event provider advises it on the connection point found under this GUID. The DispIds of
    /// the native type library are not known here, so the runtime assigns them.
    /// </summary>
    [ComImport]
    [Guid("09FE2D9E-82C7-479C-8BA8-143A63D4A5C8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _DLFTextEvents
    {
        void TextModeChange(uint dwMode);

        void TextModeRequest(uint dwMode);

        void TextEditing(bool bModified);

        void ContextSelection(int nSelection);

        void NewAnnotation(int nID, uint dwStyle, int nStart, int nEnd, bool bLinkToImage);

        void DeleteAnnotationRequest(int nID, bool bUIPrompt);

        void AnnotationColorRequest(int nID, uint dwColor);

        void FontRequest();

        void TextFindResult(uint dwEventType, bool bReverseFind, int nMin, int nMax);

        void CriticalError(int nError);

        void AnnotationSelected(int nID);
    }

    /// <summary>
    /// .NET event view of _DLFTextEvents. The runtime creates the event provider named here, with
    /// the control as its connection point container, when a handler is first added.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_DLFTextEvents), typeof(_DLFTextEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _DLFTextEvents_Event
    {
        event _DLFTextEvents_TextModeChangeEventHandler TextModeChange;

        event _DLFTextEvents_TextModeRequestEventHandler TextModeRequest;

        event _DLFTextEvents_TextEditingEventHandler TextEditing;

        event _DLFTextEvents_ContextSelectionEventHandler ContextSelection;

        event _DLFTextEvents_NewAnnotationEventHandler NewAnnotation;

        event _DLFTextEvents_DeleteAnnotationRequestEventHandler DeleteAnnotationRequest;

        event _DLFTextEvents_AnnotationColorRequestEventHandler AnnotationColorRequest;

        event _DLFTextEvents_FontRequestEventHandler FontRequest;

        event _DLFTextEvents_TextFindResultEventHandler TextFindResult;

        event _DLFTextEvents_CriticalErrorEventHandler CriticalError;

        event _DLFTextEvents_AnnotationSelectedEventHandler AnnotationSelected;
    }

    [ComVisible(false)]
    public delegate void _DLFTextEvents_ContextSelectionEventHandler(int nSelection);

    [ComVisible(false)]
    public delegate void _DLFTextEvents_AnnotationColorRequestEventHandler(int nID, uint dwColor);

    [ComVisible(false)]
    public delegate void _DLFTextEvents_CriticalErrorEventHandler(int nError);

    [ComVisible(false)]
    public delegate void _DLFTextEvents_AnnotationSelectedEventHandler(int nID);

    internal sealed partial class _DLFTextEvents_EventProvider
    {
        /// <summary>
        /// Finalization cleanup, shared by the finalizer and Dispose: unadvises every listed helper
        /// and releases the connection point. Errors are swallowed, as a finalizer must not throw.
        /// </summary>
        private void ReleaseConnectionPoint()
        {
            lock (this)
            {
                try
                {
                    if (m_ConnectionPoint != null)
                    {
                        int count = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < count; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        }
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
        }

        ~_DLFTextEvents_EventProvider()
        {
            ReleaseConnectionPoint();
        }
    }
}
