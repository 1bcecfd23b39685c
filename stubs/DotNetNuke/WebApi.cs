// Stand-in for DotNetNuke's Web API framework (DotNetNuke.Web.dll). No registry serves DotNetNuke;
// routes map to DesktopModules/{folder}/API/{url}, and the one host user is always authorized.
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Routing;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Web.Api
{
    public abstract class DnnApiController : ApiController
    {
        public PortalSettings PortalSettings
        {
            get { return PortalSettings.Current; }
        }
    }

    public class DnnAuthorizeAttribute : AuthorizeAttribute
    {
        protected override bool IsAuthorized(HttpActionContext actionContext)
        {
            return UserController.Instance.GetCurrentUserInfo().IsSuperUser;
        }
    }

    /// <summary>Rights of the given level on the request's module; the one host user holds them on every module.</summary>
    public class DnnModuleAuthorizeAttribute : DnnAuthorizeAttribute
    {
        public DotNetNuke.Security.SecurityAccessLevel AccessLevel { get; set; }
    }

    public interface IMapRoute
    {
        IList<Route> MapHttpRoute(string moduleFolderName, string routeName, string url, string[] namespaces);
    }

    public interface IServiceRouteMapper
    {
        void RegisterRoutes(IMapRoute mapRouteManager);
    }

    public class ServicesRoutingManager : IMapRoute
    {
        public IList<Route> MapHttpRoute(string moduleFolderName, string routeName, string url, string[] namespaces)
        {
            var route = RouteTable.Routes.MapHttpRoute(moduleFolderName + "-" + routeName, "DesktopModules/" + moduleFolderName + "/API/" + url);
            return new List<Route> { route };
        }
    }
}
