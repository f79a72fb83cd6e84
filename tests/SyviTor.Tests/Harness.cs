// Runs the phone (stubs/Device) and the backend (stubs/Server) as the README starts them, each in its own process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SyviTor.Tests
{
    /// <summary>
    /// Both the in-process app and the child processes are set up here, and a phone run gets its
    /// stored state only from the home folder passed to it.
    /// </summary>
    static class Harness
    {
        /// <summary>The in-process app's backend address and phone folder, set before the app's code first runs.</summary>
        public static readonly string ServiceUrl = "http://127.0.0.1:" + FreePort();

        [ModuleInitializer]
        internal static void Setup()
        {
            Environment.SetEnvironmentVariable("SYVITOR_SERVICE_URL", ServiceUrl);
            Environment.SetEnvironmentVariable("HOME", NewHome());
            Android.Phone.Boot(typeof(App).Assembly);
            App.AppVersion = Android.Phone.VersionName;
        }

        /// <summary>
        /// Each call makes a new empty folder, so a phone run starts with no stored data unless a
        /// test passes the same home again.
        /// </summary>
        public static string NewHome() => Directory.CreateTempSubdirectory("syvitor-phone").FullName;

        /// <summary>
        /// Binding to port 0 lets the operating system choose a free port, which is read back and
        /// then released for a server to use.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The program is the built dll in the test output folder, run with dotnet; the given
        /// entries replace any inherited variable of the same name.
        /// </summary>
        static Process Start(string program, string arguments, IDictionary<string, string> environment)
        {
            var info = new ProcessStartInfo("dotnet", $"{Path.Combine(AppContext.BaseDirectory, program)} {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            foreach (var variable in environment)
                info.Environment[variable.Key] = variable.Value;
            return Process.Start(info);
        }

        /// <summary>Runs the phone on a script and returns what it printed.</summary>
        public static string Phone(Backend backend, string home, params string[] script) => Run(home, backend.Url, script);

        /// <summary>
        /// With no backend, the phone is pointed at a fixed loopback address where the tests start
        /// no server.
        /// </summary>
        public static string Phone(string home, params string[] script) => Run(home, "http://127.0.0.1:9", script);

        /// <summary>
        /// The whole script goes in at once followed by quit, and closing standard input also ends
        /// the phone's loop if quit is never read; all output is read before WaitForExit, so a full
        /// output pipe cannot leave both processes waiting.
        /// </summary>
        static string Run(string home, string serviceUrl, string[] script)
        {
            using (var phone = Start("Device.dll", "", new Dictionary<string, string> { ["HOME"] = home, ["SYVITOR_SERVICE_URL"] = serviceUrl }))
            {
                phone.StandardInput.Write(string.Join("\n", script) + "\nquit\n");
                phone.StandardInput.Close();
                var output = phone.StandardOutput.ReadToEnd();
                phone.WaitForExit();
                return output;
            }
        }


        /// <summary>
        /// Output is split on newlines only, and a line is kept when it begins with the bracketed
        /// tag, so kind "webview" keeps lines such as "[webview] load ...".
        /// </summary>
        public static string[] Lines(string output, string kind) => output.Split('\n').Where(l => l.StartsWith($"[{kind}]")).ToArray();

        /// <summary>The rows of a table in the phone's SQLite file.</summary>
        public static T[] Rows<T>(string home) where T : new()
        {
            // The table is read from Documents/SQLiteEx.db3 under the given home, the file a phone
            // run with that home writes.
            using (var db = new SQLite.SQLiteConnection(Path.Combine(home, "Documents", "SQLiteEx.db3")))
                return db.Table<T>().ToArray();
        }

        /// <summary>What the screen shows, one line a visible element.</summary>
        public static string[] Screens(string output) => string.Join("\n", Lines(output, "screen")).Split("[screen] LandingPage").Skip(1).ToArray();
    }

    /// <summary>stubs/Server on its own port (or a given one) with its own data folder.</summary>
    sealed class Backend : IDisposable
    {
        readonly Process server;
        public readonly string Url;
        public readonly StringBuilder Log = new StringBuilder();

        /// <summary>
        /// With url null a free port is chosen; the version becomes the server's reported Android
        /// version, and login is pasted into the command line as it is, so it can carry --user and
        /// --password; each server gets a new data folder and so starts with no registrations.
        /// </summary>
        public Backend(string version = "1.0", string url = null, string login = "")
        {
            Url = url ?? "http://127.0.0.1:" + Harness.FreePort();
            var info = new ProcessStartInfo("dotnet", $"{Path.Combine(AppContext.BaseDirectory, "Server.dll")} --port {new Uri(Url).Port} --data {Harness.NewHome()} --android-version {version} {login}")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            server = Process.Start(info);
            var started = new ManualResetEventSlim();
            // The handler runs on another thread, so each line is appended under a lock; the
            // server prints its "listening" line after its listener starts, which is taken as the
            // signal that requests can be sent.
            server.OutputDataReceived += (s, e) => { lock (Log) Log.AppendLine(e.Data); if (e.Data?.StartsWith("listening") == true) started.Set(); };
            server.BeginOutputReadLine();
            // If the line does not come within 30 seconds, the constructor returns anyway.
            started.Wait(TimeSpan.FromSeconds(30));
        }

        /// <summary>The registrations the backend holds.</summary>
        public JArray Devices()
        {
            using (var http = new HttpClient())
            {
                // The app's own credentials are sent as Basic authentication, so this only
                // succeeds against a server started with that login.
                http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes($"{CommonHelper.Constants.UserID}:{CommonHelper.Constants.PWD}")));
                // The request is blocked on with Result, so the test thread waits for the
                // registration list.
                return JArray.Parse(http.GetStringAsync(Url + "/api/Device").Result);
            }
        }

        public void Dispose()
        {
            // Waiting for exit after Kill makes sure the server process is gone before the next
            // test starts another.
            server.Kill();
            server.WaitForExit();
        }
    }
}
