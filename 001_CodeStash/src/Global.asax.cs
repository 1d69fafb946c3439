/*
 * Sets up routing and installs CodeStashControllerFactory at application start, so every
 * controller is built by that factory.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace CodeStash
{
    public class MvcApplication : HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Keeps .axd handler requests away from MVC routing.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // "/" goes to CodeSnippet/Index. "/Rest/Search" goes to RestController.Search with no
            // id.
            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "CodeSnippet", action = "Index", id = UrlParameter.Optional });
        }

        protected void Application_Start()
        {
            RegisterRoutes(RouteTable.Routes);
            ControllerBuilder.Current.SetControllerFactory(new CodeStashControllerFactory());
        }
    }
}
