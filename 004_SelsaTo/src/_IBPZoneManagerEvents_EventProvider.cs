/*
 * Subscribes .NET delegates to two zone events of a COM object, one for a zone being added and one
 * for a zone being removed, through a single shared connection point. The constructor keeps the
 * object as an IConnectionPointContainer, and the first add_ call of either event runs Init to
 * find the point by a fixed identifier and create the helper list. Each add advises a new helper
 * holding one delegate and its cookie. Each remove unadvises the first helper whose field for that
 * event equals the given delegate and, when it was the only helper of either kind, releases the
 * point and clears both fields. All four methods lock on the provider instance.
 */
namespace SelsaTo {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    
    
    internal sealed partial class _IBPZoneManagerEvents_EventProvider : System.IDisposable {
        
        /// <summary>
        /// Runs under the caller's lock whenever m_ConnectionPoint is null, either at the first
        /// subscription or after the last removal released the point.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            System.Guid tempGuid = new System.Guid(new byte[] {
                        51,
                        34,
                        154,
                        232,
                        1,
                        225,
                        141,
                        70,
                        140,
                        123,
                        38,
                        212,
                        186,
                        66,
                        140,
                        225});
            // If the lookup throws, neither field changes, so the add_ call fails without
            // registering anything and a later add_ retries.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out tempConnectionPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Every call advises a new helper, so adding the same delegate twice yields two
        /// connections and two list entries.
        /// </summary>
        public void add_OnAddedZone(_IBPZoneManagerEvents_OnAddedZoneEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPZoneManagerEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPZoneManagerEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_OnAddedZoneDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Compares only helpers whose OnAddedZone field is set, using Delegate.Equals (same target
        /// and method); a null list or no match leaves everything as it was.
        /// </summary>
        public void remove_OnAddedZone(_IBPZoneManagerEvents_OnAddedZoneEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPZoneManagerEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPZoneManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        if (((tempSinkHelper.m_OnAddedZoneDelegate != null) 
                                    && tempSinkHelper.m_OnAddedZoneDelegate.Equals(old_sink))) {
                            this.m_aEventSinkHelpers.RemoveAt(helperIndex);
                            this.m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            // Example: with one OnAddedZone and one OnRemoveZone helper,
                            // tempSinkCount is 2, so removing either keeps the point for the
                            // other; only the final removal sees 1 and releases it.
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
        /// Shares Init, the connection point and the helper list with add_OnAddedZone; only the
        /// delegate field set on the helper differs.
        /// </summary>
        public void add_OnRemoveZone(_IBPZoneManagerEvents_OnRemoveZoneEventHandler new_sink)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                SelsaTo._IBPZoneManagerEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPZoneManagerEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_OnRemoveZoneDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Helpers created by add_OnAddedZone have a null OnRemoveZone field and are skipped, so
        /// this never detaches an OnAddedZone subscription.
        /// </summary>
        public void remove_OnRemoveZone(_IBPZoneManagerEvents_OnRemoveZoneEventHandler old_sink)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    // tempSinkCount is read once before the loop; the break after RemoveAt ensures
                    // the loop never reads past the shortened list.
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1))
                    {
                        SelsaTo._IBPZoneManagerEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPZoneManagerEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        if (((tempSinkHelper.m_OnRemoveZoneDelegate != null)
                                    && tempSinkHelper.m_OnRemoveZoneDelegate.Equals(old_sink)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(helperIndex);
                            this.m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            if ((tempSinkCount == 1))
                            {
                                // The container reference is not released, so a later add_ can
                                // look the connection point up again through Init.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Only stores the source cast to IConnectionPointContainer, throwing InvalidCastException
        /// if it is not one; nothing is connected until an add_ call.
        /// </summary>
        public _IBPZoneManagerEvents_EventProvider(object container) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Calls Finalize directly, then SuppressFinalize keeps the garbage collector from running
        /// it again for this instance.
        /// </summary>
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
