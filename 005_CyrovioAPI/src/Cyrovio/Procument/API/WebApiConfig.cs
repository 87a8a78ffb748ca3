/*
 * Sets up Web API at startup. Attribute routes are mapped first, the XML formatter is removed so
 * responses use the remaining formatters, and then two convention routes are added in order.
 */
namespace Cyrovio.Procument.API
{
    using System.Collections.Generic;
    using System.Web.Http;

    /// <summary>
    /// Web api config.
    /// </summary>
    public static class WebApiConfig
    {
        /// <summary>
        /// Register the specified config.
        /// </summary>
        /// <param name="config">Config.</param>
        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();
            config.Formatters.Remove(GlobalConfiguration.Configuration.Formatters.XmlFormatter);
            // Registered before DefaultApi so that api/x/top/5 binds top=5 here instead of being
            // read as action "top" with id 5. A bare api/x/top gets top=100.
            config.Routes.MapHttpRoute(
                  name: "route",
                  routeTemplate: "api/{controller}/top/{top}",
                  defaults: new { top = 100 }
                  );
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
