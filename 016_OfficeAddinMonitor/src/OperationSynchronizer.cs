using System.Collections.Generic;
using System.Threading;

namespace OfficeAddinMonitor
{
    /// <summary>
    /// Signals between requests by key (an operation id or an import token). A signal given before
    /// anyone waits is kept until one Wait takes it.
    /// </summary>
    public static class OperationSynchronizer
    {
        private static readonly Dictionary<string, AutoResetEvent> signals = new Dictionary<string, AutoResetEvent>();

        public static void Notify(string key)
        {
            GetSignal(key).Set();
        }

        /// <summary>
        /// True when the key was signalled within the timeout.
        /// </summary>
        public static bool Wait(string key, int millisecondsTimeout)
        {
            return GetSignal(key).WaitOne(millisecondsTimeout);
        }

        private static AutoResetEvent GetSignal(string key)
        {
            lock (signals)
            {
                if (!signals.TryGetValue(key, out var signal))
                {
                    signal = new AutoResetEvent(false);
                    signals[key] = signal;
                }
                return signal;
            }
        }
    }
}
