// Stand-in for the native capture engine (not the product's code): COM connection points, so the
// Batch Processor can Advise its event sinks on the stand-in session and engine as it does on the
// real COM servers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace CaptureEngine
{
    /// <summary>One outgoing event interface: the sinks advised on it, by cookie.</summary>
    public sealed class ConnectionPoint : IConnectionPoint
    {
        readonly IConnectionPointContainer container;
        readonly Guid iid;
        readonly Dictionary<int, object> sinks = new Dictionary<int, object>();
        int nextCookie = 1;

        public ConnectionPoint(IConnectionPointContainer container, Guid iid)
        {
            this.container = container;
            this.iid = iid;
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = iid;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = container;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (sinks)
            {
                pdwCookie = nextCookie++;
                sinks[pdwCookie] = pUnkSink;
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (sinks)
                sinks.Remove(dwCookie);
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotSupportedException();
        }

        /// <summary>The advised sinks that implement <typeparamref name="T"/>.</summary>
        public List<T> Sinks<T>() where T : class
        {
            List<T> result = new List<T>();
            lock (sinks)
                foreach (object sink in sinks.Values)
                    if (sink is T typed)
                        result.Add(typed);
            return result;
        }
    }

    /// <summary>Base of the stand-in COM servers: a connection point per outgoing interface.</summary>
    public abstract class ConnectionPointContainer : IConnectionPointContainer
    {
        readonly Dictionary<Guid, ConnectionPoint> points = new Dictionary<Guid, ConnectionPoint>();

        protected ConnectionPointContainer(params Type[] eventInterfaces)
        {
            foreach (Type eventInterface in eventInterfaces)
                points[eventInterface.GUID] = new ConnectionPoint(this, eventInterface.GUID);
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ConnectionPoint point;
            if (!points.TryGetValue(riid, out point))
                throw new System.Runtime.InteropServices.COMException("No such connection point", unchecked((int)0x80040200));
            ppCP = point;
        }

        /// <summary>Calls every sink advised for <typeparamref name="T"/>.</summary>
        protected void Raise<T>(Action<T> call) where T : class
        {
            ConnectionPoint point;
            if (points.TryGetValue(typeof(T).GUID, out point))
                foreach (T sink in point.Sinks<T>())
                    call(sink);
        }
    }
}
