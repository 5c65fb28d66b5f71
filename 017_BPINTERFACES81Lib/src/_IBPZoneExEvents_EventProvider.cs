/*
 * Subscribes .NET handlers to six change events of a COM object through the connection-point
 * protocol. The object given to the constructor acts as a connection-point container and is asked,
 * on first use, for the point of one event interface. Every add creates a sink helper that holds
 * one delegate, advises it and keeps the returned cookie in a shared list. Every remove unadvises
 * the first helper with an equal delegate. Both the shared connection point and the list are
 * guarded by a lock on the provider and reset to null after the last removal, which makes the next
 * add call Init again.
 */
namespace BPINTERFACES81Lib {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    
    
    internal sealed partial class _IBPZoneExEvents_EventProvider : IDisposable {
        
        /// <summary>
        /// This runs lazily inside an add method's lock, never from the constructor, so a provider
        /// with no subscribers holds no connection point.
        /// </summary>
        private void Init() {
            IConnectionPoint tmpIConnectionPoint = null;
            // These bytes are fed to the Guid byte-array constructor to form the interface
            // identifier asked of the container.
            Guid tmpIID = new Guid(new byte[] {
                        145,
                        22,
                        240,
                        25,
                        32,
                        174,
                        106,
                        76,
                        130,
                        208,
                        153,
                        180,
                        157,
                        65,
                        243,
                        44});
            // If the container has no point for this interface, the call throws before
            // m_ConnectionPoint is set, so no half-initialized state is left.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpIConnectionPoint);
            m_ConnectionPoint = ((IConnectionPoint)(tmpIConnectionPoint));
            // A new empty list matches the fresh connection point; the two are created together
            // here and nulled together in the remove methods.
            m_aEventSinkHelpers = new ArrayList();
        }
        
        /// <summary>
        /// One handler yields one helper and one Advise call; subscribing N handlers opens N
        /// connections on the same point.
        /// </summary>
        public void add_OnLeftChanged(_IBPZoneExEvents_OnLeftChangedEventHandler handler) {
            lock (this) {
                // The connection point is null both before any subscription and after a removal
                // has emptied the list.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPZoneExEvents_SinkHelper tmpSink = new _IBPZoneExEvents_SinkHelper();
                int tmpCookie = 0;
                // Advise is done before the delegate is stored, so the helper enters the list only
                // when the source has accepted it.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // Only this event's delegate field is set, so the null checks in the other remove
                // methods never match this helper.
                tmpSink.m_OnLeftChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// Nothing happens if the list is null or no helper holds an equal left-changed delegate.
        /// </summary>
        public void remove_OnLeftChanged(_IBPZoneExEvents_OnLeftChangedEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    // The count is read once; RemoveAt is always followed by break, so no later
                    // index is taken from the shortened list.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPZoneExEvents_SinkHelper tmpHelper = ((_IBPZoneExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Equals is delegate equality on target and method, and only the first
                        // match goes, so a handler added twice needs two removals.
                        if (((tmpHelper.m_OnLeftChangedDelegate != null) 
                                    && tmpHelper.m_OnLeftChangedDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // The cookie recorded at add time identifies exactly this helper's
                            // connection to the source.
                            m_ConnectionPoint.Unadvise(tmpHelper.m_dwCookie);
                            // The count is the size before RemoveAt, so 1 means the list is now
                            // empty. For example, with 2 helpers one stays advised and the point
                            // is kept; with 1 the point is released.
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
        /// This repeats the add pattern for the top-changed event, storing the handler in its own
        /// field.
        /// </summary>
        public void add_OnTopChanged(_IBPZoneExEvents_OnTopChangedEventHandler handler) {
            lock (this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPZoneExEvents_SinkHelper tmpSink = new _IBPZoneExEvents_SinkHelper();
                int tmpCookie = 0;
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                tmpSink.m_OnTopChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// This scans for the top-changed field only; helpers for left, width or other events are
        /// passed over.
        /// </summary>
        public void remove_OnTopChanged(_IBPZoneExEvents_OnTopChangedEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPZoneExEvents_SinkHelper tmpHelper = ((_IBPZoneExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpHelper.m_OnTopChangedDelegate != null) 
                                    && tmpHelper.m_OnTopChangedDelegate.Equals(handler))) {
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
        /// This gives width-changed subscribers their own cookie, so removing one never unadvises
        /// another event's handler.
        /// </summary>
        public void add_OnWidthChanged(_IBPZoneExEvents_OnWidthChangedEventHandler handler) {
            lock (this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPZoneExEvents_SinkHelper tmpSink = new _IBPZoneExEvents_SinkHelper();
                int tmpCookie = 0;
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                tmpSink.m_OnWidthChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// After a width-changed handler is removed, the whole connection is released only if no
        /// helper of any event remains.
        /// </summary>
        public void remove_OnWidthChanged(_IBPZoneExEvents_OnWidthChangedEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPZoneExEvents_SinkHelper tmpHelper = ((_IBPZoneExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpHelper.m_OnWidthChangedDelegate != null) 
                                    && tmpHelper.m_OnWidthChangedDelegate.Equals(handler))) {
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
        /// This advises a new helper for height changes, rebuilding the connection point through
        /// Init if an earlier removal nulled it.
        /// </summary>
        public void add_OnHeightChanged(_IBPZoneExEvents_OnHeightChangedEventHandler handler) {
            lock (this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPZoneExEvents_SinkHelper tmpSink = new _IBPZoneExEvents_SinkHelper();
                int tmpCookie = 0;
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                tmpSink.m_OnHeightChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// An unmatched height-changed handler leaves the list and connection point as they are.
        /// </summary>
        public void remove_OnHeightChanged(_IBPZoneExEvents_OnHeightChangedEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPZoneExEvents_SinkHelper tmpHelper = ((_IBPZoneExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpHelper.m_OnHeightChangedDelegate != null) 
                                    && tmpHelper.m_OnHeightChangedDelegate.Equals(handler))) {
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
        /// The units-changed handler is attached to a new helper after Advise succeeds.
        /// </summary>
        public void add_OnUnitsChanged(_IBPZoneExEvents_OnUnitsChangedEventHandler handler) {
            lock (this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPZoneExEvents_SinkHelper tmpSink = new _IBPZoneExEvents_SinkHelper();
                int tmpCookie = 0;
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                tmpSink.m_OnUnitsChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// This removes the first helper whose units-changed delegate equals the argument, then
        /// stops searching.
        /// </summary>
        public void remove_OnUnitsChanged(_IBPZoneExEvents_OnUnitsChangedEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPZoneExEvents_SinkHelper tmpHelper = ((_IBPZoneExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpHelper.m_OnUnitsChangedDelegate != null) 
                                    && tmpHelper.m_OnUnitsChangedDelegate.Equals(handler))) {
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
        /// This follows the same per-handler subscription as the other add methods, storing the
        /// handler in the name-changed delegate field.
        /// </summary>
        public void add_OnNameChanged(_IBPZoneExEvents_OnNameChangedEventHandler handler) {
            lock (this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPZoneExEvents_SinkHelper tmpSink = new _IBPZoneExEvents_SinkHelper();
                int tmpCookie = 0;
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                tmpSink.m_OnNameChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
        }
        
        /// <summary>
        /// Like the other remove methods, this releases the shared point and list when it removes
        /// the final helper.
        /// </summary>
        public void remove_OnNameChanged(_IBPZoneExEvents_OnNameChangedEventHandler handler) {
            lock (this) {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPZoneExEvents_SinkHelper tmpHelper = ((_IBPZoneExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpHelper.m_OnNameChangedDelegate != null) 
                                    && tmpHelper.m_OnNameChangedDelegate.Equals(handler))) {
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
        /// The constructor only stores the container; a failed cast throws here, and finding the
        /// connection point is left to the first add.
        /// </summary>
        public _IBPZoneExEvents_EventProvider(object container) {
            m_ConnectionPointContainer = ((IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Finalize runs the release logic directly, and SuppressFinalize keeps the garbage
        /// collector from repeating it.
        /// </summary>
        public void Dispose() {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
