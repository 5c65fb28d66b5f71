namespace Obnevio.MelriZa
{
    /// <summary>
    /// Holds the host's token handler for the access checks and operations. Without a
    /// registered handler no token resolves.
    /// </summary>
    internal class WopiHostWrapper
    {
        public static readonly WopiHostWrapper Instance = new WopiHostWrapper();

        /// <summary>
        /// Volatile so that a handler set on one thread is seen by requests on others. SetHandler
        /// may also replace it or clear it with null.
        /// </summary>
        private volatile IWopiHost _handler;

        private WopiHostWrapper()
        {
        }

        public void SetHandler(IWopiHost handler)
        {
            _handler = handler;
        }

        public bool TryGetOrphanFileInfo(string accessToken, out OrphanFileInfo orphanFileInfo)
        {
            // Read once into a local so that a concurrent SetHandler cannot swap the handler
            // between the null check and the call.
            IWopiHost handler = _handler;
            if (handler == null)
            {
                orphanFileInfo = null;
                return false;
            }
            // Success also requires non-null info, so callers can use it without checking.
            return handler.TryGetOrphanFileInfo(accessToken, out orphanFileInfo) && orphanFileInfo != null;
        }

        public bool TryGetRepositoryInfo(string accessToken, out string repositoryAccessToken, out RepositoryInfo repositoryInfo)
        {
            IWopiHost handler = _handler;
            if (handler == null)
            {
                repositoryAccessToken = null;
                repositoryInfo = null;
                return false;
            }
            return handler.TryGetRepositoryInfo(accessToken, out repositoryAccessToken, out repositoryInfo) && repositoryInfo != null;
        }
    }
}
