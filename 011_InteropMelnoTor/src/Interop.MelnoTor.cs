/*
 * Bridges a COM object's outgoing event interface to .NET events. The provider takes an object
 * that exposes connection points. The first time any handler is added, it looks up one connection
 * point. Each added handler gets its own sink helper, registered with Advise and kept in a shared
 * list together with the cookie that Advise returned. When the COM object fires a callback on a
 * sink, the matching method on that helper calls its one stored delegate. Removing a handler
 * unregisters its helper, and removing the last one releases the connection point, so the next add
 * starts over.
 */
namespace Interop.MelnoTor {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;

    /// <summary>
    /// Sink object handed to the connection point. COM calls the _DLFTextEvents methods on it.
    /// Because ClassInterfaceType.None is set, COM sees the class only through that interface. Each
    /// instance is built for a single subscription, so at most one of its delegate fields is set by
    /// the provider.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DLFTextEvents_SinkHelper: _DLFTextEvents
    {
        /// <summary>
        /// Cookie returned by IConnectionPoint.Advise when this helper was registered. The provider
        /// passes it back to Unadvise to detach exactly this sink.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// One field per callback of the event interface. The provider fills in only the field for
        /// the event being subscribed and leaves the rest null.
        /// </summary>
        public _DLFTextEvents_TextModeChangeEventHandler m_TextModeChangeDelegate;

        public _DLFTextEvents_TextModeRequestEventHandler m_TextModeRequestDelegate;

        public _DLFTextEvents_TextEditingEventHandler m_TextEditingDelegate;

        public _DLFTextEvents_ContextSelectionEventHandler m_ContextSelectionDelegate;

        public _DLFTextEvents_NewAnnotationEventHandler m_NewAnnotationDelegate;

        public _DLFTextEvents_DeleteAnnotationRequestEventHandler m_DeleteAnnotationRequestDelegate;

        public _DLFTextEvents_AnnotationColorRequestEventHandler m_AnnotationColorRequestDelegate;

        public _DLFTextEvents_FontRequestEventHandler m_FontRequestDelegate;

        public _DLFTextEvents_TextFindResultEventHandler m_TextFindResultDelegate;

        public _DLFTextEvents_CriticalErrorEventHandler m_CriticalErrorDelegate;

        public _DLFTextEvents_AnnotationSelectedEventHandler m_AnnotationSelectedDelegate;

        /// <summary>
        /// Every callback method follows this shape: if the delegate is set, forward the arguments
        /// unchanged, otherwise do nothing. A sink subscribed for a different event therefore
        /// ignores this call, even though COM delivers it to every advised sink.
        /// </summary>
        public void TextModeChange(uint mode)
        {
            if (m_TextModeChangeDelegate != null)
                m_TextModeChangeDelegate(mode);
        }

        public void TextModeRequest(uint mode)
        {
            if (m_TextModeRequestDelegate != null)
                m_TextModeRequestDelegate(mode);
        }

        public void TextEditing(bool editing)
        {
            if (m_TextEditingDelegate != null)
                m_TextEditingDelegate(editing);
        }

        public void ContextSelection(int selection)
        {
            if (m_ContextSelectionDelegate != null)
                m_ContextSelectionDelegate(selection);
        }

        /// <summary>
        /// Forwards all five values in the order they were received. The handler sees the same
        /// annotation id, colour, start and end positions and flag that the COM object sent.
        /// </summary>
        public void NewAnnotation(int annotationId, uint color, int startPosition, int endPosition, bool flag)
        {
            if (m_NewAnnotationDelegate != null)
                m_NewAnnotationDelegate(annotationId, color, startPosition, endPosition, flag);
        }

        public void DeleteAnnotationRequest(int annotationId, bool confirm)
        {
            if (m_DeleteAnnotationRequestDelegate != null)
                m_DeleteAnnotationRequestDelegate(annotationId, confirm);
        }

        public void AnnotationColorRequest(int annotationId, uint color)
        {
            if (m_AnnotationColorRequestDelegate != null)
                m_AnnotationColorRequestDelegate(annotationId, color);
        }

        /// <summary>
        /// Takes no arguments, so the handler is only told that the callback happened.
        /// </summary>
        public void FontRequest()
        {
            if (m_FontRequestDelegate != null)
                m_FontRequestDelegate();
        }

        /// <summary>
        /// Passes the search id along with the found flag and the two positions, so a handler can
        /// match the result to the request it made. The positions are forwarded exactly as they
        /// arrive, whether or not found is true.
        /// </summary>
        public void TextFindResult(uint searchId, bool found, int startPosition, int endPosition)
        {
            if (m_TextFindResultDelegate != null)
                m_TextFindResultDelegate(searchId, found, startPosition, endPosition);
        }

        public void CriticalError(int errorCode)
        {
            if (m_CriticalErrorDelegate != null)
                m_CriticalErrorDelegate(errorCode);
        }

        public void AnnotationSelected(int annotationId)
        {
            if (m_AnnotationSelectedDelegate != null)
                m_AnnotationSelectedDelegate(annotationId);
        }

        /// <summary>
        /// Internal, so instances are made by the provider's add accessors inside this assembly.
        /// The cookie starts at zero and every delegate starts null until the provider sets one
        /// after Advise.
        /// </summary>
        internal _DLFTextEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_TextModeChangeDelegate = null;
            m_TextModeRequestDelegate = null;
            m_TextEditingDelegate = null;
            m_ContextSelectionDelegate = null;
            m_NewAnnotationDelegate = null;
            m_DeleteAnnotationRequestDelegate = null;
            m_AnnotationColorRequestDelegate = null;
            m_FontRequestDelegate = null;
            m_TextFindResultDelegate = null;
            m_CriticalErrorDelegate = null;
            m_AnnotationSelectedDelegate = null;
        }
    }

    internal sealed partial class _DLFTextEvents_EventProvider: _DLFTextEvents_Event, IDisposable
    {
        /// <summary>
        /// Supplied by the constructor. Only Init reads it, to find the connection point.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per active subscription. It is null both before the first add and
        /// after the last subscription is removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Non-null while at least one subscription exists. Each add accessor checks it for null to
        /// decide whether Init must run first.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Lazily attaches to the container. It is called only from an add accessor, under the
        /// lock, when no connection point is held. Besides finding the connection point, it also
        /// starts a fresh, empty helper list.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tmp;
            // Identifier of the outgoing event interface. It is built from a fixed byte array and
            // passed by reference, as FindConnectionPoint requires.
            Guid _marshaled__DLFTextEvents_GUID = new Guid(new byte[] { 158, 45, 254, 9, 199, 130, 156, 71, 139, 168, 20, 58, 99, 212, 165, 200 });
            // Asks the container for the connection point of that interface. If the container has
            // none, the call fails here and no list is created.
            m_ConnectionPointContainer.FindConnectionPoint(ref _marshaled__DLFTextEvents_GUID, out tmp);
            m_ConnectionPoint = tmp;
            // Replaces any previous list, which is null whenever Init runs because the last
            // removal clears both fields together.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Subscribing registers a new sink with the COM object. Two handlers therefore mean two
        /// Advise calls and two cookies, not one shared sink.
        /// </summary>
        public event _DLFTextEvents_TextModeChangeEventHandler TextModeChange
        {
            add
            {
                // Locks the provider itself, so add and remove on all eleven events are serialised
                // against each other. This keeps the list and the connection point consistent.
                lock (this)
                {
                    // The first add on any event triggers Init. Later adds reuse the connection
                    // point already held.
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    // The helper is advised before its delegate is stored. A callback that reaches
                    // it before the next lines finds the field still null and is ignored.
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_TextModeChangeDelegate = value;
                    // The list entry is what lets remove find the cookie again later.
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    // A null list means nothing is subscribed, so removing a handler that was
                    // never added, or was already removed, does nothing.
                    if (m_aEventSinkHelpers != null)
                    {
                        // The count is read once. The loop never runs past a removal because it
                        // breaks immediately after RemoveAt.
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            // Delegate equality compares target and method, so an equivalent
                            // delegate instance removes the subscription. Helpers for other events
                            // have this field null and are skipped.
                            if (helper.m_TextModeChangeDelegate != null && helper.m_TextModeChangeDelegate.Equals(value))
                            {
                                // The helper leaves the list before Unadvise runs. The cookie
                                // stays readable from the local variable.
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // len is the count before removal, so 1 means the list is now
                                // empty. Example: with three helpers (two TextModeChange, one
                                // FontRequest), removing FontRequest sees len 3 and keeps the
                                // connection point, while the final removal sees len 1 and
                                // releases it.
                                if (len == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // Only the first matching helper goes. A handler added twice needs
                                // two removes, and each remove unadvises one cookie.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same subscription scheme as TextModeChange. The only difference is that the sink's
        /// TextModeRequest delegate is the one stored and matched.
        /// </summary>
        public event _DLFTextEvents_TextModeRequestEventHandler TextModeRequest
        {
            add
            {
                lock (this)
                {
                    // Shares the single connection point with every other event. Whichever event
                    // subscribes first creates it.
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_TextModeRequestDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (helper.m_TextModeRequestDelegate != null && helper.m_TextModeRequestDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                // Unadvise uses the cookie saved at add time. Each helper was
                                // advised separately, so only this sink stops receiving callbacks.
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (len == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscription for TextEditing callbacks. Each add creates one helper carrying the bool
        /// handler.
        /// </summary>
        public event _DLFTextEvents_TextEditingEventHandler TextEditing
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_TextEditingDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            // Matches only helpers whose TextEditing delegate is set. An identical
                            // delegate object added to another event lives in a different field
                            // and does not match here.
                            if (helper.m_TextEditingDelegate != null && helper.m_TextEditingDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (len == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscription for ContextSelection, following the same advise-per-handler pattern.
        /// </summary>
        public event _DLFTextEvents_ContextSelectionEventHandler ContextSelection
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_ContextSelectionDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (helper.m_ContextSelectionDelegate != null && helper.m_ContextSelectionDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (len == 1)
                                {
                                    // Releases the runtime wrapper for the connection point once
                                    // no sink is left. Clearing both fields afterwards makes the
                                    // next add run Init again.
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscription for NewAnnotation. The helper forwards all five callback arguments to the
        /// stored handler.
        /// </summary>
        public event _DLFTextEvents_NewAnnotationEventHandler NewAnnotation
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_NewAnnotationDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            // The match uses the NewAnnotation field only. A handler that is not
                            // found leaves the list and the connection point untouched.
                            if (helper.m_NewAnnotationDelegate != null && helper.m_NewAnnotationDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (len == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscription for DeleteAnnotationRequest. Each handler is advised on its own and tracked
        /// by its own cookie.
        /// </summary>
        public event _DLFTextEvents_DeleteAnnotationRequestEventHandler DeleteAnnotationRequest
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_DeleteAnnotationRequestDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (helper.m_DeleteAnnotationRequestDelegate != null && helper.m_DeleteAnnotationRequestDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (len == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscription for AnnotationColorRequest, using the same lock, lazy Init and per-handler
        /// cookie as the other events.
        /// </summary>
        public event _DLFTextEvents_AnnotationColorRequestEventHandler AnnotationColorRequest
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_AnnotationColorRequestDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (helper.m_AnnotationColorRequestDelegate != null && helper.m_AnnotationColorRequestDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (len == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // Setting the list to null here is what the null check at the
                                    // top of each remove relies on.
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscription for the argument-less FontRequest callback.
        /// </summary>
        public event _DLFTextEvents_FontRequestEventHandler FontRequest
        {
            add
            {
                lock (this)
                {
                    // Runs Init if this is the first subscription of any kind, or the first one
                    // since the last handler was removed.
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_FontRequestDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (helper.m_FontRequestDelegate != null && helper.m_FontRequestDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (len == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscription for TextFindResult. The handler receives the search id, found flag and both
        /// positions.
        /// </summary>
        public event _DLFTextEvents_TextFindResultEventHandler TextFindResult
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_TextFindResultDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (helper.m_TextFindResultDelegate != null && helper.m_TextFindResultDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (len == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscription for CriticalError. The handler receives the integer code exactly as the COM
        /// object passes it.
        /// </summary>
        public event _DLFTextEvents_CriticalErrorEventHandler CriticalError
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_CriticalErrorDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (helper.m_CriticalErrorDelegate != null && helper.m_CriticalErrorDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Uses the same last-one-out test as every other remove. The
                                // connection point is kept while any handler on any event remains.
                                if (len == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscription for AnnotationSelected, the last callback of the interface, added and
        /// removed in the same way as the other ten.
        /// </summary>
        public event _DLFTextEvents_AnnotationSelectedEventHandler AnnotationSelected
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null) Init();
                    _DLFTextEvents_SinkHelper helper = new _DLFTextEvents_SinkHelper();
                    int cookie;
                    m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_AnnotationSelectedDelegate = value;
                    m_aEventSinkHelpers.Add(helper);
                }
            }
            remove
            {
                lock (this)
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        int len = m_aEventSinkHelpers.Count;
                        for (int i = 0; i < len; i++)
                        {
                            _DLFTextEvents_SinkHelper helper = (_DLFTextEvents_SinkHelper)m_aEventSinkHelpers[i];
                            if (helper.m_AnnotationSelectedDelegate != null && helper.m_AnnotationSelectedDelegate.Equals(value))
                            {
                                m_aEventSinkHelpers.RemoveAt(i);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (len == 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The cast fails at construction if the object does not implement
        /// IConnectionPointContainer. Nothing is looked up yet, because Init waits for the first
        /// add.
        /// </summary>
        public _DLFTextEvents_EventProvider(Object container)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        /// <summary>
        /// Calls ReleaseConnectionPoint, then GC.SuppressFinalize, so the runtime skips finalizing
        /// this object after it has been disposed.
        /// </summary>
        public void Dispose()
        {
            ReleaseConnectionPoint();
            System.GC.SuppressFinalize(this);
        }
    }

}
