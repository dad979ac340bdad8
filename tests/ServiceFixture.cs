using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace goki.Tests
{
    /// <summary>
    /// Starts the check-in service stand-in on a free loopback port, with the sites of its sites.json.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        readonly Process process;
        public readonly string Url;

        public ServiceFixture()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "CheckinService.dll"));
            start.ArgumentList.Add("--urls");
            // Port 0 lets the system choose a free port, so the actual address has to be read from
            // the output.
            start.ArgumentList.Add("http://127.0.0.1:0");
            TaskCompletionSource<string> listening = new TaskCompletionSource<string>();
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) =>
            {
                Match url = Regex.Match(e.Data ?? "", @"http://127\.0\.0\.1:\d+");
                if (url.Success)
                {
                    // TrySetResult keeps the first match and ignores later lines, which can also
                    // hold loopback urls.
                    listening.TrySetResult(url.Value);
                }
            };
            process.BeginOutputReadLine();
            // Blocks the constructor up to 60 seconds; on timeout the wait throws and the fixture
            // fails.
            Url = listening.Task.WaitAsync(TimeSpan.FromSeconds(60)).Result;
        }

        public void Dispose()
        {
            process.Kill();
            process.Dispose();
        }
    }
}
