/*
 * Lets .NET code attach delegates to the token's COM value-changed event through a connection
 * point. Init finds that connection point on the first add. Each add advises its own sink helper,
 * which holds the delegate and its cookie. Remove unadvises the first helper with an equal
 * delegate and releases the connection point when the list empties. Both calls lock on the
 * provider instance.
 */
namespace BPINTERFACES81Lib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;
    internal sealed partial class _IBPTokenEvents_EventProvider : IDisposable
    {
        private void Init()
        {
            IConnectionPoint pCP = null;
            // Interface ID of the token event interface whose connection point Init asks the
            // container for.
            Guid tmp0 = new Guid(new byte[16] { 0x52, 0x26, 0x82, 0x42, 0x6f, 0x2c, 0xe2, 0x41, 0x86, 0xb6, 0x65, 0x2, 0x29, 0xd6, 0x2f, 0x2c });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp0, out pCP);
            m_ConnectionPoint = pCP;
            m_aEventSinkHelpers = new ArrayList();
        }

        public void add_OnValueChanged(_IBPTokenEvents_OnValueChangedEventHandler value)
        {
            lock (this)
            {
                // Null here means no handler is attached, either never or since the last removal,
                // so Init reconnects first.
                if (m_ConnectionPoint == null)
                    Init();

                _IBPTokenEvents_SinkHelper iSinkHelper = new _IBPTokenEvents_SinkHelper();
                int cookie = 0;
                // Each delegate gets its own connection, so adding one delegate twice needs two
                // removes.
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_OnValueChangedDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        public void remove_OnValueChanged(_IBPTokenEvents_OnValueChangedEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPTokenEvents_SinkHelper iSinkHelper = (_IBPTokenEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (null != iSinkHelper.m_OnValueChangedDelegate && true == iSinkHelper.m_OnValueChangedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(iSinkHelper.m_dwCookie);
                            // count is the size before RemoveAt, so 1 means the list is now empty.
                            // The connection point is then released, and the next add runs Init
                            // again.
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

        public _IBPTokenEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }   

        /// <summary>
        /// Runs Finalize, then suppresses the runtime's own finalization of this object.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
