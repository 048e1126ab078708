using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.Framework.Data.Interfaces;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService.Models;
using TeldaNex.Tests.Support;

namespace TeldaNex.Tests.Data
{
    /// <summary>
    /// The app's service lists (as in 005's factory), so the configurations cached for the process
    /// hold the same values whichever factory fills the cache first.
    /// </summary>
    public class TestConfigurationFactory : AbsConfigurationFactory
    {
        public override IConfig SFMConfiguration => null;

        protected override List<WebServiceModel> AppWebServiceList => new List<WebServiceModel>
        {
            new WebServiceModel(0, "Test", "https://test.vendor.example/TeldaNex/TeldaNexWebservice/api/", "http://www.vendor.example/vendor-framework"),
            new WebServiceModel(1, "Production", "https://api.service.example/api/", "http://www.vendor.example/vendor-framework")
        };

        protected override byte AppDefaultWebServiceId => 1;

        protected override byte NotificationtWebServiceId => 1;

        /// <summary>
        /// A factory whose service URLs all lead to the server stand-in at address.
        /// </summary>
        public static TestConfigurationFactory On(string address)
        {
            _ = TestDevice.Shared;
            var factory = new TestConfigurationFactory();
            LocalServer.ServerAddress.PointAt(factory, address);
            return factory;
        }
    }

    /// <summary>
    /// Test scaffolding: a loopback listener that answers GET .../{status} with that status and a
    /// short text body, and counts the requests.
    /// </summary>
    public sealed class StatusServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private int requests;

        public StatusServer()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            Address = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}/";
            tcp.Stop();
            listener.Prefixes.Add(Address);
            listener.Start();
            _ = Serve();
        }

        public string Address { get; }

        public int Requests => requests;

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Interlocked.Increment(ref requests);
                context.Response.StatusCode = int.Parse(context.Request.Url.Segments.Last());
                byte[] body = Encoding.UTF8.GetBytes("status " + context.Response.StatusCode);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
