/*
 * xUnit tests that drive the app through DroidHostRun with scripted steps and check the screens
 * that come back. The steps are command names, property assignments such as "PairingCode = 1234",
 * and answers such as "yes", "back" or "cancel". Each screen comes back as a string and is picked
 * by its position in the run, then searched with Contains or Matches. DroidHostRun.Welcome and
 * DroidHostRun.Pair supply the opening steps, and each test appends its own. In the data, the
 * BeaconII always pairs with 1234 and the SealBeacon with 5678.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Talvetix.IPS.Tests
{
    /// <summary>
    /// The beacon jobs, each through the app as DroidHost starts it, on the simulated beacons of
    /// stubs/BeaconRadio/beacons.json: scanning, Bluetooth off, pairing, unpairing, details.
    /// </summary>
    public class BeaconTests : IDisposable
    {
        /// <summary>
        /// These are the device numbers passed to DroidHostRun.Pair, and the other two classes
        /// reuse them. The unpairing test addresses the SealBeacon as DeviceSummaryList[1].
        /// </summary>
        public const int BeaconII = 0;
        public const int SealBeacon = 1;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test has its own run, which Dispose
        /// releases.
        /// </summary>
        private readonly DroidHostRun _app = new DroidHostRun();

        public void Dispose()
        {
            _app.Dispose();
        }

        [Fact]
        public void ScanFindsTheBeaconsAndStops()
        {
            var screens = _app.Screens(DroidHostRun.Welcome(), "RefreshCommand");

            // While the list shows both beacons the button reads Stop, and a later screen reads
            // Scan again, so the scan ends without another step.
            Assert.Contains("DeviceSummaryList (2)", screens[2]);
            Assert.Contains("ScanStatusText = Stop", screens[2]);
            Assert.Contains("ScanStatusText = Scan", screens[3]);
        }

        [Fact]
        public void BluetoothOffAsksToTurnItOn()
        {
            // The option is set before the steps run. The "yes" step answers the enable prompt,
            // after which the list stays empty until the refresh finds both beacons.
            _app.Options = new[] { "--bluetooth-off" };

            var screens = _app.Screens(DroidHostRun.Welcome(), "yes", "RefreshCommand");

            Assert.Contains(AppFixture.Text("Dialog.BLEEnablePrompt"), screens[2]);
            Assert.Contains("DeviceSummaryList (0)", screens[3]);
            Assert.Contains("DeviceSummaryList (2)", screens[4]);
        }

        [Fact]
        public void PairingRefusesAWrongCodeThenConfiguresInPairingModeWhereCancelUnpairs()
        {
            // The steps select the first filter and open the first beacon. The wrong code 9999 is
            // refused, 1234 opens the configuration in pairing mode, and after cancelling and
            // going back no beacon in the list is paired.
            var screens = _app.Screens(DroidHostRun.Welcome(), "SelectedFilter = FilterSelections[0]", "ShowDeviceDetailCommand DeviceSummaryList[0]",
                "PairingCode = 9999", "SaveCommand", "PairingCode = 1234", "SaveCommand", "CancelCommand", "back");

            Assert.Contains("[error] " + AppFixture.Text("ErrorMessage.PairingWrongCode"), screens[6]);
            Assert.Contains("[show] BeaconIIConfigurationViewModel", screens[8]);
            Assert.Contains("IsPairing = True", screens[8]);
            Assert.Contains("[close] BeaconIIConfigurationViewModel", screens[9]);
            Assert.Contains("DeviceSummaryList (2)", screens[10]);
            Assert.DoesNotContain("Paired=True", screens[10]);
        }

        [Fact]
        public void UnpairingFromTheListKeepsTheBeaconUnpaired()
        {
            // After Pair, the SealBeacon's tag and Paired=True are shown. Back on the list,
            // unpairing its entry and answering "yes" leaves no beacon marked paired.
            var screens = _app.Screens(DroidHostRun.Pair(SealBeacon, "5678"), "back", "UnpairBeaconCommand DeviceSummaryList[1]", "yes");

            Assert.Contains("TagName=SEAL08", screens[8]);
            Assert.Contains("Paired=True", screens[8]);
            Assert.DoesNotContain("Paired=True", screens[12]);
        }

        [Theory]
        [InlineData(BeaconII, "1234", "BeaconIIDetailViewModel", "AlarmStatus = CurrentError", "Title=Z axis")]
        [InlineData(SealBeacon, "5678", "SealBeaconDetailViewModel", "BatteryStatus = Medium", "Title=Liquid, Value1=Presence detected")]
        public void DetailsShowStatusAndTilesAndRefresh(int device, string code, string screen, string status, string tile)
        {
            var screens = _app.Screens(DroidHostRun.Pair(device, code), "RefreshCommand");

            Assert.Contains("[show] " + screen, screens[9]);
            Assert.Contains(status, screens[9]);
            Assert.Contains(tile, screens[9]);
            // Either of the two signal levels is accepted after the refresh.
            Assert.Matches("SignalStatus = (Eighty|Sixty)", screens[10]);
        }

        [Fact]
        public void BeaconIIDetailsRefreshWhileOnTopAndStopForTheScreensAboveAndTheList()
        {
            // Screens 9 and 11 show the details refreshing. The runtime screen opened above them
            // shows 1280 hours with no error. After two backs, the list's refresh starts a scan
            // again.
            var screens = _app.Screens(DroidHostRun.Pair(BeaconII, "1234"), "SelectRuntimeTileCommand", "back", "back", "RefreshCommand");

            Assert.Contains("IsRefreshing = True", screens[9]);
            Assert.Contains("RuntimeHours = 1280", screens[10]);
            Assert.DoesNotContain("[error]", screens[10]);
            Assert.Contains("IsRefreshing = True", screens[11]);
            Assert.Contains("ScanStatusText = Stop", screens[13]);
        }

    }

    /// <summary>
    /// Readings on the beacon: download, clear, cancel, statistics.
    /// </summary>
    public class BeaconReadingTests : IDisposable
    {
        private const int BeaconII = BeaconTests.BeaconII;

        private readonly DroidHostRun _app = new DroidHostRun();

        public void Dispose()
        {
            _app.Dispose();
        }

        [Fact]
        public void DownloadingStoredReadingsCountsThemAndShowsTheLatest()
        {
            var screens = _app.Screens(DroidHostRun.Pair(BeaconII, "1234"), "DownloadBeaconReadingsCommand", "yes");

            // The count is read out of the message text and must be above 200. Afterwards the X
            // axis tile must no longer show the no-data text.
            var downloaded = Regex.Match(screens[10], @"(\d+) new readings downloaded");
            Assert.True(downloaded.Success && int.Parse(downloaded.Groups[1].Value) > 200);
            Assert.DoesNotContain("Title=X axis, Value1=" + AppFixture.Text("Tile.NoData"), screens[11]);
        }

        [Fact]
        public void ClearingTheDataLeavesNothingToDownload()
        {
            // The clear is confirmed with two "yes" answers, so the download that follows reports
            // that nothing was downloaded.
            var screens = _app.Screens(DroidHostRun.Pair(BeaconII, "1234"), "ConfirmClearDataCommand", "yes", "yes", "DownloadBeaconReadingsCommand");

            Assert.Contains(AppFixture.Text("BeaconDetails.NoReadingsDownloaded"), screens[13]);
        }

        [Fact]
        public void RunningDownloadIsCancelledAndTheStatisticsListTheRequests()
        {
            // The download is cancelled before it finishes, so no count message appears. The
            // statistics screen then lists at least one name with a packet count.
            var screens = _app.Screens(DroidHostRun.Pair(BeaconII, "1234"), "DownloadBeaconReadingsCommand", "cancel", "StatsCommand");

            Assert.DoesNotContain("new readings downloaded", screens[10]);
            Assert.Matches(@"\w+: Packets=\d+", screens[12]);
        }
    }

    /// <summary>
    /// What is written to the beacon: thresholds, advanced configuration, clock, alarm resets.
    /// </summary>
    public class BeaconWriteTests : IDisposable
    {
        private const int BeaconII = BeaconTests.BeaconII;
        private const int SealBeacon = BeaconTests.SealBeacon;

        private readonly DroidHostRun _app = new DroidHostRun();

        public void Dispose()
        {
            _app.Dispose();
        }

        [Theory]
        [InlineData(BeaconII, "1234", "XAxisThreshold = 0.5")]
        [InlineData(SealBeacon, "5678", "HighPressureThreshold = 75")]
        public void ThresholdsAreWrittenToTheBeacon(int device, string code, string threshold)
        {
            // The threshold is absent from the first configuration screen. It is then set and
            // saved, which closes the screen, and it is present when the configuration is opened
            // again.
            var screens = _app.Screens(DroidHostRun.Pair(device, code), "ShowDeviceConfigCommand", threshold, "SaveCommand", "ShowDeviceConfigCommand");

            Assert.DoesNotContain(threshold, screens[10]);
            Assert.Contains("[close]", screens[12]);
            Assert.Contains(threshold, screens[13]);
        }

        [Theory]
        [InlineData(BeaconII, "1234", "BeaconIIAdvancedConfigurationViewModel")]
        [InlineData(SealBeacon, "5678", "SealBeaconAdvancedConfigurationViewModel")]
        public void AdvancedConfigurationIsWrittenToTheBeacon(int device, string code, string screen)
        {
            // The advanced screen starts with an interval of 24. After 12 is set and saved,
            // reopening the screen shows 12.
            var screens = _app.Screens(DroidHostRun.Pair(device, code), "ShowAdvancedConfigCommand", "AlarmResetInterval = 12", "SaveCommand", "ShowAdvancedConfigCommand");

            Assert.Contains("[show] " + screen, screens[10]);
            Assert.Contains("AlarmResetInterval = 24", screens[10]);
            Assert.Contains("AlarmResetInterval = 12", screens[13]);
        }

        [Fact]
        public void ClockIsSyncedWhenOffByMoreThanThreeMinutes()
        {
            // The clock screen first reports that the clock is not synchronized. The sync is
            // confirmed with two "yes" answers, and after going back and reopening, the screen
            // reports that it is synchronized.
            var screens = _app.Screens(DroidHostRun.Pair(BeaconII, "1234"), "ShowClockTileCommand", "ConfirmActionCommand", "yes", "yes", "back", "ShowClockTileCommand");

            Assert.Contains("ClockSyncStatus = " + AppFixture.Text("DeviceClockViewModel.ClockIsNotSynchronized"), screens[10]);
            Assert.Contains("ClockSyncStatus = " + AppFixture.Text("DeviceClockViewModel.ClockIsSynchronized"), screens[15]);
        }

        [Theory]
        [InlineData(BeaconII, "1234", "ShowClearAlarmsTileCommand", "CanClear")]
        [InlineData(BeaconII, "1234", "SelectRuntimeTileCommand", "CanReset")]
        [InlineData(SealBeacon, "5678", "ShowPresenceTileCommand", "CanReset")]
        public void AlarmsRuntimeAndLiquidAlarmAreReset(int device, string code, string tile, string can)
        {
            // The can argument names the flag on the tile's screen that goes from True to False
            // once the action is confirmed.
            var screens = _app.Screens(DroidHostRun.Pair(device, code), tile, "ConfirmActionCommand", "yes", "yes");

            Assert.Contains(can + " = True", screens[10]);
            Assert.Contains(can + " = False", screens[13]);
        }

        [Fact]
        public void RuntimeResetOfABeaconOutOfRangeFailsAndEndsTheAction()
        {
            // The empty beacon file is passed with --beacons only after Start has paired the
            // BeaconII, so the steps that follow run with no beacon in range.
            var noBeacons = Path.Combine(_app.Home, "no-beacons.json");
            File.WriteAllText(noBeacons, "{\"BluetoothOn\": true, \"Beacons\": []}");
            _app.Start(DroidHostRun.Pair(BeaconII, "1234"));
            _app.Options = new[] { "--beacons", noBeacons };

            // These steps follow the run that Start left, so no Welcome or Pair steps come first.
            // The runtime reset must fail with the unable-to-connect error and leave the action
            // indicator off.
            var screens = _app.Screens(new[] { "ShowDeviceDetailCommand DeviceSummaryList[0]", "SelectRuntimeTileCommand", "ConfirmActionCommand", "yes" });

            Assert.Contains("[error] " + AppFixture.Text("ErrorMessage.UnableToConnect"), screens[4]);
            Assert.Contains("IsPerformingAction = False", screens[4]);
        }
    }
}
