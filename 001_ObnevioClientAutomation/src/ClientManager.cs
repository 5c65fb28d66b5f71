// Stand-in: the entry point to the running desktop clients (a host program reached over COM). The
// desktop client is not part of this build, so no client instance is ever found.
using System;
using System.Collections.Generic;

namespace Obnevio.ClientAutomation
{
    public class ClientManager : IDisposable
    {
        /// <summary>
        /// The running desktop clients on this machine: none, as the desktop client is not installed.
        /// </summary>
        public IList<ClientInstance> GetAllClientInstances()
        {
            return new List<ClientInstance>();
        }

        public void Dispose()
        {
        }
    }
}
