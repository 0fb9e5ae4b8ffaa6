using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace com.prirevia.mobile.tests
{
    /// <summary>
    /// Runs the built stand-in reporting server (stubs/server/bin/.../StandInServer.exe) under
    /// Mono on a free port of 127.0.0.1, serving the data shipped in stubs/server/data; Dispose
    /// stops it. Url is the service address to give the client's options.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        private Process process;

        public int Port { get; private set; }

        /// <summary>The lines the server printed: its address, then "METHOD path op=operation" per request, and the render ids one deletes</summary>
        public readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();

        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/prirevia/mobile"; }
        }

        /// <param name="basic">sign-in by HTTP Basic instead of the HTML login form</param>
        /// <param name="schedules">with the renders the data's schedules deliver to the users' inboxes at start</param>
        /// <param name="ntlm">sign-in by the NTLM exchange instead of the HTML login form</param>
        public StandInServer(bool basic = false, bool schedules = false, bool ntlm = false)
        {
            string root;
            string exe = locate(out root);

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();

            ManualResetEvent started = new ManualResetEvent(false);
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + Port + " \"" + Path.Combine(root, "stubs/server/data") + "\"" + (basic ? " --basic" : "") + (ntlm ? " --ntlm" : "") + (schedules ? "" : " --no-schedules"));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            process = new Process();
            process.StartInfo = info;
            // the server names its address once it listens, then logs each request
            process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null)
                    return;
                lock (Log)
                    Log.Add(e.Data);
                if (e.Data.StartsWith("stand-in server at"))
                    started.Set();
            };
            process.ErrorDataReceived += (sender, e) => { };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            if (!started.WaitOne(30000))
            {
                Dispose();
                throw new InvalidOperationException("the stand-in server did not start on port " + Port);
            }
        }

        /// <summary>The built StandInServer.exe, and the checkout's root above the tests</summary>
        private static string locate(out string root)
        {
            root = AppDomain.CurrentDomain.BaseDirectory;
            while (root != null && !Directory.Exists(Path.Combine(root, "stubs/server/data")))
                root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            if (root == null)
                throw new InvalidOperationException("stubs/server not found above " + AppDomain.CurrentDomain.BaseDirectory);
            string exe = null;
            foreach (string configuration in new string[] { "Debug", "Release" })
            {
                string candidate = Path.Combine(root, "stubs/server/bin", configuration, "net48/StandInServer.exe");
                if (File.Exists(candidate) && (exe == null || File.GetLastWriteTimeUtc(candidate) > File.GetLastWriteTimeUtc(exe)))
                    exe = candidate;
            }
            if (exe == null)
                throw new InvalidOperationException("StandInServer.exe is not built: dotnet build stubs/server/StandInServer.csproj");
            return exe;
        }

        /// <summary>Writes the stand-in's demo databases into the folder (its --demo option)</summary>
        public static void writeDemo(string folder)
        {
            string root;
            string exe = locate(out root);
            using (Process demo = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + Path.Combine(root, "stubs/server/data") + "\" --demo \"" + folder + "\"") { UseShellExecute = false }))
                if (!demo.WaitForExit(30000) || demo.ExitCode != 0)
                    throw new InvalidOperationException("the stand-in server wrote no demo databases into " + folder);
        }

        public void Dispose()
        {
            if (process == null)
                return;
            try
            {
                if (!process.HasExited)
                    process.Kill();
                process.WaitForExit(5000);
            }
            catch (InvalidOperationException)
            {
            }
            process.Dispose();
            process = null;
        }
    }
}
