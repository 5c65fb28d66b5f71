/*
 * Connects the zone COM object's outgoing events to .NET delegates through a COM connection point,
 * in the same way as the engine event provider. Construction only keeps the container. The first
 * add_ call runs Init to find the connection point for the interface GUID and to start the helper
 * list. Every add_ advises one new sink helper carrying one delegate and stores its cookie, and
 * every remove_ unadvises the first helper whose delegate of that kind matches. Emptying the list
 * releases the connection point and clears both fields, so the next subscription starts again from
 * Init. All add_ and remove_ bodies lock on the instance.
 */
using System;

namespace SelsaTo
{
	// Summary:
	//     Sinks _IBPZoneExEvents events on a COM object implementing IConnectionPointContainer
	//     interface.
	internal sealed partial class _IBPZoneExEvents_EventProvider : IDisposable
	{
		// Summary:
		//     Initilializes the _IBPZoneExEvents_EventProvider internal data structures.
		private void Init()
		{
			// Init runs only under the lock taken by an add_ method, and only while
			// m_ConnectionPoint is null.
			System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
			// These 16 bytes give the GUID of the zone event interface whose connection point is
			// asked for.
			Guid guid = new Guid(new byte[]
			{
				30,026,187,197,120,177,255,75,174,29,11,231,215,173,234,189
			});
			// If the container lacks this connection point, the failing HRESULT surfaces as an
			// exception, and m_ConnectionPoint and the list keep their previous values.
			m_ConnectionPointContainer.FindConnectionPoint(ref guid, out pCP);
			m_ConnectionPoint = pCP;
			// The list is recreated here because the last removal sets it to null.
			m_aEventSinkHelpers = new System.Collections.ArrayList();
			return;
		}
		// Summary:
		//     Allows caller to register a delegate for _IBPZoneExEvents.OnLeftChanged event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_OnLeftChanged(_IBPZoneExEvents_OnLeftChangedEventHandler value)
		{
			// Monitor.Enter on this serialises subscription changes against the remove_ methods,
			// which take the same lock.
			System.Threading.Monitor.Enter(this);
			try
			{
				// The connection point is looked up lazily, on the first subscription or the first
				// one after all were removed.
				if (m_ConnectionPoint == null) Init();
				_IBPZoneExEvents_SinkHelper eventSinkHelper = new _IBPZoneExEvents_SinkHelper();
				int cookie = 0;
				// Advise hooks the helper to the COM object and yields the cookie. The helper is
				// listed only after Advise succeeds.
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				// The cookie must be kept, because Unadvise in the matching remove_ call
				// identifies the connection by it alone.
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_OnLeftChangedDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPZoneExEvents.OnLeftChanged
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_OnLeftChanged(_IBPZoneExEvents_OnLeftChangedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				// A null list means no subscription exists, so the call returns without doing
				// anything.
				if (m_aEventSinkHelpers != null)
				{
					int index = 0;
					// The count before removal decides below whether this removal empties the
					// list.
					int count = m_aEventSinkHelpers.Count;
					if (0 < count)
					{
						do
						{
							_IBPZoneExEvents_SinkHelper eventSinkHelper = (_IBPZoneExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// Helpers from other add_ methods do not assign
							// m_OnLeftChangedDelegate, so the null check passes over them. Equals
							// matches delegates with the same target and method.
							if (eventSinkHelper.m_OnLeftChangedDelegate != null && eventSinkHelper.m_OnLeftChangedDelegate.Equals(value))
							{
								// The helper is removed at the current index, and the loop stops
								// right after, so at most one helper goes per call.
								m_aEventSinkHelpers.RemoveAt(index);
								// This detaches only this helper's sink, and other subscriptions
								// stay advised.
								m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
								// Example: with a single OnLeftChanged helper, count is 1, so
								// after its removal the connection point is released. With three
								// helpers, count is 3 and the connection point stays.
								if (count <= 1)
								{
									// Releasing the wrapper and nulling the fields makes the next
									// add_ call run Init afresh.
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
									break;
								}
								break;
							}
							else
							{
								// Advances only when there is no match. The do-while stops when
								// index reaches count.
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
		//     Allows caller to register a delegate for _IBPZoneExEvents.OnTopChanged event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_OnTopChanged(_IBPZoneExEvents_OnTopChangedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				// Same lazy Init as the other add_ methods: the connection point is shared by all
				// zone subscriptions.
				if (m_ConnectionPoint == null) Init();
				_IBPZoneExEvents_SinkHelper eventSinkHelper = new _IBPZoneExEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// Only the OnTopChanged field is set on this helper.
				eventSinkHelper.m_OnTopChangedDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPZoneExEvents.OnTopChanged
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_OnTopChanged(_IBPZoneExEvents_OnTopChangedEventHandler value)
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
							_IBPZoneExEvents_SinkHelper eventSinkHelper = (_IBPZoneExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// Worked case: the list holds an OnLeftChanged helper at 0 and an
							// OnTopChanged helper at 1. Index 0 has a null OnTopChanged field, so
							// index becomes 1, which matches, and count 2 keeps the connection
							// point.
							if (eventSinkHelper.m_OnTopChangedDelegate != null && eventSinkHelper.m_OnTopChangedDelegate.Equals(value))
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
		//     Allows caller to register a delegate for _IBPZoneExEvents.OnWidthChanged event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_OnWidthChanged(_IBPZoneExEvents_OnWidthChangedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null) Init();
				_IBPZoneExEvents_SinkHelper eventSinkHelper = new _IBPZoneExEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// Each width handler is advised separately, so two handlers mean two helpers and
				// two cookies.
				eventSinkHelper.m_OnWidthChangedDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPZoneExEvents.OnWidthChanged
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_OnWidthChanged(_IBPZoneExEvents_OnWidthChangedEventHandler value)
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
							_IBPZoneExEvents_SinkHelper eventSinkHelper = (_IBPZoneExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// The match is keyed on m_OnWidthChangedDelegate, and the first equal
							// delegate is the one removed.
							if (eventSinkHelper.m_OnWidthChangedDelegate != null && eventSinkHelper.m_OnWidthChangedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
								// count includes helpers of every zone event, so the release
								// happens only when the last subscription of any kind goes.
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
		//     Allows caller to register a delegate for _IBPZoneExEvents.OnHeightChanged
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_OnHeightChanged(_IBPZoneExEvents_OnHeightChangedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null) Init();
				_IBPZoneExEvents_SinkHelper eventSinkHelper = new _IBPZoneExEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// The height delegate is stored after Advise. If Advise throws, the finally block
				// releases the lock with nothing listed.
				eventSinkHelper.m_OnHeightChangedDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPZoneExEvents.OnHeightChanged
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_OnHeightChanged(_IBPZoneExEvents_OnHeightChangedEventHandler value)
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
							_IBPZoneExEvents_SinkHelper eventSinkHelper = (_IBPZoneExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// A delegate added twice occupies two helpers, and each
							// remove_OnHeightChanged call takes out only the first one found.
							if (eventSinkHelper.m_OnHeightChangedDelegate != null && eventSinkHelper.m_OnHeightChangedDelegate.Equals(value))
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
		//     Allows caller to register a delegate for _IBPZoneExEvents.OnUnitsChanged event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_OnUnitsChanged(_IBPZoneExEvents_OnUnitsChangedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null) Init();
				_IBPZoneExEvents_SinkHelper eventSinkHelper = new _IBPZoneExEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// Only m_OnUnitsChanged is assigned, which is the field remove_OnUnitsChanged
				// later looks for.
				eventSinkHelper.m_OnUnitsChangedDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPZoneExEvents.OnUnitsChanged
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_OnUnitsChanged(_IBPZoneExEvents_OnUnitsChangedEventHandler value)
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
							_IBPZoneExEvents_SinkHelper eventSinkHelper = (_IBPZoneExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// A delegate that was never added makes the loop walk the whole list
							// without a match and change nothing.
							if (eventSinkHelper.m_OnUnitsChangedDelegate != null && eventSinkHelper.m_OnUnitsChangedDelegate.Equals(value))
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
		//     Allows caller to register a delegate for _IBPZoneExEvents.OnNameChanged event.
		//
		// Parameters:
		//   value:
		//     Delegate to register.
		public void add_OnNameChanged(_IBPZoneExEvents_OnNameChangedEventHandler value)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null) Init();
				_IBPZoneExEvents_SinkHelper eventSinkHelper = new _IBPZoneExEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				// The name-change delegate goes on its own freshly advised helper.
				eventSinkHelper.m_OnNameChangedDelegate = value;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		// Summary:
		//     Allows caller to unregister a delegate from _IBPZoneExEvents.OnNameChanged
		//     event.
		//
		// Parameters:
		//   value:
		//     Delegate to unregister.
		public void remove_OnNameChanged(_IBPZoneExEvents_OnNameChangedEventHandler value)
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
							_IBPZoneExEvents_SinkHelper eventSinkHelper = (_IBPZoneExEvents_SinkHelper)m_aEventSinkHelpers[index];
							// The match is keyed on m_OnNameChangedDelegate, and null fields from
							// other subscriptions are skipped.
							if (eventSinkHelper.m_OnNameChangedDelegate != null && eventSinkHelper.m_OnNameChangedDelegate.Equals(value))
							{
								m_aEventSinkHelpers.RemoveAt(index);
								m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
								if (count <= 1)
								{
									// When this was the last helper, the connection point is
									// released and both fields return to null.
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
		/// Only stores the container, and the cast throws InvalidCastException for an object that
		/// does not implement IConnectionPointContainer. The connection point is found later, on
		/// the first add_ call.
		/// </summary>
		public _IBPZoneExEvents_EventProvider(object container)
		{
			m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
		}

		// Summary:
		//     Releases all resources used by this object.
		public void Dispose()
		{
			// Calls the class's Finalize logic now, then suppresses the garbage collector's own
			// finalization of this instance.
			Finalize();
			System.GC.SuppressFinalize(this);
		}
	}
}
