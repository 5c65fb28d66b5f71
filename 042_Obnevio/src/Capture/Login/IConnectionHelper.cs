/*
 * Declares the server lookups a login flow needs: server lists, a server's repositories, and
 * whether a server supports LFDS.
 */
using System.Collections.Generic;

namespace Obnevio.Capture.Login
{
    public interface IConnectionHelper
    {
        ICollection<string> GetServers();
        ICollection<string> GetServerRepositories(string server, bool useTls);
        bool IsLfdsSupported(string server, bool useTls, out string address, out string realm);
    }
}
