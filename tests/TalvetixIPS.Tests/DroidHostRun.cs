using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Talvetix.IPS.Tests
{
    /// <summary>
    /// Runs the app from DroidHost, as the README starts it, with its own Personal folder.
    /// </summary>
    public class DroidHostRun : IDisposable
    {
        public DroidHostRun()
        {
            Home = Path.Combine(Path.GetTempPath(), "ips-mobile-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Home);
        }

        public string Home { get; private set; }

        /// <summary>
        /// DroidHost's options for the next start, e.g. --bluetooth-off.
        /// </summary>
        public string[] Options { get; set; } = new string[0];

        /// <summary>
        /// The locale of the next start (LC_ALL), e.g. de_DE.UTF-8; the tests' own when null.
        /// </summary>
        public string Locale { get; set; }

        public string Database
        {
            get { return Path.Combine(Home, "Documents", "insight.db3"); }
        }

        /// <summary>
        /// The lines of a first start that accept the EULA and finish the tutorial.
        /// </summary>
        public static string[] Welcome()
        {
            return new[] { "AcceptCommand", "TutorialCompletedCommand" };
        }

        /// <summary>
        /// A first start that pairs a simulated beacon (0 the BeaconII, code 1234; 1 the
        /// SealBeacon, code 5678), leaves its configuration as it is and opens its details
        /// (screens 1 to 9, after the lines given first).
        /// </summary>
        public static string[] Pair(int device, string code, params string[] first)
        {
            return Welcome().Concat(first).Concat(new[]
            {
                "SelectedFilter = FilterSelections[0]",
                "ShowDeviceDetailCommand DeviceSummaryList[" + device + "]",
                "PairingCode = " + code,
                "SaveCommand",
                "SaveCommand",
                "back",
                "ShowDeviceDetailCommand DeviceSummaryList[" + device + "]"
            }).ToArray();
        }

        /// <summary>
        /// Starts the app with the lines; screen i is what line i printed (screen 0 the start).
        /// </summary>
        public string[] Screens(string[] first, params string[] then)
        {
            return Start(first.Concat(then).ToArray()).Split("\n> ");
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
            foreach (var option in Options)
            {
                start.ArgumentList.Add(option);
            }

            start.Environment["HOME"] = Home;
            if (Locale != null)
            {
                start.Environment["LC_ALL"] = Locale;
            }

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

        /// <summary>
        /// Removes the run's Personal folder.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(Home, true);
        }
    }
}
