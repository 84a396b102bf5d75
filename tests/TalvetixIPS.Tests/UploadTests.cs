/*
 * Starts a separate server process on a port the OS picks and reads its base URL from the
 * process's first output line. It then points the app at that server through an environment.json
 * in a fresh assets folder. The test scripts a download, a refused and then an accepted login, the
 * choice of customer, plant, unit and equipment, and the upload. Finally it checks the CSV the
 * server stored under its uploads folder. Dispose kills the server before it releases the app run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Talvetix.IPS.Tests
{
    /// <summary>
    /// Logging in to the IPS server and uploading readings, through the app as DroidHost starts
    /// it, against the IPS server stand-in on a free port of this machine.
    /// </summary>
    public class UploadTests : IDisposable
    {
        private readonly DroidHostRun _app = new DroidHostRun();
        private readonly Process _server;
        private readonly string _uploads;

        public UploadTests()
        {
            // Uploads are written into a folder under the app run's home.
            _uploads = Path.Combine(_app.Home, "ips-uploads");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "IPSServer.dll"));
            start.ArgumentList.Add("--urls");
            // With port 0 the OS chooses a free port, so the actual URL has to be read back from
            // the process output.
            start.ArgumentList.Add("http://127.0.0.1:0");
            start.ArgumentList.Add("--uploads");
            start.ArgumentList.Add(_uploads);
            _server = Process.Start(start);
            // This blocks until the server writes its first line. If that line lacks the pattern,
            // the URL is empty.
            var baseUrl = Regex.Match(_server.StandardOutput.ReadLine(), @"base URL (\S+)\)").Groups[1].Value;

            // The app's assets with an environment.json that points it at this server and gives
            // the login's user name.
            var assets = Path.Combine(_app.Home, "assets");
            Directory.CreateDirectory(assets);
            // The database asset is copied into the same folder as the environment file that the
            // app is given with --assets.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Assets", "insight.db3"), Path.Combine(assets, "insight.db3"));
            File.WriteAllText(Path.Combine(assets, "environment.json"), "{\"Name\": \"Development\", \"IPSBaseUrl\": \"" + baseUrl + "\", \"Username\": \"operator\"}");
            _app.Options = new[] { "--assets", assets };
        }

        [Fact]
        public void LoginRefusesAWrongPasswordThenTheReadingsAreUploadedToTheChosenEquipment()
        {
            var screens = _app.Screens(DroidHostRun.Pair(BeaconTests.BeaconII, "1234"), "DownloadBeaconReadingsCommand", "yes",
                "ShowLoginTileCommand", "UserName = ", "UserName = operator", "Password = wrong", "SaveCommand", "yes",
                "Password = pump-7", "SaveCommand", "Customer = Customers[1]", "Plant = Plants[2]", "Unit = Units[1]",
                "Equipment = Equipments[2]", "ConfirmActionCommand", "yes");

            var downloaded = int.Parse(Regex.Match(screens[10], @"(\d+) new readings").Groups[1].Value);
            Assert.Contains("UserName = operator", screens[12]);
            // With UserName cleared, saving must be disabled.
            Assert.Contains("CanSave = False", screens[13]);
            Assert.Contains(AppFixture.Text("LoginViewModel.LoginError"), screens[16]);
            Assert.Contains("[show] UploadViewModel", screens[19]);
            Assert.Contains("CanUpload = False", screens[22]);
            Assert.Contains("CanUpload = True", screens[23]);
            Assert.Contains(AppFixture.Text("UploadViewModel.UploadActionSuccessMessage"), screens[25]);
            // The upload is filed under c1/p2/u3/e5 for the chosen selection, and it must be the
            // only file there.
            var stored = Directory.GetFiles(Path.Combine(_uploads, "c1", "p2", "u3", "e5")).Single();
            Assert.EndsWith("-exportedBeaconReadings.csv", stored);
            // The stored file holds a header plus one row per downloaded reading.
            Assert.Equal(downloaded + 1, File.ReadAllLines(stored).Length);
        }

        public void Dispose()
        {
            // The server process is killed before its handle is disposed.
            _server.Kill();
            _server.Dispose();
            _app.Dispose();
        }
    }
}
