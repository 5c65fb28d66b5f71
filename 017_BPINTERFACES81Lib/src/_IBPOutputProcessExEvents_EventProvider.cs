/*
 * Connects .NET delegates to COM events through the connection-point protocol. On the first
 * subscription, the container passed to the constructor is asked for the connection point of one
 * event interface. Each add method wraps its handler in a new sink helper, advises it and stores
 * the returned cookie; each remove method finds the matching helper, unadvises it by that cookie
 * and drops it. All six event pairs share the connection point and the helper list under a lock on
 * the provider, and both are released and nulled when the last helper goes, so the next add runs
 * Init again.
 */
namespace BPINTERFACES81Lib {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    
    
    internal sealed partial class _IBPOutputProcessExEvents_EventProvider : IDisposable {
        
        /// <summary>
        /// Called only from the add methods, under their lock, when m_ConnectionPoint is null; it
        /// binds the provider to the event interface and starts an empty helper list.
        /// </summary>
        private void Init() {
            IConnectionPoint tmpIConnectionPoint = null;
            // The sixteen bytes go through the Guid byte-array constructor to form the interface
            // identifier that is passed to FindConnectionPoint.
            Guid tmpIID = new Guid(new byte[] {
                        15,
                        12,
                        109,
                        237,
                        73,
                        229,
                        125,
                        66,
                        133,
                        127,
                        55,
                        160,
                        233,
                        87,
                        105,
                        197});
            // This FindConnectionPoint signature reports a failing HRESULT as an exception, so the
            // assignment below is skipped and m_ConnectionPoint stays null; the next add then
            // tries Init again.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpIConnectionPoint);
            m_ConnectionPoint = ((IConnectionPoint)(tmpIConnectionPoint));
            // The list is replaced only here, so helpers from an earlier subscription round cannot
            // carry over once the old list has been nulled by the last removal.
            m_aEventSinkHelpers = new ArrayList();
        }
        
        /// <summary>
        /// Each call opens its own COM connection, so three subscribed handlers mean three Advise
        /// cookies and three helpers in the list.
        /// </summary>
        public void add_OnDocumentStarted(_IBPOutputProcessExEvents_OnDocumentStartedEventHandler handler) {
            // Locking on the provider keeps Init, Advise and the list update together, so a
            // concurrent remove never sees a helper without its cookie.
            lock (this) {
                // This is true before the first subscription and again after the last handler of
                // any event has been removed.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPOutputProcessExEvents_SinkHelper tmpSink = new _IBPOutputProcessExEvents_SinkHelper();
                int tmpCookie = 0;
                // The cookie returned here is the only key Unadvise accepts later. If Advise
                // throws, the helper is never added to the list.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // Only this delegate field is set on the helper, so the remove methods for the
                // other five events, which test their own field for null, pass over it.
                tmpSink.m_OnDocumentStartedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// Removing a handler that was never added, or removing when the list is null, changes
        /// nothing and raises nothing.
        /// </summary>
        public void remove_OnDocumentStarted(_IBPOutputProcessExEvents_OnDocumentStartedEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    // The count is read once before the loop; this is safe because the loop breaks
                    // right after RemoveAt, so the shrinking list is never indexed again.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPOutputProcessExEvents_SinkHelper tmpHelper = ((_IBPOutputProcessExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Delegate Equals compares target and method. If the same handler was
                        // added twice, each call removes only the first matching helper, so it
                        // takes two calls to remove both.
                        if (((tmpHelper.m_OnDocumentStartedDelegate != null) 
                                    && tmpHelper.m_OnDocumentStartedDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // The helper is taken out of the list before Unadvise, using the
                            // cookie recorded at add time.
                            m_ConnectionPoint.Unadvise(tmpHelper.m_dwCookie);
                            // The count is the size before removal. For example, with 3 helpers
                            // and a match at index 1, two remain and the connection stays open;
                            // with 1 helper the list becomes empty, so the connection point is
                            // released.
                            if ((count == 1)) {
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
        
        /// <summary>
        /// This follows the same per-handler Advise pattern as add_OnDocumentStarted, filling only
        /// the document-stored delegate field that remove_OnDocumentStored searches for.
        /// </summary>
        public void add_OnDocumentStored(_IBPOutputProcessExEvents_OnDocumentStoredEventHandler handler) {
            lock (this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPOutputProcessExEvents_SinkHelper tmpSink = new _IBPOutputProcessExEvents_SinkHelper();
                int tmpCookie = 0;
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                tmpSink.m_OnDocumentStoredDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// This looks only at helpers whose document-stored field is set; helpers created for other
        /// events fail the null check and are skipped.
        /// </summary>
        public void remove_OnDocumentStored(_IBPOutputProcessExEvents_OnDocumentStoredEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPOutputProcessExEvents_SinkHelper tmpHelper = ((_IBPOutputProcessExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpHelper.m_OnDocumentStoredDelegate != null) 
                                    && tmpHelper.m_OnDocumentStoredDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpHelper.m_dwCookie);
                            // When this was the sole helper of any event kind, the shared
                            // connection point is released here, not just this event's
                            // subscription.
                            if ((count == 1)) {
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
        
        /// <summary>
        /// This gives the page-stored event its own helper and cookie, even if helpers for other
        /// events already share the same connection point.
        /// </summary>
        public void add_OnPageStored(_IBPOutputProcessExEvents_OnPageStoredEventHandler handler) {
            lock (this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPOutputProcessExEvents_SinkHelper tmpSink = new _IBPOutputProcessExEvents_SinkHelper();
                int tmpCookie = 0;
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                tmpSink.m_OnPageStoredDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// This matches on the page-stored field alone; the first equal delegate is unadvised, and
        /// the loop then stops.
        /// </summary>
        public void remove_OnPageStored(_IBPOutputProcessExEvents_OnPageStoredEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPOutputProcessExEvents_SinkHelper tmpHelper = ((_IBPOutputProcessExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpHelper.m_OnPageStoredDelegate != null) 
                                    && tmpHelper.m_OnPageStoredDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpHelper.m_dwCookie);
                            if ((count == 1)) {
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
        
        /// <summary>
        /// The error handler is stored on a new helper; any exception from Advise leaves the list
        /// unchanged.
        /// </summary>
        public void add_Error(_IBPOutputProcessExEvents_ErrorEventHandler handler) {
            lock (this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPOutputProcessExEvents_SinkHelper tmpSink = new _IBPOutputProcessExEvents_SinkHelper();
                int tmpCookie = 0;
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                tmpSink.m_ErrorDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// This removes one error subscription per call. The connection point is dropped only when
        /// the list held exactly that one helper.
        /// </summary>
        public void remove_Error(_IBPOutputProcessExEvents_ErrorEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPOutputProcessExEvents_SinkHelper tmpHelper = ((_IBPOutputProcessExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpHelper.m_ErrorDelegate != null) 
                                    && tmpHelper.m_ErrorDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpHelper.m_dwCookie);
                            if ((count == 1)) {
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
        
        /// <summary>
        /// This builds a warning subscription the same way; a connection point released by an
        /// earlier last removal is rebuilt first by Init.
        /// </summary>
        public void add_Warning(_IBPOutputProcessExEvents_WarningEventHandler handler) {
            lock (this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPOutputProcessExEvents_SinkHelper tmpSink = new _IBPOutputProcessExEvents_SinkHelper();
                int tmpCookie = 0;
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                tmpSink.m_WarningDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// This searches for the warning delegate; an unmatched handler leaves every helper and the
        /// connection untouched.
        /// </summary>
        public void remove_Warning(_IBPOutputProcessExEvents_WarningEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPOutputProcessExEvents_SinkHelper tmpHelper = ((_IBPOutputProcessExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpHelper.m_WarningDelegate != null) 
                                    && tmpHelper.m_WarningDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpHelper.m_dwCookie);
                            if ((count == 1)) {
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
        
        /// <summary>
        /// The info handler gets its own sink helper, so removing it later leaves helpers for other
        /// events advised.
        /// </summary>
        public void add_Info(_IBPOutputProcessExEvents_InfoEventHandler handler) {
            lock (this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPOutputProcessExEvents_SinkHelper tmpSink = new _IBPOutputProcessExEvents_SinkHelper();
                int tmpCookie = 0;
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                tmpSink.m_InfoDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// This is the last of the six remove methods; like the others, it nulls the shared list
        /// only when removing the final remaining helper.
        /// </summary>
        public void remove_Info(_IBPOutputProcessExEvents_InfoEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPOutputProcessExEvents_SinkHelper tmpHelper = ((_IBPOutputProcessExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpHelper.m_InfoDelegate != null) 
                                    && tmpHelper.m_InfoDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpHelper.m_dwCookie);
                            if ((count == 1)) {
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

        /// <summary>
        /// The cast to IConnectionPointContainer fails at construction if the object lacks that
        /// interface, but no COM connection is opened until the first add.
        /// </summary>
        public _IBPOutputProcessExEvents_EventProvider(object container) {
            m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Finalize runs the cleanup, and SuppressFinalize then stops the garbage collector from
        /// running that cleanup a second time.
        /// </summary>
        public void Dispose() {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
