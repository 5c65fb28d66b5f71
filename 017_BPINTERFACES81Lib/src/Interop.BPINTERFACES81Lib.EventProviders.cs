#pragma warning disable 1591

namespace BPINTERFACES81Lib {
    
    
    /// <summary>
    ///The _IBPDocumentClassEvents_EventProvider class implements the strongly typed
    ///connection points for the _IBPDocumentClassEvents source interface.
    ///</summary>
    internal sealed partial class _IBPDocumentClassEvents_EventProvider : System.IDisposable
    {
        /// <summary>
        /// Looks up the connection point for the source interface and creates the empty sink list.
        /// The add methods call it only while m_ConnectionPoint is null, so the event source sees
        /// no COM call until the first handler is attached. It runs again after the last handler
        /// has been removed.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempIConnectionPoint = null;
            System.Guid CLSID__IBPDocumentClassEvents = new System.Guid(@"2a16b03d-3bf3-4222-bf33-d5ecc71b94c8");
            // The GUID names the source interface whose connection point is wanted. If the
            // container does not expose it, the call throws, m_ConnectionPoint stays null and no
            // list is created, so a later add repeats the lookup.
            m_ConnectionPointContainer.FindConnectionPoint(ref CLSID__IBPDocumentClassEvents, out tempIConnectionPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempIConnectionPoint));
            // The list is only ever created together with the connection point. Both fields are
            // null or both are set, and the remove methods read a null list as nothing advised.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPDocumentClassEvents_InfoEventHandler event handler in a _IBPDocumentClassEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_Info(_IBPDocumentClassEvents_InfoEventHandler eventHandler)
        {
            // Every add and remove on this provider locks the same instance. Changes to the shared
            // sink list and to the connection point are serialized across Info, Error and Warning.
            System.Threading.Monitor.Enter(this);
            try {
                // True on the first add, and again after the last handler of any event has been
                // removed.
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                // Each handler gets its own sink and its own Advise connection, even when another
                // handler for the same event is already attached. Only this event's delegate field
                // is assigned on the new sink.
                _IBPDocumentClassEvents_SinkHelper sinkHelper = new _IBPDocumentClassEvents_SinkHelper();
                int cookie = 0;
                // Advise comes before the sink is recorded. If it throws, the sink is never listed
                // and no cookie has to be undone.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // The cookie identifies this one connection. Remove passes it back to Unadvise to
                // detach exactly this sink.
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_InfoDelegate = eventHandler;
                // Adding the same handler twice creates two sinks, so it runs twice per event
                // until it has been removed twice.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                // Exit sits in finally so that an exception from Init or Advise does not leave the
                // provider locked for every later add and remove.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPDocumentClassEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPDocumentClassEvents_InfoEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_Info(_IBPDocumentClassEvents_InfoEventHandler eventHandler)
        {
            // Removing before any add, or after everything has been removed, finds a null list and
            // does nothing.
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    // Count is read once before the loop. The break after RemoveAt is what keeps
                    // this old bound from being used on the shortened list.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPDocumentClassEvents_SinkHelper sinkHelper = ((_IBPDocumentClassEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Delegate.Equals matches on type, target and method. A newly built
                        // delegate for the same method and object therefore finds the sink that
                        // was added with an earlier instance. A null handler never matches. Only
                        // sinks whose Info field is set are candidates, so sinks holding handlers
                        // for other events are left in place.
                        if ((((sinkHelper.m_InfoDelegate != null) 
                                    && sinkHelper.m_InfoDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Detaches exactly the connection that the add method made for this
                            // sink.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // count was read before RemoveAt, so 1 means the sink just removed was
                            // the last one for any event of this provider, not only the last Info
                            // handler.
                            if ((count == 1)) {
                                // With no sinks left, the connection point is released and both
                                // fields are cleared together, so the next add calls Init and
                                // looks it up again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Only the first matching sink is removed per call, so one remove
                            // undoes one add when the same handler was added more than once.
                            // Leaving the loop here is also required: RemoveAt shifts later
                            // entries down while count keeps its old value, so going on would skip
                            // an entry and could index past the end of the shorter list.
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPDocumentClassEvents_ErrorEventHandler event handler in a _IBPDocumentClassEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_Error(_IBPDocumentClassEvents_ErrorEventHandler eventHandler)
        {
            // Same steps as add_Info: Init when nothing is advised, then one sink and one Advise
            // cookie per handler, recorded only after Advise succeeds.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPDocumentClassEvents_SinkHelper sinkHelper = new _IBPDocumentClassEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only the Error field is set, so this sink is matched only by remove_Error.
                sinkHelper.m_ErrorDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPDocumentClassEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPDocumentClassEvents_ErrorEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_Error(_IBPDocumentClassEvents_ErrorEventHandler eventHandler)
        {
            // Same matching rules as remove_Info, applied to the Error field: first match only,
            // and a null list or null handler does nothing.
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPDocumentClassEvents_SinkHelper sinkHelper = ((_IBPDocumentClassEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if ((((sinkHelper.m_ErrorDelegate != null) 
                                    && sinkHelper.m_ErrorDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // count covers sinks for all three events. The connection point is
                            // released only when this was the last sink of any kind.
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPDocumentClassEvents_WarningEventHandler event handler in a _IBPDocumentClassEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_Warning(_IBPDocumentClassEvents_WarningEventHandler eventHandler)
        {
            // Same steps as add_Info, with the handler kept in the Warning field.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPDocumentClassEvents_SinkHelper sinkHelper = new _IBPDocumentClassEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_WarningDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPDocumentClassEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPDocumentClassEvents_WarningEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_Warning(_IBPDocumentClassEvents_WarningEventHandler eventHandler)
        {
            // Same matching rules as remove_Info, applied to the Warning field.
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPDocumentClassEvents_SinkHelper sinkHelper = ((_IBPDocumentClassEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if ((((sinkHelper.m_WarningDelegate != null) 
                                    && sinkHelper.m_WarningDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Required after RemoveAt for the same reason as in remove_Info: count
                            // still holds the old length.
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='connectionPointContainer'>The IConnectionPointContainer used to access the source interface.</param>
        /// <summary>
        ///Creates a new _IBPDocumentClassEvents_EventProvider object.
        ///</summary>
        public _IBPDocumentClassEvents_EventProvider(object connectionPointContainer)
        {
            // The cast throws InvalidCastException here if the object is not a connection point
            // container. Only the container is kept; no connection point is looked up until the
            // first handler is added.
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(connectionPointContainer));
        }
        
        /// <summary>
        ///Releases all resources used by this object.
        ///</summary>
        public void Dispose()
        {
            // Runs the finalization cleanup directly, then suppresses the finalizer so the garbage
            // collector does not run it a second time.
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    ///The _IBPSessionEvents_EventProvider class implements the strongly typed
    ///connection points for the _IBPSessionEvents source interface.
    ///</summary>
    internal sealed partial class _IBPSessionEvents_EventProvider : System.IDisposable
    {
        /// <summary>
        /// Same lazy lookup as the document provider, for the session source interface. The
        /// connection point and the list are set together here and cleared together on the last
        /// remove.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempIConnectionPoint = null;
            System.Guid CLSID__IBPSessionEvents = new System.Guid(@"2d2e90dc-3d52-4cd0-95a9-453ca551ec94");
            // Throws if the container has no connection point for this interface. The fields stay
            // null, and the next add retries.
            m_ConnectionPointContainer.FindConnectionPoint(ref CLSID__IBPSessionEvents, out tempIConnectionPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempIConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPSessionEvents_BeginDocumentEventHandler event handler in a _IBPSessionEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_BeginDocument(_IBPSessionEvents_BeginDocumentEventHandler eventHandler)
        {
            // One lock serializes all seven session events, because they share one sink list and
            // one connection point.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPSessionEvents_SinkHelper sinkHelper = new _IBPSessionEvents_SinkHelper();
                int cookie = 0;
                // Each handler is advised separately and is undone by its own cookie.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_BeginDocumentDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPSessionEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPSessionEvents_BeginDocumentEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_BeginDocument(_IBPSessionEvents_BeginDocumentEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try {
                // A null list means nothing is advised for any session event, so removal does
                // nothing.
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPSessionEvents_SinkHelper sinkHelper = ((_IBPSessionEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if ((((sinkHelper.m_BeginDocumentDelegate != null) 
                                    && sinkHelper.m_BeginDocumentDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // count includes sinks for all seven session events. The connection
                            // point is dropped only when the very last one goes.
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Needed after RemoveAt: later entries have moved down and count was
                            // not updated.
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPSessionEvents_EndDocumentEventHandler event handler in a _IBPSessionEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_EndDocument(_IBPSessionEvents_EndDocumentEventHandler eventHandler)
        {
            // Same steps as add_BeginDocument, with the handler kept in the EndDocument field.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPSessionEvents_SinkHelper sinkHelper = new _IBPSessionEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_EndDocumentDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPSessionEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPSessionEvents_EndDocumentEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_EndDocument(_IBPSessionEvents_EndDocumentEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPSessionEvents_SinkHelper sinkHelper = ((_IBPSessionEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if ((((sinkHelper.m_EndDocumentDelegate != null) 
                                    && sinkHelper.m_EndDocumentDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPSessionEvents_UnidentifiedPageEventHandler event handler in a _IBPSessionEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_UnidentifiedPage(_IBPSessionEvents_UnidentifiedPageEventHandler eventHandler)
        {
            // Same steps as add_BeginDocument, with the handler kept in the UnidentifiedPage
            // field.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPSessionEvents_SinkHelper sinkHelper = new _IBPSessionEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_UnidentifiedPageDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPSessionEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPSessionEvents_UnidentifiedPageEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_UnidentifiedPage(_IBPSessionEvents_UnidentifiedPageEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPSessionEvents_SinkHelper sinkHelper = ((_IBPSessionEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Only sinks whose UnidentifiedPage field is set can match. Delegate
                        // equality, not reference identity, decides the match.
                        if ((((sinkHelper.m_UnidentifiedPageDelegate != null) 
                                    && sinkHelper.m_UnidentifiedPageDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPSessionEvents_PageProcessedEventHandler event handler in a _IBPSessionEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_PageProcessed(_IBPSessionEvents_PageProcessedEventHandler eventHandler)
        {
            // Same steps as add_BeginDocument, with the handler kept in the PageProcessed field.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPSessionEvents_SinkHelper sinkHelper = new _IBPSessionEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_PageProcessedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPSessionEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPSessionEvents_PageProcessedEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_PageProcessed(_IBPSessionEvents_PageProcessedEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPSessionEvents_SinkHelper sinkHelper = ((_IBPSessionEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if ((((sinkHelper.m_PageProcessedDelegate != null) 
                                    && sinkHelper.m_PageProcessedDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPSessionEvents_ProcessingStartedEventHandler event handler in a _IBPSessionEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_ProcessingStarted(_IBPSessionEvents_ProcessingStartedEventHandler eventHandler)
        {
            // Same steps as add_BeginDocument, with the handler kept in the ProcessingStarted
            // field.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPSessionEvents_SinkHelper sinkHelper = new _IBPSessionEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ProcessingStartedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPSessionEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPSessionEvents_ProcessingStartedEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_ProcessingStarted(_IBPSessionEvents_ProcessingStartedEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPSessionEvents_SinkHelper sinkHelper = ((_IBPSessionEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if ((((sinkHelper.m_ProcessingStartedDelegate != null) 
                                    && sinkHelper.m_ProcessingStartedDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPSessionEvents_ProcessingStoppedEventHandler event handler in a _IBPSessionEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_ProcessingStopped(_IBPSessionEvents_ProcessingStoppedEventHandler eventHandler)
        {
            // Same steps as add_BeginDocument, with the handler kept in the ProcessingStopped
            // field.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPSessionEvents_SinkHelper sinkHelper = new _IBPSessionEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_ProcessingStoppedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPSessionEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPSessionEvents_ProcessingStoppedEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_ProcessingStopped(_IBPSessionEvents_ProcessingStoppedEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPSessionEvents_SinkHelper sinkHelper = ((_IBPSessionEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if ((((sinkHelper.m_ProcessingStoppedDelegate != null) 
                                    && sinkHelper.m_ProcessingStoppedDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPSessionEvents_OnStatusEventEventHandler event handler in a _IBPSessionEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_OnStatusEvent(_IBPSessionEvents_OnStatusEventEventHandler eventHandler)
        {
            // Same steps as add_BeginDocument, with the handler kept in the OnStatusEvent field.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPSessionEvents_SinkHelper sinkHelper = new _IBPSessionEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnStatusEventDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPSessionEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPSessionEvents_OnStatusEventEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_OnStatusEvent(_IBPSessionEvents_OnStatusEventEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPSessionEvents_SinkHelper sinkHelper = ((_IBPSessionEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if ((((sinkHelper.m_OnStatusEventDelegate != null) 
                                    && sinkHelper.m_OnStatusEventDelegate.Equals(eventHandler)) 
                                    == true)) {
                            // Taken off the list before Unadvise, under the same lock, so no other
                            // add or remove sees a half-removed sink.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='connectionPointContainer'>The IConnectionPointContainer used to access the source interface.</param>
        /// <summary>
        ///Creates a new _IBPSessionEvents_EventProvider object.
        ///</summary>
        public _IBPSessionEvents_EventProvider(object connectionPointContainer)
        {
            // Throws InvalidCastException if the object is not a connection point container. The
            // lookup is deferred to the first add.
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(connectionPointContainer));
        }
        
        /// <summary>
        ///Releases all resources used by this object.
        ///</summary>
        public void Dispose()
        {
            // Finalize is called directly, and the finalizer is then suppressed so it does not run
            // twice.
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    ///The _IBPProcessExEvents_EventProvider class implements the strongly typed
    ///connection points for the _IBPProcessExEvents source interface.
    ///</summary>
    internal sealed partial class _IBPProcessExEvents_EventProvider : System.IDisposable
    {
        /// <summary>
        /// Same lazy lookup for the process source interface. It runs on the first add and after
        /// the last remove has cleared both fields.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempIConnectionPoint = null;
            System.Guid CLSID__IBPProcessExEvents = new System.Guid(@"c190bf9c-4490-4b3e-ae1d-378e2c7bcf89");
            m_ConnectionPointContainer.FindConnectionPoint(ref CLSID__IBPProcessExEvents, out tempIConnectionPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempIConnectionPoint));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPProcessExEvents_OnProcessStartedEventHandler event handler in a _IBPProcessExEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_OnProcessStarted(_IBPProcessExEvents_OnProcessStartedEventHandler eventHandler)
        {
            // One lock covers OnProcessStarted, OnProcessEnded and SetProgress, because they share
            // the sink list and the connection point.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPProcessExEvents_SinkHelper sinkHelper = new _IBPProcessExEvents_SinkHelper();
                int cookie = 0;
                // If Advise throws, nothing is listed and the lock is still released in finally.
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnProcessStartedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPProcessExEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPProcessExEvents_OnProcessStartedEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_OnProcessStarted(_IBPProcessExEvents_OnProcessStartedEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try {
                // A null list means no process event is advised, so removal does nothing.
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPProcessExEvents_SinkHelper sinkHelper = ((_IBPProcessExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if ((((sinkHelper.m_OnProcessStartedDelegate != null) 
                                    && sinkHelper.m_OnProcessStartedDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Releases the connection point only when no sink for any of the three
                            // process events remains.
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Stops after one match: one remove undoes one add, and the loop bound
                            // is now stale.
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPProcessExEvents_OnProcessEndedEventHandler event handler in a _IBPProcessExEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_OnProcessEnded(_IBPProcessExEvents_OnProcessEndedEventHandler eventHandler)
        {
            // Same steps as add_OnProcessStarted, with the handler kept in the OnProcessEnded
            // field.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPProcessExEvents_SinkHelper sinkHelper = new _IBPProcessExEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnProcessEndedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPProcessExEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPProcessExEvents_OnProcessEndedEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_OnProcessEnded(_IBPProcessExEvents_OnProcessEndedEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPProcessExEvents_SinkHelper sinkHelper = ((_IBPProcessExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if ((((sinkHelper.m_OnProcessEndedDelegate != null) 
                                    && sinkHelper.m_OnProcessEndedDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being added.</param>
        /// <summary>
        ///Wraps the _IBPProcessExEvents_SetProgressEventHandler event handler in a _IBPProcessExEvents_SinkHelper class
        ///instance then adds it to the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void add_SetProgress(_IBPProcessExEvents_SetProgressEventHandler eventHandler)
        {
            // Same steps as add_OnProcessStarted, with the handler kept in the SetProgress field.
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    Init();
                }
                _IBPProcessExEvents_SinkHelper sinkHelper = new _IBPProcessExEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_SetProgressDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='eventHandler'>The event handler being removed.</param>
        /// <summary>
        ///Removes an _IBPProcessExEvents_SinkHelper class instance that is wrapping the specified
        ///_IBPProcessExEvents_SetProgressEventHandler event handler from the m_aEventSinkHelpers ArrayList collection.
        ///</summary>
        public void remove_SetProgress(_IBPProcessExEvents_SetProgressEventHandler eventHandler)
        {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_aEventSinkHelpers != null)) {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; (index < count); index = (index + 1)) {
                        _IBPProcessExEvents_SinkHelper sinkHelper = ((_IBPProcessExEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Only sinks holding a SetProgress handler can match. A null handler never
                        // does.
                        if ((((sinkHelper.m_SetProgressDelegate != null) 
                                    && sinkHelper.m_SetProgressDelegate.Equals(eventHandler)) 
                                    == true)) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <param name='connectionPointContainer'>The IConnectionPointContainer used to access the source interface.</param>
        /// <summary>
        ///Creates a new _IBPProcessExEvents_EventProvider object.
        ///</summary>
        public _IBPProcessExEvents_EventProvider(object connectionPointContainer)
        {
            // Throws InvalidCastException if the object is not a connection point container. The
            // lookup is deferred to the first add.
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(connectionPointContainer));
        }
        
        /// <summary>
        ///Releases all resources used by this object.
        ///</summary>
        public void Dispose()
        {
            // Finalize is called directly, and the finalizer is then suppressed so it does not run
            // a second time.
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
