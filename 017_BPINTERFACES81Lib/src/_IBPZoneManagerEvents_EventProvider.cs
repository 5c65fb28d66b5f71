/*
 * Lets .NET code attach delegates to the zone manager's COM events for zones being added and
 * removed, through one connection point. The first add runs Init to find the connection point and
 * create a helper list that both event kinds share. Each add advises a new sink helper holding one
 * delegate and its cookie. Each remove unadvises the first helper whose delegate of that kind is
 * equal, and releases the connection point once the shared list is empty. All add and remove
 * bodies lock on the provider instance.
 */
namespace BPINTERFACES81Lib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;
    internal sealed partial class _IBPZoneManagerEvents_EventProvider : IDisposable
    {
        private void Init()
        {
            IConnectionPoint pCP = null;
            // Interface ID of the zone manager event interface whose connection point is
            // requested.
            Guid tmp0 = new Guid(new byte[16] { 0x34, 0x3, 0x3c, 0x31, 0xab, 0x5e, 0xbc, 0x42, 0x87, 0xd9, 0x31, 0x47, 0xa6, 0xcf, 0xf4, 0x9c });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp0, out pCP);
            m_ConnectionPoint = pCP;
            // Both event kinds share this list, so the connection point is released only after
            // handlers of both kinds are gone.
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Advises a new helper on every call, even for a delegate already added, so adding one
        /// delegate twice needs two removes.
        /// </summary>
        public void add_OnAddedZone(_IBPZoneManagerEvents_OnAddedZoneEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _IBPZoneManagerEvents_SinkHelper iSinkHelper = new _IBPZoneManagerEvents_SinkHelper();
                int cookie = 0;
                // The returned cookie is stored on the helper so remove_OnAddedZone can pass it to
                // Unadvise.
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_OnAddedZoneDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        public void remove_OnAddedZone(_IBPZoneManagerEvents_OnAddedZoneEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    // Size before removal; the loop breaks right after RemoveAt, so it never
                    // indexes past the shortened list.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPZoneManagerEvents_SinkHelper iSinkHelper = (_IBPZoneManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Helpers added for OnRemoveZone leave this field null and are skipped.
                        if (null != iSinkHelper.m_OnAddedZoneDelegate && true == iSinkHelper.m_OnAddedZoneDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(iSinkHelper.m_dwCookie);
                            // Example: with one OnAddedZone and one OnRemoveZone handler, count is
                            // 2 and the connection stays open. Removing the remaining handler
                            // later sees 1 and releases it.
                            if (count <= 1)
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

        /// <summary>
        /// Same steps as add_OnAddedZone; the helper carries only the OnRemoveZone delegate.
        /// </summary>
        public void add_OnRemoveZone(_IBPZoneManagerEvents_OnRemoveZoneEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _IBPZoneManagerEvents_SinkHelper iSinkHelper = new _IBPZoneManagerEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_OnRemoveZoneDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        public void remove_OnRemoveZone(_IBPZoneManagerEvents_OnRemoveZoneEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPZoneManagerEvents_SinkHelper iSinkHelper = (_IBPZoneManagerEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Matches on the OnRemoveZone field alone; a null list or no match leaves
                        // everything unchanged.
                        if (null != iSinkHelper.m_OnRemoveZoneDelegate && true == iSinkHelper.m_OnRemoveZoneDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(iSinkHelper.m_dwCookie);
                            if (count <= 1)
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

        /// <summary>
        /// Casts the event source to IConnectionPointContainer, which throws InvalidCastException
        /// if it does not implement it. Connecting waits for the first add.
        /// </summary>
        public _IBPZoneManagerEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }   

        /// <summary>
        /// Runs Finalize, then tells the garbage collector not to finalize this object again.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
