namespace Cyrovio.Common.Utils
{
    using System;
    using System.IO;
    using System.Web.Hosting;

    /// <summary>
    /// Paths of the configuration given from the application root ("~/App_Data/...").
    /// </summary>
    internal static class AppPath
    {
        public static string Resolve(string path)
        {
            if (string.IsNullOrEmpty(path) || !path.StartsWith("~"))
                return path;
            return HostingEnvironment.IsHosted
                ? HostingEnvironment.MapPath(path)
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('~', '/'));
        }
    }
}
