/*
 * Connects the zone-independent engine COM object's outgoing events to .NET delegates through the
 * COM connection-point protocol. The constructor only stores the container. The first add_ call
 * runs Init, which looks up the connection point for the event interface's GUID and starts an
 * empty list of sink helpers. Each add_ call advises a new sink helper that holds one delegate and
 * keeps its cookie. Each remove_ call unadvises the first helper whose delegate of that kind
 * equals the argument, and removing the last helper also releases the connection point so the next
 * add_ starts over. Every add_ and remove_ body runs under a lock on the instance.
 */
using System;

namespace SelsaTo
{
	// Summary:
	//     Sinks _IBPEngineExEvents events on a COM object implementing IConnectionPointContainer
	//     interface.
	internal sealed partial class _IBPEngineExEvents_EventProvider : IDisposable
	{
		// Summary:
		//     Initilializes the _IBPEngineExEvents_EventProvider internal data structures.
		private void Init()
		{
			// Init is reached only from the add_ methods, when m_ConnectionPoint is null and the
			// caller already holds the lock on this instance.
			System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
			// These 16 bytes are the GUID of the outgoing event interface whose connection point
			// is requested, passed to Guid in its byte-array layout.
			Guid guid = new Guid(new byte[]
			{
				13,155,251,95,58,234,128,65,166,41,51,135,11,59,74,161
			});
			// FindConnectionPoint takes the GUID by ref as the interop signature declares. If the
			// container has no such point, the failing HRESULT comes back as an exception before
			// the fields below are assigned, so both stay as they were.
			m_ConnectionPointContainer.FindConnectionPoint(ref guid, out pCP);
			m_ConnectionPoint = pCP;
			// A fresh list is made on every Init. Removing the last helper sets the list to null,
			// so a later add_ rebuilds both fields here.
			m_aEventSinkHelpers = new System.Collections.ArrayList();
			return;
		}
		// Summary:
		//     Allows caller to register a delegate for _IBPEngineExEvents.Error event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_Error(_IBPEngineExEvents_ErrorEventHandler value)
		{
			// Locking on this keeps the connection point, the list and Init's lazy set-up from
			// being changed by two add_ or remove_ calls at once.
			System.Threading.Monitor.Enter(this);
			try
			{
				// Lazy set-up: the first subscription, or the first one after the last was
				// removed, runs Init.
				if (m_ConnectionPoint == null) Init();
				// Each subscription gets its own helper and its own Advise call. This method
				// assigns only the helper's Error delegate field.
				_IBPEngineExEvents_SinkHelper eventSinkHelper = new _IBPEngineExEvents_SinkHelper();
				int cookie = 0;
				// Advise registers the helper as an event sink with the COM object and returns the
				// cookie that names this one connection. If it throws, the finally block still
				// releases the lock and the helper is never listed.
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				// The cookie is kept on the helper because remove_Error needs it to call Unadvise.
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_ErrorDelegate = value;
				// Listing the helper is what lets the remove_ methods find it again by its
				// delegate.
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPEngineExEvents.Error event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_Error(_IBPEngineExEvents_ErrorEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				// The list is null before any add_ call and after the last helper was removed. In
				// that case there is nothing to unsubscribe and the call does nothing.
				if (m_aEventSinkHelpers != null)
				{
					int index = 0;
					// count is read before any removal, and it later decides whether the removed
					// helper was the last one.
					int count = m_aEventSinkHelpers.Count;
					if (0 < count)
					{
						do
						{
							_IBPEngineExEvents_SinkHelper eventSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// The null check skips helpers made by the other add_ methods, which
							// do not assign this field. Delegate Equals compares target and
							// method, so a new but equivalent delegate instance still matches.
							if (eventSinkHelper.m_ErrorDelegate != null && eventSinkHelper.m_ErrorDelegate.Equals(value))
							{
								// Only the first match is removed, so a delegate added twice needs
								// two remove_Error calls.
								m_aEventSinkHelpers.RemoveAt(index);
								// Unadvise with the stored cookie detaches this helper's sink from
								// the COM object.
								m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
								// count was taken before RemoveAt, so count <= 1 means the list is
								// now empty. Example: with one Error helper, count is 1, it is
								// removed and the connection point is released. With an Error and
								// a Warning helper, count is 2, and the Warning subscription keeps
								// the connection point open.
								if (count <= 1)
								{
									// Releasing the runtime callable wrapper and nulling both
									// fields returns the provider to its unsubscribed state, so
									// the next add_ call goes through Init again.
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
									break;
								}
								break;
							}
							else
							{
								// No match at this index, so step on. The loop ends once every
								// index below count has been checked.
								index++;
							}
						}
						while (index < count);
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to register a delegate for _IBPEngineExEvents.Warning event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_Warning(_IBPEngineExEvents_WarningEventHandler value)
		{
			// These are the same lock, lazy Init and advise steps as add_Error, and only the
			// delegate field differs.
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null) Init();
				_IBPEngineExEvents_SinkHelper eventSinkHelper = new _IBPEngineExEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// Only m_WarningDelegate is set, which is the field remove_Warning searches for.
				eventSinkHelper.m_WarningDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPEngineExEvents.Warning event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_Warning(_IBPEngineExEvents_WarningEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int index = 0;
					int count = m_aEventSinkHelpers.Count;
					if (0 < count)
					{
						do
						{
							_IBPEngineExEvents_SinkHelper eventSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// Worked case: the list holds an Error helper then a Warning helper.
							// remove_Warning finds m_WarningDelegate null at index 0 and moves to
							// index 1, where it matches. Since count is 2, the connection point
							// stays open for the Error helper.
							if (eventSinkHelper.m_WarningDelegate != null && eventSinkHelper.m_WarningDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
								if (count <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
									break;
								}
								break;
							}
							else
							{
								index++;
							}
						}
						while (index < count);
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to register a delegate for _IBPEngineExEvents.Info event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_Info(_IBPEngineExEvents_InfoEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null) Init();
				_IBPEngineExEvents_SinkHelper eventSinkHelper = new _IBPEngineExEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// Each Info handler is advised on its own, separately from any other subscription,
				// so every handler holds its own COM connection.
				eventSinkHelper.m_InfoDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPEngineExEvents.Info event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_Info(_IBPEngineExEvents_InfoEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int index = 0;
					int count = m_aEventSinkHelpers.Count;
					if (0 < count)
					{
						do
						{
							_IBPEngineExEvents_SinkHelper eventSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// Matching uses m_InfoDelegate only, so helpers for other events are
							// never touched even if they hold an equal delegate.
							if (eventSinkHelper.m_InfoDelegate != null && eventSinkHelper.m_InfoDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
								// The test counts helpers of every kind together, so the
								// connection point is released only when no subscription of any
								// event remains.
								if (count <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
									break;
								}
								break;
							}
							else
							{
								index++;
							}
						}
						while (index < count);
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to register a delegate for _IBPEngineExEvents.EngineStarted event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_EngineStarted(_IBPEngineExEvents_EngineStartedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null) Init();
				_IBPEngineExEvents_SinkHelper eventSinkHelper = new _IBPEngineExEvents_SinkHelper();
				int cookie = 0;
				// Advise runs before the delegate is stored and before the list entry is added, so
				// a throwing Advise leaves nothing behind in the list.
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_EngineStartedDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPEngineExEvents.EngineStarted
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_EngineStarted(_IBPEngineExEvents_EngineStartedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int index = 0;
					int count = m_aEventSinkHelpers.Count;
					if (0 < count)
					{
						do
						{
							_IBPEngineExEvents_SinkHelper eventSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// The same match-by-field rule applies here, keyed on
							// m_EngineStartedDelegate.
							if (eventSinkHelper.m_EngineStartedDelegate != null && eventSinkHelper.m_EngineStartedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
								if (count <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
									break;
								}
								break;
							}
							else
							{
								index++;
							}
						}
						while (index < count);
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to register a delegate for _IBPEngineExEvents.EngineStopped event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_EngineStopped(_IBPEngineExEvents_EngineStoppedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null) Init();
				_IBPEngineExEvents_SinkHelper eventSinkHelper = new _IBPEngineExEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// The helper made here carries only the EngineStopped delegate, and its cookie
				// ties it to this single advise.
				eventSinkHelper.m_EngineStoppedDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPEngineExEvents.EngineStopped
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_EngineStopped(_IBPEngineExEvents_EngineStoppedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int index = 0;
					int count = m_aEventSinkHelpers.Count;
					if (0 < count)
					{
						do
						{
							_IBPEngineExEvents_SinkHelper eventSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// A delegate that was never added makes the loop walk the whole list,
							// find nothing and leave every field unchanged.
							if (eventSinkHelper.m_EngineStoppedDelegate != null && eventSinkHelper.m_EngineStoppedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
								if (count <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
									break;
								}
								break;
							}
							else
							{
								index++;
							}
						}
						while (index < count);
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to register a delegate for _IBPEngineExEvents.PageCreated event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_PageCreated(_IBPEngineExEvents_PageCreatedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null) Init();
				_IBPEngineExEvents_SinkHelper eventSinkHelper = new _IBPEngineExEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// Stores the PageCreated delegate on the freshly advised helper, so
				// remove_PageCreated can find it by this field.
				eventSinkHelper.m_PageCreatedDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPEngineExEvents.PageCreated
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_PageCreated(_IBPEngineExEvents_PageCreatedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int index = 0;
					int count = m_aEventSinkHelpers.Count;
					if (0 < count)
					{
						do
						{
							_IBPEngineExEvents_SinkHelper eventSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// Matching is keyed on m_PageCreatedDelegate, and the first equal one
							// wins.
							if (eventSinkHelper.m_PageCreatedDelegate != null && eventSinkHelper.m_PageCreatedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
								if (count <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
									break;
								}
								break;
							}
							else
							{
								index++;
							}
						}
						while (index < count);
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to register a delegate for _IBPEngineExEvents.DocumentCreated
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_DocumentCreated(_IBPEngineExEvents_DocumentCreatedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null) Init();
				_IBPEngineExEvents_SinkHelper eventSinkHelper = new _IBPEngineExEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// This is the DocumentCreated subscription, set up the same way as the others with
				// its own helper and cookie.
				eventSinkHelper.m_DocumentCreatedDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPEngineExEvents.DocumentCreated
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_DocumentCreated(_IBPEngineExEvents_DocumentCreatedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers != null)
				{
					int index = 0;
					int count = m_aEventSinkHelpers.Count;
					if (0 < count)
					{
						do
						{
							_IBPEngineExEvents_SinkHelper eventSinkHelper = (_IBPEngineExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// Matching is keyed on m_DocumentCreatedDelegate. A null or unequal
							// field moves the search to the next index.
							if (eventSinkHelper.m_DocumentCreatedDelegate != null && eventSinkHelper.m_DocumentCreatedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
								if (count <= 1)
								{
									// Once the last subscription is gone, the connection point is
									// released and both fields are cleared.
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
									break;
								}
								break;
							}
							else
							{
								index++;
							}
						}
						while (index < count);
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// The constructor only stores the container. The cast throws InvalidCastException if the
		/// object does not implement IConnectionPointContainer, and no connection point is looked
		/// up until the first add_ call.
		/// </summary>
		public _IBPEngineExEvents_EventProvider(object container)
		{
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
		}

		// Summary:
		//     Releases all resources used by this object.
		public void Dispose()
		{
			// Runs the class's Finalize logic directly, then tells the garbage collector not to
			// run it again for this instance.
			Finalize();
			System.GC.SuppressFinalize(this);
		}
	}
}
