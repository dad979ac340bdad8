using System;
using System.Diagnostics;
using System.IO;

namespace goki.Tests
{
    /// <summary>
    /// Runs the built program as a user does, from its copy in the test output folder.
    /// </summary>
    static class Goki
    {
        /// <summary>
        /// Unless args is empty, adds path= a new temporary folder, so that the log lands there.
        /// Returns the exit code, what the program printed, and its log ("" when it wrote none).
        /// </summary>
        public static (int code, string output, string log) Run(params string[] args)
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "goki.dll"));
            foreach (string arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            if (args.Length > 0)
            {
                start.ArgumentList.Add("path=" + dir);
            }
            using Process process = Process.Start(start);
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            string log = Path.Combine(dir, "goki.log");
            return (process.ExitCode, output, File.Exists(log) ? File.ReadAllText(log) : "");
        }
    }
}
