using System.Web.Mvc;
using WopiLogger;

namespace Obnevio.OfficeAppsAPI.Utils
{
    /// <summary>
    /// Request/response logging of a controller action: every message starts with the
    /// controller and the action it logs for.
    /// </summary>
    public class ControllerLogger : HttpLogger
    {
        private const string LOGGER_NAME = "Controller";

        private readonly string _controllerName;
        private readonly string _actionName;

        public ControllerLogger(Controller controller)
            : base(LOGGER_NAME)
        {
            _controllerName = controller.GetType().Name;
            _actionName = controller.RouteData?.Values["action"] as string;
        }

        protected override string GetMessageFormat(out object[] args)
        {
            args = new object[] { _controllerName, _actionName };
            return "{controller} {controllerAction}";
        }
    }
}
