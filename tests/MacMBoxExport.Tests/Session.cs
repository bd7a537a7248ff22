using System;
using System.Diagnostics;
using System.IO;

namespace MacMBoxExport.Tests
{
    // Runs the program through its own Main, as the start script does, with the user's actions
    // on standard input, and returns what it printed.
    static class Session
    {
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

        public static string Run(string actions, string home = null)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "MacMBoxExport.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.Environment["LANG"] = "en_US.UTF-8";
            if (home != null)
            {
                Directory.CreateDirectory(Path.Combine(home, "Desktop"));
                start.Environment["HOME"] = home;
                start.Environment["XDG_DOCUMENTS_DIR"] = home;
            }
            using (var program = Process.Start(start))
            {
                var error = program.StandardError.ReadToEndAsync();
                program.StandardInput.Write(actions.Replace("\r", ""));
                program.StandardInput.Close();
                string output = program.StandardOutput.ReadToEnd();
                if (!program.WaitForExit(600000))
                    program.Kill(true);
                return output + error.Result;
            }
        }
    }
}
