// Stand-in: one running desktop client process (a host program reached over COM) and its windows.
using System;
using System.Collections.Generic;

namespace Obnevio.ClientAutomation
{
    public class ClientInstance : IDisposable
    {
        private readonly List<ClientWindow> windows = new List<ClientWindow>();

        public ClientInstance(int processId)
        {
            ProcessID = processId;
        }

        public int ProcessID { get; private set; }

        public IList<ClientWindow> GetAllClientWindows()
        {
            return windows;
        }

        public void Dispose()
        {
        }
    }
}
