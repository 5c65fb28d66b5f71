using Obnevio.OfficePlugin.Base;
using Obnevio.RepositoryAccess;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// toolkits model for security right
    /// </summary>
    public class CommonTrusteeAttribute
    {
    }
}
