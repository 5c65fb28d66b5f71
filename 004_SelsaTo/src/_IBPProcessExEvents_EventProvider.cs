/*
 * Bridges a COM object's outgoing events to .NET delegates for three process events. The
 * constructor keeps the source object as an IConnectionPointContainer, and the first add_ call
 * runs Init, which looks up one connection point by a fixed identifier and creates the helper
 * list. Each add_ call builds its own sink helper, advises it on the shared connection point, and
 * stores the returned cookie and the delegate in that helper before appending it to the list, so
 * every subscribed delegate is a separate advise. Each remove_ call unadvises the first helper
 * whose field for that event equals the given delegate. When that helper was the last one, it also
 * releases the connection point and nulls both fields, so a later add_ starts over through Init.
 * All add and remove calls lock on the provider instance itself.
 */
namespace SelsaTo {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    
    
    internal sealed partial class _IBPProcessExEvents_EventProvider : System.IDisposable {
        
        /// <summary>
        /// Runs only while m_ConnectionPoint is null, inside the lock taken by an add_ method, and
        /// sets up both the connection point and a new empty helper list.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // The 16 bytes form the Guid of the outgoing interface asked for on the container; the
            // Guid(byte[]) constructor requires exactly 16 bytes.
            System.Guid tempGuid = new System.Guid(new byte[] {
                        33,
                        132,
                        113,
                        176,
                        138,
                        209,
                        95,
                        66,
                        177,
                        12,
                        22,
                        62,
                        4,
                        246,
                        86,
                        26});
            // If the container has no point for this identifier, this throws before
            // m_ConnectionPoint is assigned, so the provider stays unconnected and the next add_
            // call tries Init again.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out tempConnectionPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// The lock makes the lazy Init, the Advise and the list update one step relative to every
        /// other add_ and remove_ call on this instance.
        /// </summary>
        public void add_OnProcessStarted(_IBPProcessExEvents_OnProcessStartedEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                // A null connection point means that either nothing has been subscribed yet or the
                // last subscription was removed; both cases need a fresh lookup.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPProcessExEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPProcessExEvents_SinkHelper();
                int tempCookie = 0;
                // Advise hands the helper to the COM source as an event sink and returns a cookie
                // for this one connection; if it throws, nothing is stored and finally still
                // releases the lock.
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                // The cookie is kept on the helper so the matching remove_ method can Unadvise
                // exactly this connection later.
                tempSinkHelper.m_dwCookie = tempCookie;
                // This helper carries only the OnProcessStarted delegate, so each subscription to
                // each event gets its own helper.
                tempSinkHelper.m_OnProcessStartedDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Matches by Delegate.Equals, which compares target and method, so a newly built delegate
        /// for the same handler still finds its helper. Only the first match is removed: a handler
        /// added twice needs two removals. A null list or no match makes this a no-op.
        /// </summary>
        public void remove_OnProcessStarted(_IBPProcessExEvents_OnProcessStartedEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    // The count is read before any removal, and RemoveAt is followed at once by
                    // break, so the loop never indexes past the shrunk list.
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPProcessExEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPProcessExEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        if (((tempSinkHelper.m_OnProcessStartedDelegate != null) 
                                    && tempSinkHelper.m_OnProcessStartedDelegate.Equals(old_sink))) {
                            this.m_aEventSinkHelpers.RemoveAt(helperIndex);
                            // Unadvise with the stored cookie detaches only this helper from the
                            // source; the other helpers keep their own cookies.
                            this.m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            // A tempSinkCount of 1 means the helper just removed was the only one
                            // across all three events. The connection point is released and both
                            // fields are nulled, so the next add_ for any event runs Init again.
                            if ((tempSinkCount == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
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
        
        /// <summary>
        /// Follows the same path as add_OnProcessStarted, but the helper holds the OnProcessEnded
        /// delegate while sharing the one connection point and list.
        /// </summary>
        public void add_OnProcessEnded(_IBPProcessExEvents_OnProcessEndedEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPProcessExEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPProcessExEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_OnProcessEndedDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        public void remove_OnProcessEnded(_IBPProcessExEvents_OnProcessEndedEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPProcessExEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPProcessExEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        // Only helpers with a non-null OnProcessEnded delegate are compared, so
                        // helpers registered for the other two events are never removed here.
                        if (((tempSinkHelper.m_OnProcessEndedDelegate != null) 
                                    && tempSinkHelper.m_OnProcessEndedDelegate.Equals(old_sink))) {
                            this.m_aEventSinkHelpers.RemoveAt(helperIndex);
                            this.m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            // The release depends on the total helper count, not on how many
                            // OnProcessEnded subscriptions there were.
                            if ((tempSinkCount == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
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
        
        /// <summary>
        /// Calling this twice with the same delegate advises two helpers and adds two list entries.
        /// </summary>
        public void add_SetProgress(_IBPProcessExEvents_SetProgressEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPProcessExEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPProcessExEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_SetProgressDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        public void remove_SetProgress(_IBPProcessExEvents_SetProgressEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPProcessExEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPProcessExEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        // Passing null as old_sink matches nothing, because helpers with a null
                        // field are skipped and a non-null delegate never equals null.
                        if (((tempSinkHelper.m_SetProgressDelegate != null) 
                                    && tempSinkHelper.m_SetProgressDelegate.Equals(old_sink))) {
                            this.m_aEventSinkHelpers.RemoveAt(helperIndex);
                            this.m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            if ((tempSinkCount == 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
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
        
        /// <summary>
        /// Only stores the source; no connection point is looked up until the first add_ call. The
        /// cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public _IBPProcessExEvents_EventProvider(object container) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Calls Finalize directly, then SuppressFinalize keeps the garbage collector from running
        /// the finalizer again for this instance.
        /// </summary>
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
