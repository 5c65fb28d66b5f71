/*
 * Installs a WCF service authorization manager whose access check simply returns the base class
 * decision.
 */
using System.ServiceModel;


namespace Obnevio.QuickFields.Agent.Services
{
    public class Authorizer : ServiceAuthorizationManager
    {
        protected override bool CheckAccessCore( OperationContext operationContext)
        {
            return base.CheckAccessCore( operationContext);
        }
    }
}
