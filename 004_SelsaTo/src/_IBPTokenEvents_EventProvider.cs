/*
 * Subscribes .NET delegates to the value-change event of a COM object through a connection point
 * found on the container given to the constructor. The first add_OnValueChanged runs Init to find
 * the point and make the helper list; each add then advises a new helper carrying the delegate and
 * its cookie. remove_OnValueChanged unadvises the first helper whose delegate equals the given one
 * and, when the list held only that helper, releases the point so the next add starts again with
 * Init. Both methods lock on the provider instance.
 */
namespace SelsaTo {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    
    
    internal sealed partial class _IBPTokenEvents_EventProvider : System.IDisposable {
        
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // Identifier of the outgoing interface asked for on the container; the Guid
            // constructor needs exactly 16 bytes.
            System.Guid tempGuid = new System.Guid(new byte[] {
                        138,
                        185,
                        154,
                        206,
                        70,
                        156,
                        226,
                        74,
                        138,
                        214,
                        108,
                        197,
                        241,
                        136,
                        27,
                        184});
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tempGuid, out tempConnectionPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// With a single event there is one helper per call, so the list length equals the number
        /// of live subscriptions.
        /// </summary>
        public void add_OnValueChanged(_IBPTokenEvents_OnValueChangedEventHandler new_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                SelsaTo._IBPTokenEvents_SinkHelper tempSinkHelper = new SelsaTo._IBPTokenEvents_SinkHelper();
                int tempCookie = 0;
                this.m_ConnectionPoint.Advise(tempSinkHelper, out tempCookie);
                tempSinkHelper.m_dwCookie = tempCookie;
                tempSinkHelper.m_OnValueChangedDelegate = new_sink;
                this.m_aEventSinkHelpers.Add(tempSinkHelper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        public void remove_OnValueChanged(_IBPTokenEvents_OnValueChangedEventHandler old_sink) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_aEventSinkHelpers != null)) {
                    int tempSinkCount = this.m_aEventSinkHelpers.Count;
                    for (int helperIndex = 0; (helperIndex < tempSinkCount); helperIndex = (helperIndex + 1)) {
                        SelsaTo._IBPTokenEvents_SinkHelper tempSinkHelper = ((SelsaTo._IBPTokenEvents_SinkHelper)(this.m_aEventSinkHelpers[helperIndex]));
                        if (((tempSinkHelper.m_OnValueChangedDelegate != null) 
                                    && tempSinkHelper.m_OnValueChangedDelegate.Equals(old_sink))) {
                            this.m_aEventSinkHelpers.RemoveAt(helperIndex);
                            this.m_ConnectionPoint.Unadvise(tempSinkHelper.m_dwCookie);
                            // Example: after two adds, the first removal sees tempSinkCount 2 and
                            // keeps the point; the second sees 1, releases it and nulls both
                            // fields.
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
        /// Stores the source cast to IConnectionPointContainer and throws InvalidCastException if
        /// it is not one; the connection is made lazily on the first add.
        /// </summary>
        public _IBPTokenEvents_EventProvider(object container) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Calls Finalize directly, then SuppressFinalize keeps the finalizer from running a second
        /// time for this instance.
        /// </summary>
        public void Dispose() {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
