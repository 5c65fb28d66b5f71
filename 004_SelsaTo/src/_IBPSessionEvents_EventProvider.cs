/*
 * Subscribes .NET delegates to the session events of a COM object through one shared connection
 * point. The constructor keeps the object as an IConnectionPointContainer, and Init, run by
 * whichever add_ method comes first, finds the connection point by a fixed identifier and creates
 * the helper list. Every add_ call builds a new sink helper holding one delegate, advises it and
 * records the cookie, so N subscriptions across the six events mean N advises on the same point.
 * Every remove_ call unadvises the first helper whose field for that event equals the given
 * delegate. When that helper was the only one left, the connection point is released and the state
 * returns to its pre-Init form. Calls lock on the provider instance.
 */
namespace SelsaTo {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    
    
    internal sealed partial class _IBPSessionEvents_EventProvider : System.IDisposable {
        
        /// <summary>
        /// Fills the two fields that are null before the first subscription and after the last
        /// removal; it runs under the lock held by the calling add_ method.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // Identifier of the outgoing interface requested from the container; the byte array
            // must hold exactly 16 bytes for the Guid constructor.
            System.Guid tempGuid = new System.Guid(new byte[] {
                        99,
                        9,
                        143,
                        7,
                        84,
                        147,
                        158,
                        73,
                        131,
                        228,
                        217,
                        144,
                        238,
                        32,
                        115,
                        64});
            // On failure this throws before either field is assigned, so the provider stays
            // unconnected and the add_ call registers nothing.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out tempConnectionPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            // The list holds helpers for all six events together; its length is the total number
            // of live subscriptions.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Each call advises a separate helper even if new_sink was already added, so the same
        /// handler added twice has two helpers and needs two removals.
        /// </summary>
        public void add_BeginDocument(_IBPSessionEvents_BeginDocumentEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                // Connects lazily, so constructing the provider never touches the connection
                // point.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPSessionEvents_SinkHelper();
                int tempCookie = 0;
                // Should Advise throw, neither the cookie nor the list has been touched and
                // finally still releases the lock.
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_BeginDocumentDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// The search is linear over helpers for all six events, and helpers whose BeginDocument
        /// field is null are skipped.
        /// </summary>
        public void remove_BeginDocument(_IBPSessionEvents_BeginDocumentEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPSessionEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        if (((tempSinkHelper.m_BeginDocumentDelegate != null) 
                                    && tempSinkHelper.m_BeginDocumentDelegate.Equals(old_sink))) {
                            // RemoveAt at helperIndex is harmless to the loop because break
                            // follows directly, so the stale tempSinkCount is never used for
                            // another read.
                            this.m_aEventSinkHelpers.RemoveAt(helperIndex);
                            this.m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            // Example: one BeginDocument and one EndDocument subscription give
                            // tempSinkCount 2 here, so removing BeginDocument keeps the connection
                            // open for EndDocument; removing EndDocument afterwards sees 1 and
                            // releases it.
                            if ((tempSinkCount == 1)) {
                                // ReleaseComObject drops the runtime's reference to the connection
                                // point, while m_ConnectionPointContainer is kept so Init can look
                                // the point up again later.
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
        /// Follows the same path as add_BeginDocument; setting the EndDocument field is what lets
        /// remove_EndDocument find this helper later.
        /// </summary>
        public void add_EndDocument(_IBPSessionEvents_EndDocumentEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPSessionEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_EndDocumentDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Passing null as old_sink matches nothing, because null fields are skipped and a non-null
        /// delegate never equals null.
        /// </summary>
        public void remove_EndDocument(_IBPSessionEvents_EndDocumentEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPSessionEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        if (((tempSinkHelper.m_EndDocumentDelegate != null) 
                                    && tempSinkHelper.m_EndDocumentDelegate.Equals(old_sink))) {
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
        /// Init runs only while m_ConnectionPoint is null; later adds for any of the six events
        /// reuse the point found by the first one.
        /// </summary>
        public void add_UnidentifiedPage(_IBPSessionEvents_UnidentifiedPageEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPSessionEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_UnidentifiedPageDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// If no helper matches, the loop ends without change and nothing is unadvised.
        /// </summary>
        public void remove_UnidentifiedPage(_IBPSessionEvents_UnidentifiedPageEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPSessionEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        if (((tempSinkHelper.m_UnidentifiedPageDelegate != null) 
                                    && tempSinkHelper.m_UnidentifiedPageDelegate.Equals(old_sink))) {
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
        /// The Monitor lock on this instance serialises this method with every other add_ and
        /// remove_ method, since they all share the list and the connection point.
        /// </summary>
        public void add_PageProcessed(_IBPSessionEvents_PageProcessedEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPSessionEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_PageProcessedDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// A null m_aEventSinkHelpers means no subscription exists, either because none was ever
        /// made or because the last was removed, so there is nothing to unadvise.
        /// </summary>
        public void remove_PageProcessed(_IBPSessionEvents_PageProcessedEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPSessionEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        if (((tempSinkHelper.m_PageProcessedDelegate != null) 
                                    && tempSinkHelper.m_PageProcessedDelegate.Equals(old_sink))) {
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
        /// The helper's cookie is the only handle Unadvise needs later, so it is stored before the
        /// helper becomes reachable through the list.
        /// </summary>
        public void add_ProcessingStarted(_IBPSessionEvents_ProcessingStartedEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPSessionEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_ProcessingStartedDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Only the first helper whose ProcessingStarted delegate equals old_sink is removed;
        /// duplicates added earlier stay subscribed.
        /// </summary>
        public void remove_ProcessingStarted(_IBPSessionEvents_ProcessingStartedEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPSessionEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        if (((tempSinkHelper.m_ProcessingStartedDelegate != null) 
                                    && tempSinkHelper.m_ProcessingStartedDelegate.Equals(old_sink))) {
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
        /// A ProcessingStopped subscription counts toward the shared total, which keeps the
        /// connection point alive for the other events too.
        /// </summary>
        public void add_ProcessingStopped(_IBPSessionEvents_ProcessingStoppedEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPSessionEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_ProcessingStoppedDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        public void remove_ProcessingStopped(_IBPSessionEvents_ProcessingStoppedEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPSessionEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        // Helpers for other events have a null ProcessingStopped field and are
                        // skipped, even if their delegate object is the same.
                        if (((tempSinkHelper.m_ProcessingStoppedDelegate != null) 
                                    && tempSinkHelper.m_ProcessingStoppedDelegate.Equals(old_sink))) {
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
        /// Once the last subscription of any event has been removed, this add starts with a fresh
        /// lookup through Init.
        /// </summary>
        public void add_OnStatusEvent(_IBPSessionEvents_OnStatusEventEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPSessionEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_OnStatusEventDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        public void remove_OnStatusEvent(_IBPSessionEvents_OnStatusEventEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPSessionEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPSessionEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        if (((tempSinkHelper.m_OnStatusEventDelegate != null) 
                                    && tempSinkHelper.m_OnStatusEventDelegate.Equals(old_sink))) {
                            this.m_aEventSinkHelpers.RemoveAt(helperIndex);
                            this.m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            // The release check uses the count taken before RemoveAt, so a value
                            // of 1 means the list is now empty.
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
        /// Only stores the source. The cast throws InvalidCastException if the object is not an
        /// IConnectionPointContainer, and no connection is made until an add_ call.
        /// </summary>
        public _IBPSessionEvents_EventProvider(object container) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Calls Finalize directly, then SuppressFinalize stops the garbage collector from running
        /// the finalizer again for this instance.
        /// </summary>
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
