/*
 * Adds to BaseExecutor2 a helper that builds a repository Session from connection arguments and
 * logs it in with the delegated access token credentials. The session is returned open, so the
 * caller owns it.
 */
using Obnevio.DistributedComputingCluster.Modules.RepositoryAccessDTO;
using Obnevio.DistributedProcessing.Common.Logging;
using Obnevio.RepositoryAccess;

namespace Obnevio.DistributedComputingCluster.Common.Modules
{
    public abstract class LfsBaseExecutor : BaseExecutor2
    {
        protected Session CreateSession( DccLfsConnectionArgs connectionArgs )
        {
            var session = new Session();
            session.ApplicationName = "$APP_ID_PLACEHOLDER$Obnevio Distributed Computing Cluster";
            // Non-positive ports fall back to defaults: for example, Port 0 gives 80 and
            // SecurePort -1 gives 443.
            int port = connectionArgs.Port > 0 ? connectionArgs.Port : 80;
            int securePort = connectionArgs.SecurePort > 0 ? connectionArgs.SecurePort : 443;
            var repoReg = new RepositoryRegistration( connectionArgs.ServerHostName, connectionArgs.RepositoryName, port, securePort );
            // Both ports go into the registration, and the secure flag decides which kind of
            // connection the session uses.
            if( connectionArgs.UseSecureConnection )
            {
                session.IsSecure = true;
            }
            session.LogIn( connectionArgs.DelegatedAccessTokenUserName, connectionArgs.DelegatedAccessTokenPassword, repoReg );
            return session;
        }
    }
}
