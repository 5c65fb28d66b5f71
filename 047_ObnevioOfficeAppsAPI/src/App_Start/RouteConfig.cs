using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Obnevio.MelriZa;

namespace Obnevio.OfficeAppsAPI
{
    /// <summary>
    /// The WOPI endpoints go to the handlers of Obnevio.MelriZa (files named orphan... to the
    /// orphan handler); everything else is {controller}/{action}. The application's root is the
    /// integration landing page, which checks its health at healthcheck/index below itself.
    /// </summary>
    public static class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.Add("WopiOrphanFiles", new Route("wopi/files/{fileId}/{*pathInfo}",
                null, new RouteValueDictionary { { "fileId", "orphan.*" } }, new WopiRouteHandler<OrphanWopiHandler>()));
            routes.Add("WopiFiles", new Route("wopi/files/{fileId}/{*pathInfo}", new WopiRouteHandler<QuabeLioWopiHandler>()));
            routes.Add("WopiContainers", new Route("wopi/containers/{containerId}/{*pathInfo}", new WopiRouteHandler<QuabeLioWopiHandler>()));

            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "ObnevioIntegration", action = "Home", id = UrlParameter.Optional });
        }

        private class WopiRouteHandler<THandler> : IRouteHandler
            where THandler : IHttpHandler, new()
        {
            public IHttpHandler GetHttpHandler(RequestContext requestContext)
            {
                return new THandler();
            }
        }
    }
}
