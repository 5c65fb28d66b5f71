using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

// Dispose calls Finalize() by name, so the teardown is a plain method of that name here.
#pragma warning disable CS0465

namespace BPINTERFACES81Lib
{
    // _IBPEngineExEvents: outgoing (source) interface; its IID is the one the event provider asks the
    // connection point container for.
    [ComImport, Guid("C3D6FDB2-4757-4EF2-A359-BFD0C3FA2C74"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _IBPEngineExEvents
    {
        /// <summary>
        /// The source raises each event through IDispatch by DispId. The DispIds, parameter order
        /// and parameter types must stay as the source defines them; the method names can change
        /// without the source noticing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void Error([In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In] int lErrorCode);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Warning([In, MarshalAs(UnmanagedType.BStr)] string bstrText);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void Info([In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In] int lInfoCode);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void EngineStarted();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void EngineStopped();

        /// <summary>
        /// The page arrives as a COM interface pointer wrapped for .NET.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void PageCreated([In, MarshalAs(UnmanagedType.Interface)] IBPPageEx pNewPage);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void DocumentCreated([In, MarshalAs(UnmanagedType.Interface)] IBPDocumentEx pNewDoc);

        /// <summary>
        /// The context comes as a VARIANT, because UnmanagedType.Struct on an object means VARIANT.
        /// It can hold any type the variant holds, and an empty variant arrives as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        void OnHelp([In] DialogExTypeEnum dialog, [In, MarshalAs(UnmanagedType.Struct)] object context);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void ObjectCreated([In, MarshalAs(UnmanagedType.BStr)] string bstrProgID);
    }

    /// <summary>
    /// Each handler delegate mirrors one interface method, parameter for parameter.
    /// ComVisible(false) keeps the delegates out of what COM sees.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IBPEngineExEvents_ErrorEventHandler(string bstrText, int lErrorCode);
    [ComVisible(false)]
    public delegate void _IBPEngineExEvents_WarningEventHandler(string bstrText);
    [ComVisible(false)]
    public delegate void _IBPEngineExEvents_InfoEventHandler(string bstrText, int lInfoCode);
    [ComVisible(false)]
    public delegate void _IBPEngineExEvents_EngineStartedEventHandler();
    [ComVisible(false)]
    public delegate void _IBPEngineExEvents_EngineStoppedEventHandler();
    [ComVisible(false)]
    public delegate void _IBPEngineExEvents_PageCreatedEventHandler(IBPPageEx pNewPage);
    [ComVisible(false)]
    public delegate void _IBPEngineExEvents_DocumentCreatedEventHandler(IBPDocumentEx pNewDoc);
    [ComVisible(false)]
    public delegate void _IBPEngineExEvents_OnHelpEventHandler(DialogExTypeEnum dialog, object context);
    [ComVisible(false)]
    public delegate void _IBPEngineExEvents_ObjectCreatedEventHandler(string bstrProgID);

    public sealed partial class _IBPEngineExEvents_SinkHelper : _IBPEngineExEvents
    {
        /// <summary>
        /// The cookie Advise returned for this sink. Unadvise needs exactly this value to
        /// disconnect it.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// One delegate field per event of the interface.
        /// </summary>
        public _IBPEngineExEvents_ErrorEventHandler m_ErrorDelegate;
        public _IBPEngineExEvents_WarningEventHandler m_WarningDelegate;
        public _IBPEngineExEvents_InfoEventHandler m_InfoDelegate;
        public _IBPEngineExEvents_EngineStartedEventHandler m_EngineStartedDelegate;
        public _IBPEngineExEvents_EngineStoppedEventHandler m_EngineStoppedDelegate;
        public _IBPEngineExEvents_PageCreatedEventHandler m_PageCreatedDelegate;
        public _IBPEngineExEvents_DocumentCreatedEventHandler m_DocumentCreatedDelegate;
        public _IBPEngineExEvents_OnHelpEventHandler m_OnHelpDelegate;
        public _IBPEngineExEvents_ObjectCreatedEventHandler m_ObjectCreatedDelegate;
    }

    internal sealed partial class _IBPEngineExEvents_EventProvider
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        // The teardown that Dispose runs: unadvises every sink still connected and releases
        // the connection point.
        private void Finalize()
        {
            // Taken before the try, so the Exit in finally runs only when the lock is held. The
            // lock is on the provider object itself.
            Monitor.Enter(this);
            try
            {
                // A null connection point means there is nothing to disconnect, and the sink list
                // is then not read.
                if (m_ConnectionPoint != null)
                {
                    // The count is read once. Whenever m_ConnectionPoint is set, the list must be
                    // non-null and hold only _IBPEngineExEvents_SinkHelper entries; otherwise the
                    // read or the cast throws.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPEngineExEvents_SinkHelper helper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Any exception ends the teardown at once and is swallowed by the catch
                        // below. The remaining sinks stay advised and the connection point is not
                        // released.
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    // This drops the runtime wrapper's reference. Once the wrapper's count reaches
                    // zero, any further call through it throws InvalidComObjectException.
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }

    // _IBPSessionEvents: outgoing (source) interface; its IID is the one the event provider asks the
    // connection point container for.
    [ComImport, Guid("2D2E90DC-3D52-4CD0-95A9-453CA551EC94"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _IBPSessionEvents
    {
        /// <summary>
        /// Each document and page arrives as an XML text in a BSTR. DispIds bind the events as for
        /// the engine events.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void BeginDocument([In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentXML);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void EndDocument([In, MarshalAs(UnmanagedType.BStr)] string bstrDocumentXML);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void UnidentifiedPage([In, MarshalAs(UnmanagedType.BStr)] string bstrPageXML);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void PageProcessed([In, MarshalAs(UnmanagedType.BStr)] string bstrPageXML);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void ProcessingStarted();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void ProcessingStopped();

        /// <summary>
        /// statusType arrives as its integer value, so BPStatusMessageType must number its members
        /// as the source does.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void OnStatusEvent([In] BPStatusMessageType statusType, [In, MarshalAs(UnmanagedType.BStr)] string item, [In, MarshalAs(UnmanagedType.BStr)] string message);
    }

    [ComVisible(false)]
    public delegate void _IBPSessionEvents_BeginDocumentEventHandler(string bstrDocumentXML);
    [ComVisible(false)]
    public delegate void _IBPSessionEvents_EndDocumentEventHandler(string bstrDocumentXML);
    [ComVisible(false)]
    public delegate void _IBPSessionEvents_UnidentifiedPageEventHandler(string bstrPageXML);
    [ComVisible(false)]
    public delegate void _IBPSessionEvents_PageProcessedEventHandler(string bstrPageXML);
    [ComVisible(false)]
    public delegate void _IBPSessionEvents_ProcessingStartedEventHandler();
    [ComVisible(false)]
    public delegate void _IBPSessionEvents_ProcessingStoppedEventHandler();
    [ComVisible(false)]
    public delegate void _IBPSessionEvents_OnStatusEventEventHandler(BPStatusMessageType statusType, string item, string message);

    public sealed partial class _IBPSessionEvents_SinkHelper : _IBPSessionEvents
    {
        public int m_dwCookie;
        public _IBPSessionEvents_BeginDocumentEventHandler m_BeginDocumentDelegate;
        public _IBPSessionEvents_EndDocumentEventHandler m_EndDocumentDelegate;
        public _IBPSessionEvents_UnidentifiedPageEventHandler m_UnidentifiedPageDelegate;
        public _IBPSessionEvents_PageProcessedEventHandler m_PageProcessedDelegate;
        public _IBPSessionEvents_ProcessingStartedEventHandler m_ProcessingStartedDelegate;
        public _IBPSessionEvents_ProcessingStoppedEventHandler m_ProcessingStoppedDelegate;
        public _IBPSessionEvents_OnStatusEventEventHandler m_OnStatusEventDelegate;
    }

    internal sealed partial class _IBPSessionEvents_EventProvider
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        // The teardown that Dispose runs: unadvises every sink still connected and releases
        // the connection point.
        private void Finalize()
        {
            // Same teardown as the engine-events provider: lock on the provider, and Unadvise
            // every cookie only when m_ConnectionPoint is set.
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPSessionEvents_SinkHelper helper = (_IBPSessionEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // The first Unadvise that throws stops the loop. The later sinks stay
                        // advised, and the swallowed exception also skips the release.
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
                Monitor.Exit(this);
            }
        }
    }

    // _IBPProcessExEvents: outgoing (source) interface; its IID is the one the event provider asks the
    // connection point container for.
    [ComImport, Guid("C190BF9C-4490-4B3E-AE1D-378E2C7BCF89"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _IBPProcessExEvents
    {
        /// <summary>
        /// The process name is the first parameter of every event here; SetProgress adds the
        /// progress value as an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void OnProcessStarted([In, MarshalAs(UnmanagedType.BStr)] string ProcessName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void OnProcessEnded([In, MarshalAs(UnmanagedType.BStr)] string ProcessName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void SetProgress([In, MarshalAs(UnmanagedType.BStr)] string ProcessName, [In] int lprogress);
    }

    [ComVisible(false)]
    public delegate void _IBPProcessExEvents_OnProcessStartedEventHandler(string ProcessName);
    [ComVisible(false)]
    public delegate void _IBPProcessExEvents_OnProcessEndedEventHandler(string ProcessName);
    [ComVisible(false)]
    public delegate void _IBPProcessExEvents_SetProgressEventHandler(string ProcessName, int lprogress);

    public sealed partial class _IBPProcessExEvents_SinkHelper : _IBPProcessExEvents
    {
        public int m_dwCookie;
        public _IBPProcessExEvents_OnProcessStartedEventHandler m_OnProcessStartedDelegate;
        public _IBPProcessExEvents_OnProcessEndedEventHandler m_OnProcessEndedDelegate;
        public _IBPProcessExEvents_SetProgressEventHandler m_SetProgressDelegate;
    }

    internal sealed partial class _IBPProcessExEvents_EventProvider
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        // The teardown that Dispose runs: unadvises every sink still connected and releases
        // the connection point.
        private void Finalize()
        {
            // Same teardown as above; the Enter comes before the try so that Exit only follows a
            // held lock.
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPProcessExEvents_SinkHelper helper = (_IBPProcessExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // The list must hold only _IBPProcessExEvents_SinkHelper entries; any
                        // other entry fails the cast and ends the teardown silently.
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
                Monitor.Exit(this);
            }
        }
    }

    // _IBPOutputProcessExEvents: outgoing (source) interface; its IID is the one the event provider asks the
    // connection point container for.
    [ComImport, Guid("ED6D0C0F-E549-427D-857F-37A0E95769C5"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _IBPOutputProcessExEvents
    {
        /// <summary>
        /// The document name comes first in every event. The number that follows is a page count in
        /// OnDocumentStarted and a page number in OnPageStored.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void OnDocumentStarted([In, MarshalAs(UnmanagedType.BStr)] string documentName, [In] int pageCount);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void OnDocumentStored([In, MarshalAs(UnmanagedType.BStr)] string documentName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void OnPageStored([In, MarshalAs(UnmanagedType.BStr)] string documentName, [In] int pageNumber);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void Error([In, MarshalAs(UnmanagedType.BStr)] string documentName, [In, MarshalAs(UnmanagedType.BStr)] string message, [In] int lErrorNumber);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void Warning([In, MarshalAs(UnmanagedType.BStr)] string documentName, [In, MarshalAs(UnmanagedType.BStr)] string message);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void Info([In, MarshalAs(UnmanagedType.BStr)] string documentName, [In, MarshalAs(UnmanagedType.BStr)] string message);
    }

    [ComVisible(false)]
    public delegate void _IBPOutputProcessExEvents_OnDocumentStartedEventHandler(string documentName, int pageCount);
    [ComVisible(false)]
    public delegate void _IBPOutputProcessExEvents_OnDocumentStoredEventHandler(string documentName);
    [ComVisible(false)]
    public delegate void _IBPOutputProcessExEvents_OnPageStoredEventHandler(string documentName, int pageNumber);
    [ComVisible(false)]
    public delegate void _IBPOutputProcessExEvents_ErrorEventHandler(string documentName, string message, int lErrorNumber);
    [ComVisible(false)]
    public delegate void _IBPOutputProcessExEvents_WarningEventHandler(string documentName, string message);
    [ComVisible(false)]
    public delegate void _IBPOutputProcessExEvents_InfoEventHandler(string documentName, string message);

    public sealed partial class _IBPOutputProcessExEvents_SinkHelper : _IBPOutputProcessExEvents
    {
        public int m_dwCookie;
        public _IBPOutputProcessExEvents_OnDocumentStartedEventHandler m_OnDocumentStartedDelegate;
        public _IBPOutputProcessExEvents_OnDocumentStoredEventHandler m_OnDocumentStoredDelegate;
        public _IBPOutputProcessExEvents_OnPageStoredEventHandler m_OnPageStoredDelegate;
        public _IBPOutputProcessExEvents_ErrorEventHandler m_ErrorDelegate;
        public _IBPOutputProcessExEvents_WarningEventHandler m_WarningDelegate;
        public _IBPOutputProcessExEvents_InfoEventHandler m_InfoDelegate;
    }

    internal sealed partial class _IBPOutputProcessExEvents_EventProvider
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        // The teardown that Dispose runs: unadvises every sink still connected and releases
        // the connection point.
        private void Finalize()
        {
            // Same teardown as above, under the provider's own lock.
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPOutputProcessExEvents_SinkHelper helper = (_IBPOutputProcessExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // A throwing Unadvise leaves the rest of the sinks advised and the
                        // connection point unreleased.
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
                Monitor.Exit(this);
            }
        }
    }

    // _IBPDocumentClassEvents: outgoing (source) interface; its IID is the one the event provider asks the
    // connection point container for.
    [ComImport, Guid("2A16B03D-3BF3-4222-BF33-D5ECC71B94C8"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _IBPDocumentClassEvents
    {
        /// <summary>
        /// The DispIds here differ from the engine events' Info, Error and Warning. Each interface
        /// is bound by its own IID and DispIds.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void Info([In, MarshalAs(UnmanagedType.BStr)] string bstrText);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void Error([In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In] int lErrorCode);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void Warning([In, MarshalAs(UnmanagedType.BStr)] string bstrText);
    }

    [ComVisible(false)]
    public delegate void _IBPDocumentClassEvents_InfoEventHandler(string bstrText);
    [ComVisible(false)]
    public delegate void _IBPDocumentClassEvents_ErrorEventHandler(string bstrText, int lErrorCode);
    [ComVisible(false)]
    public delegate void _IBPDocumentClassEvents_WarningEventHandler(string bstrText);

    public sealed partial class _IBPDocumentClassEvents_SinkHelper : _IBPDocumentClassEvents
    {
        public int m_dwCookie;
        public _IBPDocumentClassEvents_InfoEventHandler m_InfoDelegate;
        public _IBPDocumentClassEvents_ErrorEventHandler m_ErrorDelegate;
        public _IBPDocumentClassEvents_WarningEventHandler m_WarningDelegate;
    }

    internal sealed partial class _IBPDocumentClassEvents_EventProvider
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        // The teardown that Dispose runs: unadvises every sink still connected and releases
        // the connection point.
        private void Finalize()
        {
            // Same teardown as above, under the provider's own lock.
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPDocumentClassEvents_SinkHelper helper = (_IBPDocumentClassEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Cookies are unadvised in list order, and the first exception ends the
                        // loop.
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
                Monitor.Exit(this);
            }
        }
    }

    // _IBPZoneExEvents: outgoing (source) interface; its IID is the one the event provider asks the
    // connection point container for.
    [ComImport, Guid("19F01691-AE20-4C6A-82D0-99B49D41F32C"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _IBPZoneExEvents
    {
        /// <summary>
        /// Every event gives the old value first and then the new one; swapping the parameters
        /// swaps their meaning.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void OnLeftChanged([In] int nOldLeft, [In] int nNewLeft);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void OnTopChanged([In] int nOldTop, [In] int nNewTop);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void OnWidthChanged([In] int nOldWidth, [In] int nNewWidth);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void OnHeightChanged([In] int nOldHeight, [In] int nNewHeight);

        /// <summary>
        /// The units arrive as ZoneExUnitEnum integer values, so that enum must number its members
        /// as the source does.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void OnUnitsChanged([In] ZoneExUnitEnum eOldUnits, [In] ZoneExUnitEnum eNewUnits);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void OnNameChanged([In, MarshalAs(UnmanagedType.BStr)] string strOldName, [In, MarshalAs(UnmanagedType.BStr)] string strNewName);
    }

    [ComVisible(false)]
    public delegate void _IBPZoneExEvents_OnLeftChangedEventHandler(int nOldLeft, int nNewLeft);
    [ComVisible(false)]
    public delegate void _IBPZoneExEvents_OnTopChangedEventHandler(int nOldTop, int nNewTop);
    [ComVisible(false)]
    public delegate void _IBPZoneExEvents_OnWidthChangedEventHandler(int nOldWidth, int nNewWidth);
    [ComVisible(false)]
    public delegate void _IBPZoneExEvents_OnHeightChangedEventHandler(int nOldHeight, int nNewHeight);
    [ComVisible(false)]
    public delegate void _IBPZoneExEvents_OnUnitsChangedEventHandler(ZoneExUnitEnum eOldUnits, ZoneExUnitEnum eNewUnits);
    [ComVisible(false)]
    public delegate void _IBPZoneExEvents_OnNameChangedEventHandler(string strOldName, string strNewName);

    public sealed partial class _IBPZoneExEvents_SinkHelper : _IBPZoneExEvents
    {
        public int m_dwCookie;
        public _IBPZoneExEvents_OnLeftChangedEventHandler m_OnLeftChangedDelegate;
        public _IBPZoneExEvents_OnTopChangedEventHandler m_OnTopChangedDelegate;
        public _IBPZoneExEvents_OnWidthChangedEventHandler m_OnWidthChangedDelegate;
        public _IBPZoneExEvents_OnHeightChangedEventHandler m_OnHeightChangedDelegate;
        public _IBPZoneExEvents_OnUnitsChangedEventHandler m_OnUnitsChangedDelegate;
        public _IBPZoneExEvents_OnNameChangedEventHandler m_OnNameChangedDelegate;
    }

    internal sealed partial class _IBPZoneExEvents_EventProvider
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        // The teardown that Dispose runs: unadvises every sink still connected and releases
        // the connection point.
        private void Finalize()
        {
            // Same teardown as above, under the provider's own lock.
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPZoneExEvents_SinkHelper helper = (_IBPZoneExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // A throwing Unadvise leaves the rest of the sinks advised and the
                        // connection point unreleased.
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
                Monitor.Exit(this);
            }
        }
    }

    // _IBPZoneManagerEvents: outgoing (source) interface; its IID is the one the event provider asks the
    // connection point container for.
    [ComImport, Guid("313C0334-5EAB-42BC-87D9-3147A6CFF49C"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _IBPZoneManagerEvents
    {
        /// <summary>
        /// The zone arrives as a COM interface pointer wrapped for .NET.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void OnAddedZone([In, MarshalAs(UnmanagedType.Interface)] IBPZoneEx pZone);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void OnRemoveZone([In, MarshalAs(UnmanagedType.Interface)] IBPZoneEx pZone);
    }

    [ComVisible(false)]
    public delegate void _IBPZoneManagerEvents_OnAddedZoneEventHandler(IBPZoneEx pZone);
    [ComVisible(false)]
    public delegate void _IBPZoneManagerEvents_OnRemoveZoneEventHandler(IBPZoneEx pZone);

    public sealed partial class _IBPZoneManagerEvents_SinkHelper : _IBPZoneManagerEvents
    {
        public int m_dwCookie;
        public _IBPZoneManagerEvents_OnAddedZoneEventHandler m_OnAddedZoneDelegate;
        public _IBPZoneManagerEvents_OnRemoveZoneEventHandler m_OnRemoveZoneDelegate;
    }

    internal sealed partial class _IBPZoneManagerEvents_EventProvider
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        // The teardown that Dispose runs: unadvises every sink still connected and releases
        // the connection point.
        private void Finalize()
        {
            // Same teardown as above, under the provider's own lock.
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPZoneManagerEvents_SinkHelper helper = (_IBPZoneManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // A throwing Unadvise leaves the rest of the sinks advised and the
                        // connection point unreleased.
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
                Monitor.Exit(this);
            }
        }
    }

    // _IBPTokenEvents: outgoing (source) interface; its IID is the one the event provider asks the
    // connection point container for.
    [ComImport, Guid("42822652-2C6F-41E2-86B6-650229D62F2C"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _IBPTokenEvents
    {
        /// <summary>
        /// Both values arrive as BSTR strings. The column comes first and the data second.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void OnValueChanged([In, MarshalAs(UnmanagedType.BStr)] string varColumn, [In, MarshalAs(UnmanagedType.BStr)] string varData);
    }

    [ComVisible(false)]
    public delegate void _IBPTokenEvents_OnValueChangedEventHandler(string varColumn, string varData);

    public sealed partial class _IBPTokenEvents_SinkHelper : _IBPTokenEvents
    {
        public int m_dwCookie;
        public _IBPTokenEvents_OnValueChangedEventHandler m_OnValueChangedDelegate;
    }

    internal sealed partial class _IBPTokenEvents_EventProvider
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        // The teardown that Dispose runs: unadvises every sink still connected and releases
        // the connection point.
        private void Finalize()
        {
            // Same teardown as above, under the provider's own lock.
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPTokenEvents_SinkHelper helper = (_IBPTokenEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // A throwing Unadvise leaves the rest of the sinks advised and the
                        // connection point unreleased.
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
                Monitor.Exit(this);
            }
        }
    }
}
