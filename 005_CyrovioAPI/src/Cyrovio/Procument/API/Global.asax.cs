namespace Cyrovio.Procument.API
{
    using System.Web;
    using System.Web.Http;

    /// <summary>
    /// Web API application.
    /// </summary>
    public class WebApiApplication : HttpApplication
    {
        /// <summary>
        /// Configures Web API when the application starts.
        /// </summary>
        protected void Application_Start()
        {
            // Configure runs Register once at startup and then finalizes the configuration.
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
