using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using TeldaNex.Tests.Support;
using Xunit;

namespace TeldaNex.Tests.App
{
    /// <summary>
    /// The app as its users run it: the launcher in a process of its own (a phone's app process, so every
    /// start begins clean) on a device folder, driven through its text screen on standard input and output.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder all = new StringBuilder();
        private int read;
        private bool disposed;

        public Phone(string server, string device = null)
        {
            Device = device ?? Temp.Folder();
            var launcher = Path.Combine(Repository.Root, "stubs", "Launcher", "bin", Repository.Configuration, "net10.0", "Launcher.dll");
            var start = new ProcessStartInfo("dotnet", "\"" + launcher + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.Environment["TELDANEX_DEVICE_DIR"] = Device;
            start.Environment["TELDANEX_SERVER"] = server;
            process = Process.Start(start);
            process.StandardInput.AutoFlush = true;
            // Bytes as they come (StreamReader.Read may wait for more after a full buffer).
            var output = process.StandardOutput.BaseStream;
            new Thread(() =>
            {
                var bytes = new byte[4096];
                var chars = new char[4096];
                var decoder = Encoding.UTF8.GetDecoder();
                int n;
                try
                {
                    while ((n = output.Read(bytes, 0, bytes.Length)) > 0)
                        lock (all)
                            all.Append(chars, 0, decoder.GetChars(bytes, 0, n, chars, 0));
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                }
            }) { IsBackground = true }.Start();
            Output = Read();
        }

        public string Device { get; }

        /// <summary>What the app printed for the last command (the screen only when it changed).</summary>
        public string Output { get; private set; }

        /// <summary>The screen as last printed.</summary>
        public string Screen { get; private set; }

        public string Do(string command)
        {
            process.StandardInput.WriteLine(command);
            return Output = Read();
        }

        public string Tap(string text) => Do("tap " + Number(text));

        public string Type(string text, string value) => Do("type " + Number(text) + " " + value);

        /// <summary>The number of the first element on the screen whose text holds the text.</summary>
        public int Number(string text)
        {
            var line = Regex.Match(Screen, @"\[(\d+)\] [^\[\n]*" + Regex.Escape(text));
            Assert.True(line.Success, "no \"" + text + "\" on the screen:\n" + Screen);
            return int.Parse(line.Groups[1].Value);
        }

        // Up to the next prompt; the screen starts at the last title line.
        private string Read()
        {
            for (var watch = Stopwatch.StartNew(); ; Thread.Sleep(20))
            {
                lock (all)
                {
                    var end = all.ToString().IndexOf("\n> ", read, StringComparison.Ordinal);
                    if (end >= 0)
                    {
                        var output = all.ToString(read, end + 1 - read);
                        read = end + 3;
                        var title = Regex.Matches(output, @"^(== .* ==|\(home screen.*\)|\(splash\))$", RegexOptions.Multiline).LastOrDefault();
                        if (title != null)
                            Screen = output.Substring(title.Index);
                        return output;
                    }
                    if (watch.Elapsed > TimeSpan.FromSeconds(60) || process.HasExited)
                        throw new Xunit.Sdk.XunitException("The app stopped answering:\n" + all.ToString(Math.Max(read, all.Length - 3000), all.Length - Math.Max(read, all.Length - 3000)));
                }
            }
        }

        public void Dispose()
        {
            if (!disposed)
            {
                process.Kill(true);
                process.Dispose();
            }
            disposed = true;
        }
    }

    /// <summary>
    /// A server stand-in of the test's own on a copy of stubs/server's build output and data, so a test can
    /// change the data (the stand-in finds data/ by walking up from its build output) and read its request log.
    /// </summary>
    public sealed class OwnServer : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder log = new StringBuilder();

        public OwnServer(Action<string> changeData = null)
        {
            var folder = Temp.Folder();
            var server = Path.Combine(Repository.Root, "stubs", "server");
            Copy(Path.Combine(server, "bin", Repository.Configuration, "net10.0"), Path.Combine(folder, "bin"));
            Copy(Path.Combine(server, "data"), Data = Path.Combine(folder, "data"));
            changeData?.Invoke(Data);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Address = "http://127.0.0.1:" + port;
            listener.Stop();
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(folder, "bin", "StubServer.dll")}\" --urls {Address}") { UseShellExecute = false, RedirectStandardOutput = true };
            start.Environment["TELDANEX_SERVER_STATE"] = State = Path.Combine(folder, "state");
            process = Process.Start(start);
            process.OutputDataReceived += (s, e) =>
            {
                lock (log)
                    log.AppendLine(e.Data);
            };
            process.BeginOutputReadLine();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public string Address { get; }

        public string Data { get; }

        public string State { get; }

        /// <summary>The requests so far, one a line.</summary>
        public string Log
        {
            get
            {
                lock (log)
                    return log.ToString();
            }
        }

        private static void Copy(string from, string to)
        {
            foreach (var file in Directory.EnumerateFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        public void Dispose()
        {
            process.Kill(true);
            process.Dispose();
        }
    }

    /// <summary>
    /// Folders of this test run (devices, servers), deleted when the run ends (or by a run an hour later).
    /// </summary>
    public static class Temp
    {
        private static readonly string root = Directory.CreateTempSubdirectory("teldanex-app-tests-").FullName;

        static Temp()
        {
            foreach (var old in Directory.EnumerateDirectories(Path.GetTempPath(), "teldanex-app-tests-*"))
                if (Directory.GetLastWriteTimeUtc(old) < DateTime.UtcNow.AddHours(-1))
                    Delete(old);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Delete(root);
        }

        public static string Folder() => Directory.CreateDirectory(Path.Combine(root, Guid.NewGuid().ToString("N"))).FullName;

        // Killed apps may still be writing for a moment.
        private static void Delete(string folder)
        {
            for (int i = 0; i < 5 && Directory.Exists(folder); i++)
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (Exception x) when (x is IOException || x is UnauthorizedAccessException)
                {
                    Thread.Sleep(200);
                }
            }
        }
    }
}
