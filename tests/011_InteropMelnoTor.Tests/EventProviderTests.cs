using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Xunit;

namespace Interop.MelnoTor.Tests
{
    /// <summary>
    /// Plays the native text control: a connection point container with one connection point that
    /// keeps the advised sinks by cookie and can raise notifications on them.
    /// </summary>
    internal sealed class FakeTextControl : IConnectionPointContainer, IConnectionPoint
    {
        /// <summary>
        /// Sinks are keyed by cookie. Cookies start at 100 and rise by one for each Advise, so the
        /// tests can predict them.
        /// </summary>
        public readonly Dictionary<int, object> Sinks = new Dictionary<int, object>();
        public readonly List<int> Unadvised = new List<int>();
        public Guid RequestedInterface;
        private int nextCookie = 100;

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            RequestedInterface = riid;
            // Every interface id gets this same point. The id asked for is kept so a test can
            // check it.
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = nextCookie++;
            Sinks.Add(pdwCookie, pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            Unadvised.Add(dwCookie);
            Sinks.Remove(dwCookie);
        }

        public void RaiseTextModeChange(uint mode)
        {
            // The sinks are copied first, so a handler that unadvises during the raise does not
            // change the collection being walked.
            foreach (object sink in new List<object>(Sinks.Values))
                ((_DLFTextEvents)sink).TextModeChange(mode);
        }

        /// <summary>
        /// The provider is not expected to call these, so they throw.
        /// </summary>
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
        public void GetConnectionInterface(out Guid pIID) { throw new NotSupportedException(); }
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = this; }
        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
    }

    public class EventProviderTests
    {
        /// <summary>
        /// Creates the event provider the way the runtime does for a control's event interface.
        /// </summary>
        private static _DLFTextEvents_Event Events(FakeTextControl control)
        {
            // The interface's ComEventInterface attribute names the provider type. It is built
            // with the control as its connection point container.
            var attribute = typeof(_DLFTextEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>();
            return (_DLFTextEvents_Event)Activator.CreateInstance(attribute.EventProvider, control);
        }

        [Fact]
        public void ControlNotificationReachesHandlerAddedThroughEventInterface()
        {
            var control = new FakeTextControl();
            var events = Events(control);
            var modes = new List<uint>();

            events.TextModeChange += mode => modes.Add(mode);
            control.RaiseTextModeChange(3);

            // The provider asks for the connection point of the sink interface's GUID.
            Assert.Equal(typeof(_DLFTextEvents).GUID, control.RequestedInterface);
            // One handler gives one sink.
            Assert.Single(control.Sinks);
            Assert.Equal(new uint[] { 3 }, modes);
        }

        [Fact]
        public void RemovingOneHandlerUnadvisesOnlyItsSink()
        {
            var control = new FakeTextControl();
            var events = Events(control);
            var first = new List<uint>();
            var second = new List<uint>();
            _DLFTextEvents_TextModeChangeEventHandler firstHandler = mode => first.Add(mode);

            events.TextModeChange += firstHandler;
            events.TextModeChange += mode => second.Add(mode);
            // Removing a handler that was never added, on another event, must unadvise nothing.
            events.TextModeRequest -= mode => { };
            events.TextModeChange -= firstHandler;
            control.RaiseTextModeChange(7);

            // Only cookie 100, the first handler's sink, is unadvised. The second sink, 101, still
            // receives 7.
            Assert.Equal(new[] { 100 }, control.Unadvised);
            Assert.Empty(first);
            Assert.Equal(new uint[] { 7 }, second);
        }

        [Fact]
        public void DisposeUnadvisesEverySink()
        {
            var control = new FakeTextControl();
            var events = Events(control);

            events.TextModeChange += mode => { };
            events.CriticalError += error => { };
            ((IDisposable)events).Dispose();

            // Dispose unadvises every sink in the order they were advised, one for each event that
            // has a handler.
            Assert.Equal(new[] { 100, 101 }, control.Unadvised);
            Assert.Empty(control.Sinks);
        }
    }
}
