using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace MacMBoxExport.Tests
{
    // Runs the program through its own Main, as the start script does, with the user's actions
    // on standard input, and returns what it printed.
    static class Session
    {
        // The mailbox folder of the Exchange and Graph stand-ins (MBOXEXPORT_MAILSTORE).
        public const string MailStore = "/tmp/mbx-store";

        public static string Repo
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "MacMBoxExport.csproj")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        static readonly object serversLock = new object();

        // Starts the local servers (stubs/servers.sh: Dovecot, the Graph stand-in, the web
        // responder) where they do not run yet.
        public static void StartServers()
        {
            lock (serversLock)
            {
                if (Listening(10143) && Listening(5099) && Listening(18080))
                    return;
                using (var start = Process.Start("bash", Path.Combine(Repo, "stubs/servers.sh")))
                    start.WaitForExit();
            }
        }

        static bool Listening(int port)
        {
            try
            {
                using (var client = new TcpClient())
                    client.Connect("127.0.0.1", port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        // With ready given, the actions after it are sent once ready() holds (within two minutes).
        public static string Run(string actions, string home = null, Func<bool> ready = null, string then = "")
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "MacMBoxExport.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.Environment["LANG"] = "en_US.UTF-8";
            // The settings stubs/servers.sh exports for the program.
            start.Environment["MBOXEXPORT_MAILSTORE"] = MailStore;
            start.Environment["MBOXEXPORT_CLOUD_DIR"] = home != null ? Path.Combine(home, "cloud") : "/tmp/mbx-cloud";
            start.Environment["MBOXEXPORT_GRAPH_URL"] = "http://127.0.0.1:5099/v1.0";
            start.Environment["http_proxy"] = start.Environment["HTTP_PROXY"] = "http://127.0.0.1:18080";
            start.Environment["no_proxy"] = start.Environment["NO_PROXY"] = "127.0.0.1,localhost";
            if (home != null)
            {
                Directory.CreateDirectory(Path.Combine(home, "Desktop"));
                start.Environment["HOME"] = home;
                start.Environment["XDG_DOCUMENTS_DIR"] = home;
            }
            using (var program = Process.Start(start))
            {
                var output = program.StandardOutput.ReadToEndAsync();
                var error = program.StandardError.ReadToEndAsync();
                program.StandardInput.Write(actions.Replace("\r", ""));
                program.StandardInput.Flush();
                for (var waited = Stopwatch.StartNew(); ready != null && !ready() && waited.Elapsed.TotalMinutes < 2;)
                    Thread.Sleep(20);
                program.StandardInput.Write(then);
                program.StandardInput.Close();
                if (!program.WaitForExit(600000))
                    program.Kill(true);
                return output.Result + error.Result;
            }
        }
    }
}
