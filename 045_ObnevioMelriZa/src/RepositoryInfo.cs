/*
 * Mutable settings record for a repository: its names, server and host server, port, and SSL flag.
 * Nothing here validates them, so Port defaults to 0 and the strings default to null.
 */
namespace Obnevio.MelriZa
{
    public class RepositoryInfo
    {
        public string Name
        {
            get;
            set;
        }

        public string ServerName
        {
            get;
            set;
        }

        public bool UseSSL
        {
            get;
            set;
        }

        public int Port
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public string HostServer
        {
            get;
            set;
        }
    }
}
