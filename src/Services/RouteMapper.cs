/*
 * Registers the module's single Web API route, sending {controller}/{action} URLs to controllers
 * in the Fusion.PhotoAlbum.Services namespace.
 */
using DotNetNuke.Web.Api;

namespace Fusion.PhotoAlbum.Services
{
    public class RouteMapper : IServiceRouteMapper
    {
        public void RegisterRoutes(IMapRoute mapRouteManager)
        {
            mapRouteManager.MapHttpRoute("Fusion.PhotoAlbum", "default", "{controller}/{action}", new[] { "Fusion.PhotoAlbum.Services" });
        }
    }
}
