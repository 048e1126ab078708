/*
 * Starts the server program as a child dotnet process once for the "server" collection and stops
 * it when the collection is done. A free port is found by binding a TcpListener to port 0 and
 * releasing it, then handed to the server with --urls. The state folder is handed over through
 * TELDANEX_SERVER_STATE. The constructor blocks until /api/CheckState answers, retrying every 100
 * ms for up to 100 tries, and throws if it never does. Repository finds the solution root and the
 * build configuration from the test output folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace TeldaNex.Tests.Support
{
    /// <summary>
    /// Runs the server stand-in (stubs/server) on a free loopback port for the tests that talk to it,
    /// with its state in a fresh temporary folder.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly Process process;

        public string Address { get; }
        public string StateFolder { get; }

        public ServerFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            StateFolder = Directory.CreateTempSubdirectory("teldanex-server-").FullName;

            var server = Path.Combine(Repository.Root, "stubs", "server", "bin", Repository.Configuration, "net10.0", "StubServer.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{server}\" --urls {Address}") { UseShellExecute = false, RedirectStandardOutput = true };
            start.Environment["TELDANEX_SERVER_STATE"] = StateFolder;
            process = Process.Start(start);
            // Standard output is redirected and read asynchronously with an empty handler, so the
            // child's output is drained and not left to fill the pipe.
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();

            using var client = new HttpClient();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // Any HTTP answer counts as started, even an error status. Only a failed
                    // connection, which .Result throws as an AggregateException, leads to a retry.
                    client.GetAsync(Address + "/api/CheckState").Result.Dispose();
                    return;
                }
                catch (AggregateException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("The server stand-in did not start: " + server);
        }

        public void Dispose()
        {
            // Kill(true) also ends any processes that the server started.
            process.Kill(true);
            process.Dispose();
        }
    }

    /// <summary>
    /// Every test class marked [Collection("server")] shares one ServerFixture, so the server
    /// starts once for all of them.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    public static class Repository
    {
        public static string Root
        {
            get
            {
                var folder = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(folder.FullName, "TeldaNex.sln")))
                {
                    folder = folder.Parent;
                }
                return folder.FullName;
            }
        }

        /// <summary>
        /// Takes the name of the output folder's parent, so an output folder bin/Debug/net10.0
        /// gives Debug, and the matching server build is used.
        /// </summary>
        public static string Configuration => new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
    }
}
