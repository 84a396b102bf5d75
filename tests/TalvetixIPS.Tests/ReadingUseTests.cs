/*
 * Drives the app through a host run with scripted steps and checks the screens it prints along the
 * way. It covers CSV export of downloaded readings in metric units, latest-reading tiles, trend
 * graph statistics and timeframes, and the deletion and export of stored alarms. The assertions
 * read screens at fixed indexes, so adding or removing a step in a script shifts the screen each
 * assertion must read.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Talvetix.IPS.Tests
{
    /// <summary>
    /// What is done with downloaded readings and stored alarms, through the app as DroidHost
    /// starts it: CSV export, trend graphs, the stored alarms.
    /// </summary>
    public class ReadingUseTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own run, released in
        /// Dispose.
        /// </summary>
        private readonly DroidHostRun _app = new DroidHostRun();

        public void Dispose()
        {
            _app.Dispose();
        }

        [Fact]
        public void ReadingsAreExportedAsCsvInTheChosenUnitsAndShared()
        {
            var screens = _app.Screens(DroidHostRun.Pair(BeaconTests.BeaconII, "1234"),
                "ShowSettingsCommand", "SetUnitOfMeasureCommand Metric", "SaveCommand", "back", "back",
                "DownloadBeaconReadingsCommand", "yes", "ShowExportTileCommand", "ExportCommand", "yes");

            // The count the download reports is the number of data rows the exported file must
            // hold.
            var downloaded = int.Parse(Regex.Match(screens[15], @"(\d+) new readings").Groups[1].Value);
            var file = Regex.Match(screens[18], @"\[share\] file (\S+)").Groups[1].Value;
            // The path comes from the share line the app prints, and the file is read from disk
            // after the script ends.
            var lines = File.ReadAllLines(file);
            // The header must name metric units, as chosen in the settings steps before the
            // download.
            Assert.Contains("MM/S", lines[0]);
            Assert.Contains("°C", lines[0]);
            // The file holds one header line plus one line per downloaded reading.
            Assert.Equal(downloaded, lines.Length - 1);
            // The running hours' X vibration is about 4 mm/s; in in/s it would stay under 0.2.
            var vibration = lines.Skip(1).Max(line => double.Parse(line.Split(',')[2], CultureInfo.InvariantCulture));
            // The third column is parsed with the invariant culture, so the export must write a
            // dot decimal in that column.
            Assert.InRange(vibration, 1.0, 25.4);
            Assert.Contains(AppFixture.Text("DeviceExportViewModel.ExportActionMessage"), screens[18]);
            // Once the share is done, the action flag must be back to false.
            Assert.Contains("IsPerformingAction = False", screens[19]);
        }

        [Fact]
        public void LatestReadingTilesShowTheChosenUnits()
        {
            var screens = _app.Screens(DroidHostRun.Pair(BeaconTests.SealBeacon, "5678", "ShowSettingsCommand", "SetUnitOfMeasureCommand Metric", "SaveCommand", "back", "back"),
                "DownloadBeaconReadingsCommand", "yes");

            // Pressure is read from the LastData dump. The tile must show the same value rounded
            // to one decimal, with the bar unit.
            var pressure = double.Parse(Regex.Match(screens[16], @"LastData = \{ Pressure=(\S+),").Groups[1].Value, CultureInfo.InvariantCulture);
            Assert.Contains("Title=Pressure, Label1=Value, Value1=" + pressure.ToString("0.0", CultureInfo.InvariantCulture) + " bar", screens[16]);
        }

        [Theory]
        [InlineData(BeaconTests.BeaconII, "1234", "ShowXAxisTrendGraphCommand")]
        [InlineData(BeaconTests.SealBeacon, "5678", "ShowPressureTrendGraphCommand")]
        public void TrendGraphShowsStatisticsForEachTimeframeAndIsShared(int device, string code, string graph)
        {
            // The custom start is two days back, written as yyyy-MM-dd, so the custom span differs
            // from the one-day timeframe.
            var start = DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            var screens = _app.Screens(DroidHostRun.Pair(device, code), "DownloadBeaconReadingsCommand", "yes", graph,
                "Timeframe = Day", "TimeframeSetCommand", "ShowCustomTimeframeCommand", "Timeframe = Custom",
                "CustomStartDate = " + start, "TimeframeSetCommand", "ShareGraphCommand Graph");

            // All three statistics come from the graph's first screen, where minimum ≤ average ≤
            // maximum must hold.
            var minimum = Statistic(screens[12], "Minimum");
            Assert.True(minimum <= Statistic(screens[12], "Average") && Statistic(screens[12], "Average") <= Statistic(screens[12], "Maximum"));
            Assert.Contains("Timeframe = Day", screens[14]);
            // Each timeframe change must change the data set's text; equal text would mean the
            // timeframe had no effect.
            Assert.NotEqual(DataSetSize(screens[12]), DataSetSize(screens[14]));
            Assert.Contains("Timeframe = Custom", screens[18]);
            Assert.NotEqual(DataSetSize(screens[14]), DataSetSize(screens[18]));
            Assert.Contains("[share] graph Graph", screens[19]);
        }

        [Fact]
        public void StoredAlarmsAreDeletedByAgeAndTheirHistoryExported()
        {
            // A culture with a decimal comma: the exported alarm value keeps its own column.
            _app.Locale = "de_DE.UTF-8";
            // Answering 1 to the first delete prompt leaves one of the two alarms, the X-axis
            // vibration one. Answering 0 to the second leaves none.
            var screens = _app.Screens(DroidHostRun.Pair(BeaconTests.BeaconII, "1234"), "ShowStoredAlarmsTileCommand",
                "DeleteAlarmsCommand", "1", "ExportAlarmHistoryCommand", "DeleteAlarmsCommand", "0");

            Assert.Contains("DeviceAlarmList (2)", screens[10]);
            Assert.Contains("DeviceAlarmList (1)", screens[12]);
            Assert.Contains("AlarmType=XAxisVibration", screens[12]);
            var file = Regex.Match(screens[13], @"\[share\] file (\S+)").Groups[1].Value;
            var lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            // The header and the single alarm row must split into the same number of fields.
            Assert.Equal(lines[0].Split(',').Length, lines[1].Split(',').Length);
            Assert.Contains("DeviceAlarmList (0)", screens[15]);
        }

        private static double Statistic(string screen, string name)
        {
            // The pattern matches two spaces, the name, " = " and the value up to whitespace. A
            // missing statistic leaves the group empty and Parse throws.
            return double.Parse(Regex.Match(screen, "  " + name + @" = (\S+)").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        private static string DataSetSize(string screen)
        {
            // The whole GraphDataSet brace group is compared as text. The pattern stops at the
            // first closing brace.
            return Regex.Match(screen, @"GraphDataSet = \{[^}]*\}").Value;
        }
    }
}
