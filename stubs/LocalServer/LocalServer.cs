// Stand-in glue: points the app, notification and error-report configurations at the local server stand-in.
using Skeleton.Mobile.Framework.Data.Configuration;
using System;

namespace LocalServer
{
    public static class ServerAddress
    {
        public const string Variable = "TELDANEX_SERVER";
        public const string Default = "http://127.0.0.1:5080";

        /// <summary>
        /// The server from the environment variable, else the default on this machine.
        /// </summary>
        public static string FromEnvironment => Environment.GetEnvironmentVariable(Variable) ?? Default;

        /// <summary>
        /// Replaces scheme, host and port of every service URL of the factory's configurations and keeps
        /// the path. The configurations are cached for the process, so this holds for every factory.
        /// The Device must be initialised first (the configurations read the settings).
        /// </summary>
        public static void PointAt(AbsConfigurationFactory factory, string address)
        {
            var server = new Uri(address);
            foreach (var configuration in new[] { factory.AppWebServiceConfiguration, factory.NotificationServiceConfiguration, factory.ErrorReportWebServiceConfiguration })
            {
                foreach (var service in configuration.WebServiceList)
                {
                    service.URL = new UriBuilder(service.URL) { Scheme = server.Scheme, Host = server.Host, Port = server.Port }.Uri.AbsoluteUri;
                }
            }
        }
    }
}
