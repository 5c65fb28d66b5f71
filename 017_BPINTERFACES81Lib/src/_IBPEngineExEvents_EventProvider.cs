/*
 * Lets .NET code attach delegates to the engine's COM event interface through a connection point.
 * The constructor only stores the event source as a connection-point container. The first add_
 * call runs Init, which finds the connection point for one fixed interface ID and creates a helper
 * list shared by all nine event kinds. Each add_ method advises a new sink helper that holds one
 * delegate and its cookie. Each remove_ method unadvises the first helper whose delegate of that
 * kind is equal, and releases the connection point once the last helper of any kind is gone. Every
 * add_ and remove_ body locks on the provider instance.
 */
namespace BPINTERFACES81Lib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;
    internal sealed partial class _IBPEngineExEvents_EventProvider : IDisposable
    {
        /// <summary>
        /// Runs only from the add_ methods, inside their lock, when no connection point is held: on
        /// the first subscription, and again after the last subscription was removed. It replaces
        /// both the connection point and the helper list, so it must not run while helpers are
        /// still advised, or their cookies would be lost.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            // These 16 bytes form the interface ID of the event interface whose connection point
            // is requested from the container.
            Guid tmp0 = new Guid(new byte[16] { 0xb2, 0xfd, 0xd6, 0xc3, 0x57, 0x47, 0xf2, 0x4e, 0xa3, 0x59, 0xbf, 0xd0, 0xc3, 0xfa, 0x2c, 0x74 });
            // FindConnectionPoint takes the ID by ref and returns the connection point through
            // pCP. It is kept in the field that every later Advise and Unadvise call uses.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp0, out pCP);
            m_ConnectionPoint = pCP;
            // One list holds helpers for all nine event kinds, so its Count covers subscriptions
            // to every event together, not just one.
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each subscription gets its own helper and its own Advise call. Adding the same delegate
        /// twice therefore creates two separate connections, and undoing both needs two
        /// remove_Error calls.
        /// </summary>
        public void add_Error(_IBPEngineExEvents_ErrorEventHandler value)
        {
            lock (this)
            {
                // A null connection point means nothing has been subscribed yet, or the last
                // subscription was removed and released, so Init reconnects before advising.
                if (m_ConnectionPoint == null)
                    Init();

                _IBPEngineExEvents_SinkHelper iSinkHelper = new _IBPEngineExEvents_SinkHelper();
                int cookie = 0;
                // Advise registers the helper as a sink on the connection point and returns a
                // cookie identifying this one connection; remove_Error later passes that cookie to
                // Unadvise.
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                // Only the Error field is set on this helper. That is how remove_Error tells it
                // apart from helpers that other add_ methods put in the shared list.
                iSinkHelper.m_ErrorDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        /// <summary>
        /// Does nothing if the list is null (no subscription, or all removed) or if no helper holds
        /// an Error delegate equal to value.
        /// </summary>
        public void remove_Error(_IBPEngineExEvents_ErrorEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    // count is the size before any removal. It is safe as the loop bound only
                    // because the loop breaks right after its single RemoveAt.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPEngineExEvents_SinkHelper iSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        // Helpers created for other events have a null Error field and are
                        // skipped. Delegate Equals compares target and method, so a separately
                        // created delegate for the same method on the same object also matches.
                        if (null != iSinkHelper.m_ErrorDelegate && true == iSinkHelper.m_ErrorDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            // The cookie stored by add_Error tells the connection point which of
                            // its sinks to drop.
                            m_ConnectionPoint.Unadvise(iSinkHelper.m_dwCookie);
                            // count was read before RemoveAt, so count <= 1 means the removed
                            // helper was the last one of any kind. Example: with one Error and one
                            // Warning handler, count is 2 here and the connection stays open;
                            // removing the other handler later sees count 1 and releases it.
                            if (count <= 1)
                            {
                                // Releasing the connection point and nulling both fields returns
                                // the provider to its starting state, so the next add_ call runs
                                // Init again.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Only the first matching helper is removed per call, even if the same
                            // delegate was added more than once.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_Error, but the new helper carries only a Warning delegate.
        /// </summary>
        public void add_Warning(_IBPEngineExEvents_WarningEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _IBPEngineExEvents_SinkHelper iSinkHelper = new _IBPEngineExEvents_SinkHelper();
                int cookie = 0;
                // Each Warning handler gets its own connection and cookie through this Advise.
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_WarningDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        /// <summary>
        /// Looks only at helpers whose Warning field is set, so helpers for other events in the
        /// shared list are passed over.
        /// </summary>
        public void remove_Warning(_IBPEngineExEvents_WarningEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPEngineExEvents_SinkHelper iSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (null != iSinkHelper.m_WarningDelegate && true == iSinkHelper.m_WarningDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(iSinkHelper.m_dwCookie);
                            // True only when the shared list held this one helper before removal,
                            // whatever event the others were for.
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
        /// Same steps as add_Error, with the delegate stored in the Info field so remove_Info can
        /// find it.
        /// </summary>
        public void add_Info(_IBPEngineExEvents_InfoEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _IBPEngineExEvents_SinkHelper iSinkHelper = new _IBPEngineExEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_InfoDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose Info delegate equals value; a null list or no match
        /// leaves everything unchanged.
        /// </summary>
        public void remove_Info(_IBPEngineExEvents_InfoEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPEngineExEvents_SinkHelper iSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (null != iSinkHelper.m_InfoDelegate && true == iSinkHelper.m_InfoDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(iSinkHelper.m_dwCookie);
                            // With handlers still registered for other events, count exceeds 1 and
                            // the connection point is kept.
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
        /// Same steps as add_Error; this helper carries only the EngineStarted delegate.
        /// </summary>
        public void add_EngineStarted(_IBPEngineExEvents_EngineStartedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _IBPEngineExEvents_SinkHelper iSinkHelper = new _IBPEngineExEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_EngineStartedDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        /// <summary>
        /// Matches on the EngineStarted field alone and unadvises just that helper's connection.
        /// </summary>
        public void remove_EngineStarted(_IBPEngineExEvents_EngineStartedEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPEngineExEvents_SinkHelper iSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (null != iSinkHelper.m_EngineStartedDelegate && true == iSinkHelper.m_EngineStartedDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(iSinkHelper.m_dwCookie);
                            // Release follows only when this was the sole remaining helper across
                            // all nine events.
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
        /// Same steps as add_Error; the helper carries only the EngineStopped delegate.
        /// </summary>
        public void add_EngineStopped(_IBPEngineExEvents_EngineStoppedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _IBPEngineExEvents_SinkHelper iSinkHelper = new _IBPEngineExEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_EngineStoppedDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose EngineStopped delegate equals value, then releases the
        /// connection point if the list held just that helper.
        /// </summary>
        public void remove_EngineStopped(_IBPEngineExEvents_EngineStoppedEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPEngineExEvents_SinkHelper iSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (null != iSinkHelper.m_EngineStoppedDelegate && true == iSinkHelper.m_EngineStoppedDelegate.Equals(value))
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
        /// Same steps as add_Error; the helper carries only the PageCreated delegate.
        /// </summary>
        public void add_PageCreated(_IBPEngineExEvents_PageCreatedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _IBPEngineExEvents_SinkHelper iSinkHelper = new _IBPEngineExEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_PageCreatedDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        /// <summary>
        /// Matches on the PageCreated field alone; other helpers keep their own connections.
        /// </summary>
        public void remove_PageCreated(_IBPEngineExEvents_PageCreatedEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPEngineExEvents_SinkHelper iSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (null != iSinkHelper.m_PageCreatedDelegate && true == iSinkHelper.m_PageCreatedDelegate.Equals(value))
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
        /// Same steps as add_Error; the helper carries only the DocumentCreated delegate.
        /// </summary>
        public void add_DocumentCreated(_IBPEngineExEvents_DocumentCreatedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _IBPEngineExEvents_SinkHelper iSinkHelper = new _IBPEngineExEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_DocumentCreatedDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        /// <summary>
        /// Removes one matching DocumentCreated helper per call and unadvises its cookie.
        /// </summary>
        public void remove_DocumentCreated(_IBPEngineExEvents_DocumentCreatedEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPEngineExEvents_SinkHelper iSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (null != iSinkHelper.m_DocumentCreatedDelegate && true == iSinkHelper.m_DocumentCreatedDelegate.Equals(value))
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
        /// Same steps as add_Error; the helper carries only the OnHelp delegate.
        /// </summary>
        public void add_OnHelp(_IBPEngineExEvents_OnHelpEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _IBPEngineExEvents_SinkHelper iSinkHelper = new _IBPEngineExEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_OnHelpDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        /// <summary>
        /// Matches on the OnHelp field alone; a null list or no match does nothing.
        /// </summary>
        public void remove_OnHelp(_IBPEngineExEvents_OnHelpEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPEngineExEvents_SinkHelper iSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (null != iSinkHelper.m_OnHelpDelegate && true == iSinkHelper.m_OnHelpDelegate.Equals(value))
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
        /// Same steps as add_Error; the helper carries only the ObjectCreated delegate.
        /// </summary>
        public void add_ObjectCreated(_IBPEngineExEvents_ObjectCreatedEventHandler value)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _IBPEngineExEvents_SinkHelper iSinkHelper = new _IBPEngineExEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(iSinkHelper, out cookie);
                iSinkHelper.m_dwCookie = cookie;
                iSinkHelper.m_ObjectCreatedDelegate = value;
                m_aEventSinkHelpers.Add(iSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first helper whose ObjectCreated delegate equals value. The connection point
        /// is released when that helper was the last in the list.
        /// </summary>
        public void remove_ObjectCreated(_IBPEngineExEvents_ObjectCreatedEventHandler value)
        {
            lock (this)
            {
                if (null != m_aEventSinkHelpers)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        _IBPEngineExEvents_SinkHelper iSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[i];
                        if (null != iSinkHelper.m_ObjectCreatedDelegate && true == iSinkHelper.m_ObjectCreatedDelegate.Equals(value))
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
        /// if it does not implement that interface. No connection is made until the first add_
        /// call.
        /// </summary>
        public _IBPEngineExEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }   

        /// <summary>
        /// Runs Finalize directly, then tells the garbage collector not to run this object's
        /// finalizer again.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
