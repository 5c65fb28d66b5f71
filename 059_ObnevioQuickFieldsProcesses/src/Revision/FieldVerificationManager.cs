using System.Collections.Generic;

namespace Obnevio.QuickFields.Processes.Revision
{
    /// <summary>
    /// Which real-time data process a verification mark belongs to: each lookup or verification
    /// process registers under the mark it sets on the fields it verifies, for as long as it lives.
    /// </summary>
    internal static class FieldVerificationManager
    {
        private static readonly Dictionary<string, DataRevisionProcess> instances = new Dictionary<string, DataRevisionProcess>();
        private static readonly object sync = new object();

        public static void RegisterInstance(string mark, DataRevisionProcess process)
        {
            lock (sync)
            {
                instances[mark] = process;
            }
        }

        /// <summary>
        /// Moves the registration from the old mark to the new one (a process read from a session
        /// takes its stored mark).
        /// </summary>
        public static void ChangeRegistration(string oldMark, string newMark)
        {
            lock (sync)
            {
                DataRevisionProcess process;
                if (instances.TryGetValue(oldMark, out process))
                {
                    instances.Remove(oldMark);
                    instances[newMark] = process;
                }
            }
        }

        public static void UnregisterIntsance(string mark)
        {
            lock (sync)
            {
                instances.Remove(mark);
            }
        }
    }
}
