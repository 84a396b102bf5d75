using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Talvetix.IPS.Tests
{
    /// <summary>
    /// Runs the app from DroidHost, as the README starts it, with its own Personal folder.
    /// </summary>
    public class DroidHostRun
    {
        public DroidHostRun()
        {
            Home = Path.Combine(Path.GetTempPath(), "ips-mobile-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Home);
        }

        public string Home { get; private set; }

        public string Database
        {
            get { return Path.Combine(Home, "Documents", "insight.db3"); }
        }

        /// <summary>
        /// Types the lines into a new start of the app and returns all it printed.
        /// </summary>
        public string Start(params string[] lines)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "DroidHost.dll"));
            start.Environment["HOME"] = Home;

            using (var process = Process.Start(start))
            {
                process.StandardInput.Write(string.Join("\n", lines) + "\n");
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                Assert.True(process.WaitForExit(120000), "the app did not end");
                return output.Result + error.Result;
            }
        }
    }
}
