/*
 * Runs the app several times over one host run to check the first-start flow, the state kept
 * between starts, device list filtering and search, settings persistence, numeric field validation
 * and the about screen. Each Start runs the app once with scripted steps and returns its printed
 * output. Splitting that output on "> " gives one screen per step, so screens[i] follows the i-th
 * step. The list test inserts beacons straight into the app's SQLite database between starts.
 */
using System;
using Microsoft.Data.Sqlite;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Services;
using Xunit;

namespace Talvetix.IPS.Tests
{
    /// <summary>
    /// The first jobs, each through the app as DroidHost starts it: upgrade, EULA, tutorial, the
    /// device list, settings, about and the Bluetooth statistics.
    /// </summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own run, released in Dispose.
        /// </summary>
        private readonly DroidHostRun _app = new DroidHostRun();

        public void Dispose()
        {
            _app.Dispose();
        }

        [Fact]
        public void FirstStartUpgradesThenShowsEulaTutorialAndTheDeviceList()
        {
            // The two steps answer the EULA and finish the tutorial that a first start shows.
            var output = _app.Start("AcceptCommand", "TutorialCompletedCommand");

            Assert.Contains("[show] UpgradeViewModel", output);
            Assert.Contains("[show] EulaViewModel", output);
            Assert.Contains("TutorialPages (9)", output);
            Assert.Contains("[show] DeviceListViewModel", output);
            // Two devices are listed before any rows are seeded.
            Assert.Contains("DeviceSummaryList (2)", output);
        }

        [Fact]
        public void SecondStartGoesStraightToTheDeviceList()
        {
            _app.Start("AcceptCommand", "TutorialCompletedCommand");

            // The accepted EULA and the finished tutorial must be remembered, so this start opens
            // on the list at once.
            var output = _app.Start();

            Assert.DoesNotContain("EulaViewModel", output);
            Assert.StartsWith("[show] DeviceListViewModel", output);
        }

        [Fact]
        public void DeviceListIsFilteredAndSearchedByTagNameAndTheSearchOutlastsAReload()
        {
            _app.Start("AcceptCommand", "TutorialCompletedCommand");
            // The rows are seeded between starts, so the next start's refresh has to read them
            // from the database.
            Seed(10, "PUMP-7", DeviceTypeEnum.BeaconII, AlarmStatusEnum.CurrentError);
            Seed(11, "SEAL-2", DeviceTypeEnum.Seal, AlarmStatusEnum.NoError);

            var output = _app.Start(
                "RefreshCommand",
                "SelectedFilter = FilterSelections[0]",
                "SelectedFilter = FilterSelections[1]",
                "SelectedFilter = FilterSelections[3]",
                "SelectedFilter = FilterSelections[0]",
                "StartSearchingCommand",
                "SearchQuery = seal",
                "RefreshCommand");
            var screens = output.Split("> ");

            // After refresh, filter 0 shows 2 devices, filter 1 shows all 4, filter 3 only the
            // PUMP-7 beacon seeded with a current error, and filter 0 again shows 2, none of them
            // paired.
            Assert.Contains("DeviceSummaryList (2)", screens[1]);
            Assert.Contains("DeviceSummaryList (4)", screens[2]);
            Assert.Contains("DeviceSummaryList (1)", screens[3]);
            Assert.Contains("TagName=PUMP-7", screens[3]);
            Assert.Contains("DeviceSummaryList (2)", screens[4]);
            Assert.DoesNotContain("Paired=True", screens[4]);
            // The query "seal" matches SEAL-2 only, and the filtered list must still hold just
            // that device after the final refresh.
            Assert.Contains("DeviceSummaryList (1)", screens[7]);
            Assert.Contains("TagName=SEAL-2", screens[7]);
            Assert.Contains("DeviceSummaryList (1)", screens[8]);
            Assert.Contains("TagName=SEAL-2", screens[8]);
        }

        [Fact]
        public void SettingsAreSavedAndShownOnTheNextStartAndCancelRestoresThem()
        {
            _app.Start("AcceptCommand", "TutorialCompletedCommand");
            // The settings are saved in one start, and the next start must read them back.
            _app.Start("ShowSettingsCommand", "SetUnitOfMeasureCommand Metric", "ReadingDays = 30", "NoiseReductionValue = 0.25", "SaveCommand");

            // ReadingDays = 400 is typed and then cancelled, so reopening the settings must still
            // show the saved 30.
            var output = _app.Start("ShowSettingsCommand", "ReadingDays = 400", "CancelCommand", "ShowSettingsCommand");
            var screens = output.Split("> ");

            Assert.Contains("UnitOfMeasure = Metric", screens[1]);
            Assert.Contains("ReadingDays = 30", screens[1]);
            Assert.Contains("NoiseReductionValue = 0.25", screens[1]);
            Assert.Contains("ReadingDays = 30", screens[4]);
        }

        [Fact]
        public void TextFieldValidationRefusesAnEmptyOutOfRangeOrTooLongValue()
        {
            var service = new TextFieldValidationService();
            // ReadingDays accepts 1 to 2190, so 2191 lies just outside the range.
            var readingDays = Tuple.Create(1.0, 2190.0);

            service.Validate("30", TextFieldEnum.ReadingDays, readingDays);
            Assert.ThrowsAny<Exception>(() => service.Validate("", TextFieldEnum.ReadingDays, readingDays));
            Assert.ThrowsAny<Exception>(() => service.Validate("2191", TextFieldEnum.ReadingDays, readingDays));
            // 0 must be refused for the X axis even at the range's lower bound, and 100.5 even
            // though it lies inside 0 to 1000.
            Assert.ThrowsAny<Exception>(() => service.Validate("0", TextFieldEnum.XAxisVibration, Tuple.Create(0.0, 1.0)));
            Assert.ThrowsAny<Exception>(() => service.Validate("100.5", TextFieldEnum.XAxisVibration, Tuple.Create(0.0, 1000.0)));
        }

        [Fact]
        public void AboutShowsVersionAndEnvironmentAndStatsOpensItsDialog()
        {
            _app.Start("AcceptCommand", "TutorialCompletedCommand");

            var output = _app.Start("ShowAboutCommand", "StatsCommand");

            Assert.Contains("AppVersionNumber = 1.0.1 (7) Dev", output);
            // The stats dialog is marked in the output by the dialog separator.
            Assert.Contains("-- dialog --", output);
        }

        /// <summary>
        /// A paired beacon whose Tam no simulated beacon answers for, so it is out of range.
        /// </summary>
        private void Seed(int id, string tagName, DeviceTypeEnum type, AlarmStatusEnum alarm)
        {
            // Opens the app's database file directly. The rows must be in place before the next
            // Start refreshes the list.
            using (var connection = new SqliteConnection("Data Source=" + _app.Database))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // Four rows share the same id: the Tam, a snapshot holding the alarm status, the
                // beacon pointing at its type and snapshot, and the pairing that links beacon and
                // Tam. Dates are zero and the MAC is fixed, so seeded beacons differ only in id,
                // radio id, type, alarm and tag.
                command.CommandText = "INSERT INTO Tam (TamId, RadioId, MACAddress, SignalStatus, DeviceType, CreateDateTime, UpdateDateTime) VALUES ($id, $radio, 'C0:FF:EE:00:01:00', 0, $type, 0, 0);"
                    + "INSERT INTO BeaconSnapshot (BeaconSnapshotId, AlarmStatus, CreateDateTime, UpdateDateTime) VALUES ($id, $alarm, 0, 0);"
                    + "INSERT INTO Beacon (BeaconId, TagName, DeviceTypeId, BeaconSnapshotId, CreateDateTime, UpdateDateTime) VALUES ($id, $tag, $type, $id, 0, 0);"
                    + "INSERT INTO BeaconTamPairing (BeaconId, TamId) VALUES ($id, $id);";
                command.Parameters.AddWithValue("$id", id);
                // Each seeded Tam gets a freshly generated radio id.
                command.Parameters.AddWithValue("$radio", Guid.NewGuid().ToString());
                // Enum values are stored as integers.
                command.Parameters.AddWithValue("$type", (int)type);
                command.Parameters.AddWithValue("$alarm", (int)alarm);
                command.Parameters.AddWithValue("$tag", tagName);
                command.ExecuteNonQuery();
            }
        }
    }
}
