/*
 * Holds the SQL text run against the beacon reading database, grouped into nested classes by the
 * table or screen it serves. Statements that take input use positional ? parameters, and callers
 * bind values in the order the ? marks appear in the text. The Statistics group builds its text on
 * each property read by putting a column name into a shared template. The other groups are
 * compile-time constants, some built by concatenating a shared fragment such as Thresholds.
 * ReadingTimestamp is read as Unix seconds and turned into local-time strings with strftime, so
 * range bounds must be passed as strings in the same shape.
 */
namespace Talvetix.IPS.Core.Data
{
    public class Queries
    {
        /// <summary>
        /// Each public property formats a template on every read and returns a new string. The
        /// result selects Count plus Average, or Count plus Minimum and Maximum, for the beacon
        /// bound to the first ?.
        /// </summary>
        public static class Statistics
        {
            private const string Select = "SELECT COUNT(1) AS Count";
            private const string RoundedAverage = ", ROUND(AVG({0})) AS Average";
            private const string Average = ", AVG({0}) AS Average";
            private const string Minimum = ", MIN({0}) AS Minimum";
            private const string Maximum = ", MAX({0}) AS Maximum";

            private const string FromReadings = " FROM BeaconReading";
            private const string ByBeacon = " WHERE (BeaconId = ?)";
            private const string ByValue = " AND ({0} >= ?)";

            /// <summary>
            /// Takes two parameters, the BeaconId and then a lower bound on the column, so readings
            /// below the bound are left out of both Count and Average. {0} appears twice, and
            /// string.Format fills both with the same column name.
            /// </summary>
            private const string GetAvgFiltered = "SELECT COUNT(1) AS Count, AVG({0}) AS Average"
                                                 + " FROM BeaconReading WHERE (BeaconId = ?) AND ({0} >= ?)";

            /// <summary>
            /// ROUND with one argument rounds to a whole number but still returns a real, so an
            /// average of 21.5 comes back as 22.0.
            /// </summary>
            private const string GetAvgRounded = "SELECT COUNT(1) AS Count, ROUND(AVG({0})) AS Average"
                                                 + " FROM BeaconReading WHERE (BeaconId = ?)";

            private const string GetAvg = "SELECT COUNT(1) AS Count, AVG({0}) AS Average"
                                          + " FROM BeaconReading WHERE (BeaconId = ?)";

            /// <summary>
            /// An aggregate without GROUP BY always returns one row, so a beacon with no readings
            /// gives Count 0 with NULL Minimum and Maximum.
            /// </summary>
            private const string GetMinMax = "SELECT COUNT(1) AS Count, MIN({0}) AS Minimum, MAX({0}) AS Maximum"
                                             + " FROM BeaconReading WHERE (BeaconId = ?)";

            private const string XAxisVibration = "XAxisVibration";
            private const string YAxisVibration = "YAxisVibration";
            private const string ZAxisVibration = "ZAxisVibration";
            private const string Temperature = "Temperature";
            private const string Pressure = "Pressure";

            /// <summary>
            /// Yields "SELECT COUNT(1) AS Count, AVG(XAxisVibration) AS Average FROM BeaconReading
            /// WHERE (BeaconId = ?) AND (XAxisVibration &gt;= ?)", so the caller binds the beacon
            /// and then the threshold.
            /// </summary>
            public static string XAxisAvg => string.Format(GetAvgFiltered, XAxisVibration);

            public static string XAxisMinMax => string.Format(GetMinMax, XAxisVibration);

            public static string YAxisAvg => string.Format(GetAvgFiltered, YAxisVibration);
            public static string YAxisMinMax => string.Format(GetMinMax, YAxisVibration);

            public static string ZAxisAvg => string.Format(GetAvgFiltered, ZAxisVibration);
            public static string ZAxisMinMax => string.Format(GetMinMax, ZAxisVibration);


            /// <summary>
            /// Temperature uses the rounded template with no value filter, so only the BeaconId is
            /// bound, unlike the vibration axes.
            /// </summary>
            public static string TemperatureAvg => string.Format(GetAvgRounded, Temperature);
            public static string TemperatureMinMax => string.Format(GetMinMax, Temperature);

            /// <summary>
            /// Pressure is averaged unrounded and unfiltered, binding only the BeaconId.
            /// </summary>
            public static string PressureAvg => string.Format(GetAvg, Pressure);
            public static string PressureMinMax => string.Format(GetMinMax, Pressure);
        }

        #region BeaconAlarms Queries
        public static class BeaconAlarms
        {
            /// <summary>
            /// Removes each alarm whose AlarmTime is earlier than the bound value, and an alarm at
            /// exactly that time is kept. The comparison follows SQLite ordering for whatever type
            /// AlarmTime holds, so pass the bound in that same form.
            /// </summary>
            public const string DeleteAlarms = "Delete FROM BeaconAlarm WHERE AlarmTime < ?";
        }
        #endregion

        #region BeaconIIReadingQueries
        public static class BeaconIIReading
        {
            /// <summary>
            /// Appended after the Temperature column, which is why it begins with a comma. Each
            /// group joins one Beacon row to many readings, so AVG over B's columns returns that
            /// beacon's own threshold values.
            /// </summary>
            public const string Thresholds = " , AVG(B.XAxisThreshold) AS XAxisVibrationThreshold"
                                             + ", AVG(B.YAxisThreshold) AS YAxisVibrationThreshold"
                                             + ", AVG(B.ZAxisThreshold) AS ZAxisVibrationThreshold "
                                             + ", AVG(B.HighTemperatureThreshold) AS HighTemperatureThreshold";

            /// <summary>
            /// Binds the BeaconId, then start and end hours as local-time "YYYY-MM-DD HH" strings.
            /// BETWEEN compares them as text, which follows time order because strftime zero-pads
            /// each field. Both ends are inclusive, so a range from hour 08 to 10 gives up to three
            /// groups, newest first.
            /// </summary>
            public const string ReadingGroupByHour =
                "SELECT B.BeaconId, "
                + "strftime('%Y-%m-%d %H:%M', ReadingTimestamp, 'unixepoch', 'localtime') As Date, "
                + "strftime('%Y-%m-%d %H', ReadingTimestamp, 'unixepoch', 'localtime') As ReadingDateTime, "
                + "AVG(XAxisVibration) AS XAxisVibration, "
                + "AVG(YAxisVibration) AS YAxisVibration, "
                + "AVG(ZAxisVibration) AS ZAxisVibration, "
                + "AVG(Temperature) AS Temperature"
                + Thresholds
                + " FROM Beacon B JOIN BeaconReading R ON B.BeaconId = R.BeaconId WHERE B.BeaconId = ?"
                + " AND strftime('%Y-%m-%d %H', ReadingTimestamp, 'unixepoch', 'localtime') BETWEEN ? AND ?" +
                " GROUP BY B.BeaconId, strftime('%Y-%m-%d %H', ReadingTimestamp, 'unixepoch', 'localtime')" +
                " ORDER BY ReadingTimestamp DESC";

            /// <summary>
            /// Day version: the bounds are "YYYY-MM-DD" strings compared against date().
            /// ReadingDateTime is the day with a literal " 0" appended.
            /// </summary>
            public const string ReadingGroupByDay =
                "SELECT B.BeaconId, "
                + "strftime('%Y-%m-%d %H:%M',ReadingTimestamp, 'unixepoch', 'localtime') As Date, "
                + "strftime('%Y-%m-%d 0', ReadingTimestamp, 'unixepoch', 'localtime') As ReadingDateTime, "
                + "AVG(XAxisVibration) AS XAxisVibration, "
                + "AVG(YAxisVibration) AS YAxisVibration, "
                + "AVG(ZAxisVibration) AS ZAxisVibration, "
                + "AVG(Temperature) AS Temperature"
                + Thresholds
                + " FROM Beacon B JOIN BeaconReading R ON B.BeaconId = R.BeaconId WHERE B.BeaconId = ?"
                + " AND date(ReadingTimestamp, 'unixepoch', 'localtime') BETWEEN ? AND ?" +
                " GROUP BY B.BeaconId, strftime('%Y-%m-%d', ReadingTimestamp, 'unixepoch', 'localtime')" +
                " ORDER BY ReadingTimestamp DESC";

            /// <summary>
            /// Month version: the bounds are "YYYY-MM" strings. Date is an "MM YYYY" label, and
            /// ReadingDateTime is "YYYY-MM-1 0", where the 1 and the 0 are literal text.
            /// </summary>
            public const string ReadingGroupByMonth =
                "SELECT B.BeaconId, "
                + "strftime('%m %Y',ReadingTimestamp, 'unixepoch', 'localtime') As Date, "
                + "strftime('%Y-%m-1 0',ReadingTimestamp, 'unixepoch', 'localtime') As ReadingDateTime, "
                + "AVG(XAxisVibration) AS XAxisVibration, "
                + "AVG(YAxisVibration) AS YAxisVibration, "
                + "AVG(ZAxisVibration) AS ZAxisVibration, "
                + "AVG(Temperature) AS Temperature"
                + Thresholds
                + " FROM Beacon B JOIN BeaconReading R ON B.BeaconId = R.BeaconId WHERE B.BeaconId = ?"
                + " AND strftime('%Y-%m',ReadingTimestamp, 'unixepoch', 'localtime') BETWEEN ? AND ?" +
                " GROUP BY B.BeaconId, strftime('%Y-%m',ReadingTimestamp, 'unixepoch', 'localtime')" +
                " ORDER BY ReadingTimestamp DESC";

            /// <summary>
            /// Counts and averages only the readings at or above the second ? value. With no match,
            /// Count is 0 and XAxisAverage is NULL.
            /// </summary>
            public const string ReadingAveragesXAxis = "SELECT count(*) AS Count,"
                                                        + " AVG(R.XAxisVibration) AS XAxisAverage"
                                                        + " FROM BeaconReading R WHERE BeaconId = ? and XAxisVibration >= ?";

            /// <summary>
            /// Same shape as the X-axis query on the Y column, binding the BeaconId and then the
            /// lower bound.
            /// </summary>
            public const string ReadingAveragesYAxis = "SELECT count(*) AS Count, AVG(R.YAxisVibration) AS YAxisAverage" +
                    " FROM BeaconReading R WHERE BeaconId = ? and YAxisVibration >= ?";

            public const string ReadingAveragesZAxis = "SELECT count(*) AS Count, AVG(R.ZAxisVibration) AS ZAxisAverage"
                                                       + " FROM BeaconReading R WHERE BeaconId = ? and ZAxisVibration >= ?";

            /// <summary>
            /// Takes only the BeaconId. Every reading is counted, and the average is rounded to a
            /// whole number.
            /// </summary>
            public const string ReadingAveragesTemperature =
                    "SELECT count(*) AS Count, Round(AVG(R.Temperature)) AS TemperatureAverage" +
                    " FROM BeaconReading R WHERE BeaconId = ?";
        }

        /// <summary>
        /// Holds only the FROM, WHERE, GROUP BY and ORDER BY tail of the grouped reading queries,
        /// with no SELECT list. A column list must be placed in front before any of these can run,
        /// and each tail binds the same three values as its full counterpart above.
        /// </summary>
        private static class BeaconReadingBaseQueries
        {
            public const string ReadingByHour =
            " FROM Beacon B "
          + "JOIN BeaconReading R ON B.BeaconId = R.BeaconId "
          + "WHERE B.BeaconId = ? "
          + "AND strftime('%Y-%m-%d %H', ReadingTimestamp, 'unixepoch', 'localtime') BETWEEN ? AND ? "
          + "GROUP BY B.BeaconId, strftime('%Y-%m-%d %H', ReadingTimestamp, 'unixepoch', 'localtime') "
          + "ORDER BY ReadingTimestamp DESC";

            public const string ReadingByDay =
                " FROM Beacon B "
                + "JOIN BeaconReading R ON B.BeaconId = R.BeaconId "
                + "WHERE B.BeaconId = ? "
                + "AND date(ReadingTimestamp, 'unixepoch', 'localtime') BETWEEN ? AND ? "
                + "GROUP BY B.BeaconId, strftime('%Y-%m-%d', ReadingTimestamp, 'unixepoch', 'localtime') "
                + "ORDER BY ReadingTimestamp DESC";
            public const string ReadingByMonth =
            " FROM Beacon B "
           + "JOIN BeaconReading R ON B.BeaconId = R.BeaconId "
           + "WHERE B.BeaconId = ? "
           + "AND strftime('%Y-%m',ReadingTimestamp, 'unixepoch', 'localtime') BETWEEN ? AND ? "
           + "GROUP BY B.BeaconId, strftime('%Y-%m',ReadingTimestamp, 'unixepoch', 'localtime') "
           + "ORDER BY ReadingTimestamp DESC";
        }
        #endregion

        #region BeaconReadingQueries
        public static class BeaconReadingQueries
        {
            /// <summary>
            /// Returns at most one row, the beacon's reading with the greatest ReadingTimestamp, or
            /// no rows when the beacon has none.
            /// </summary>
            public const string LastReading = "SELECT * FROM BeaconReading " +
                                              " WHERE BeaconId = ? " +
                                              " ORDER BY ReadingTimestamp DESC " +
                                              " LIMIT 1";

            /// <summary>
            /// Copies staged readings into BeaconReading under the beacon bound to the single ?. A
            /// staged row is skipped when its own beaconId and timestamp already match a reading,
            /// because the LEFT OUTER JOIN leaves the R columns NULL only when no match exists.
            /// With no column list, the SELECT order must match BeaconReading's column order
            /// exactly, starting with null. Rows go in oldest first.
            /// </summary>
            public const string InsertNewReadingsFromStagedReadings =
                "INSERT INTO BeaconReading " +
                "SELECT null, ?, S.ReadingTimestamp, " +
                "   S.XAxisVibration, S.YAxisVibration, S.ZAxisVibration, " +
                "   S.PresenceDetected, S.Pressure, S.Temperature, " +
                "   S.Battery, S.Runtime, S.CreateDateTime, S.UpdateDateTime " +
                " FROM StagedBeaconReading S " +
                " LEFT OUTER JOIN BeaconReading R " +
                "   ON (R.BeaconId = S.beaconId AND R.ReadingTimestamp = S.ReadingTimestamp) " +
                " WHERE R.ReadingTimestamp IS NULL " +
                " ORDER BY S.ReadingTimestamp ASC";

            /// <summary>
            /// Counts the distinct local calendar days with at least one reading, so a beacon with
            /// no readings gives 0.
            /// </summary>
            public const string NumberOfDaysWithReadings =
                "SELECT COUNT(DISTINCT strftime('%Y-%m-%d', ReadingTimestamp, 'unixepoch', 'localtime')) FROM BeaconReading WHERE BeaconId = ?";

        }
        #endregion

        #region Beacon setting queries
        public static class BeaconSettings
        {
            /// <summary>
            /// Binds the BeaconId and then the Key, and returns all matching rows.
            /// </summary>
            public const string GetSetting = "SELECT * FROM BeaconSetting WHERE BeaconId = ? AND Key = ?";
        }
        #endregion

        #region DeviceViewModel
        public static class DeviceViewModel
        {
            /// <summary>
            /// Starts from Tam and LEFT OUTER JOINs everything else, so every Tam appears even
            /// without a paired beacon, with the beacon, device type and snapshot columns NULL. A
            /// Tam paired to two beacons appears twice. The MAC address is exposed as TamName and
            /// the snapshot UpdateDateTime as LastReading. Takes no parameters.
            /// </summary>
            public const string DeviceListSummary = "SELECT B.BeaconId, B.TagName, B.DeviceTypeId, BS.UpdateDateTime as LastReading, DT.DeviceTypeName, DT.DeviceTypeShortName as ShortName, T.TamId, T.MacAddress as TamName, T.SignalStatus, T.SerialNumber, T.RadioId, BS.BatteryStatus, BS.RuntimeHours, BS.AlarmStatus FROM Tam T LEFT OUTER JOIN BeaconTamPairing BTP ON T.TamId = BTP.TamId LEFT OUTER JOIN Beacon B ON BTP.BeaconId = B.BeaconId LEFT OUTER JOIN DeviceType DT ON B.DeviceTypeId = DT.DeviceTypeId LEFT OUTER JOIN BeaconSnapshot BS ON B.BeaconSnapShotId = BS.BeaconSnapShotId";
        }
        #endregion

        #region SealBeaconReading
        public static class SealBeaconReading
        {
            /// <summary>
            /// Same approach as the BeaconIIReading thresholds, covering Y vibration plus the low
            /// and high temperature and pressure limits. Each AVG returns the single Beacon row's
            /// value because every group holds one beacon.
            /// </summary>
            public const string Thresholds = " , AVG(B.YAxisThreshold) AS YAxisVibrationThreshold"
                                             + " , AVG(B.LowTemperatureThreshold) AS LowTemperatureThreshold"
                                             + " , AVG(B.HighTemperatureThreshold) AS HighTemperatureThreshold"
                                             + " , AVG(B.LowPressureThreshold) AS LowPressureThreshold"
                                             + " , AVG(B.HighPressureThreshold) AS HighPressureThreshold";


            /// <summary>
            /// Binds the same three values as the BeaconIIReading hourly query, but labels Date
            /// with only the hour "HH" and averages Y vibration, pressure and temperature.
            /// </summary>
            public const string ReadingGroupByHour =
                "SELECT B.BeaconId, "
                + "strftime('%H', ReadingTimestamp, 'unixepoch', 'localtime') As Date, "
                + "strftime('%Y-%m-%d %H', ReadingTimestamp, 'unixepoch', 'localtime') As ReadingDateTime, "
                + "AVG(YAxisVibration) AS YAxisVibration, "
                + "AVG(Pressure) AS Pressure, "
                + "AVG(Temperature) AS Temperature"
                + Thresholds
                + " FROM Beacon B JOIN BeaconReading R ON B.BeaconId = R.BeaconId WHERE B.BeaconId = ?"
                + " AND strftime('%Y-%m-%d %H', ReadingTimestamp, 'unixepoch', 'localtime') BETWEEN ? AND ?" +
                " GROUP BY B.BeaconId, strftime('%Y-%m-%d %H', ReadingTimestamp, 'unixepoch', 'localtime')" +
                " ORDER BY ReadingTimestamp DESC";

            /// <summary>
            /// Date is labelled "MM/DD", and the bounds are "YYYY-MM-DD" strings.
            /// </summary>
            public const string ReadingGroupByDay =
                "SELECT  B.BeaconId, "
                + "strftime('%m/%d',ReadingTimestamp, 'unixepoch', 'localtime') As Date, "
                + "strftime('%Y-%m-%d 0', ReadingTimestamp, 'unixepoch', 'localtime') As ReadingDateTime, "
                + "AVG(YAxisVibration) AS YAxisVibration, "
                + "AVG(Pressure) AS Pressure, "
                + "AVG(Temperature) AS Temperature"
                + Thresholds
                + " FROM Beacon B JOIN BeaconReading R ON B.BeaconId = R.BeaconId WHERE B.BeaconId = ?"
                + " AND date(ReadingTimestamp, 'unixepoch', 'localtime') BETWEEN ? AND ?" +
                " GROUP BY B.BeaconId, strftime('%Y-%m-%d', ReadingTimestamp, 'unixepoch', 'localtime')" +
                " ORDER BY ReadingTimestamp DESC";

            /// <summary>
            /// Uses the same "YYYY-MM" bounds and the same month grouping as the BeaconIIReading
            /// month query, with the seal columns.
            /// </summary>
            public const string ReadingGroupByMonth =
                "SELECT B.BeaconId, "
                + "strftime('%m %Y',ReadingTimestamp, 'unixepoch', 'localtime') As Date, "
                + "strftime('%Y-%m-1 0', ReadingTimestamp, 'unixepoch', 'localtime') As ReadingDateTime, "
                + "AVG(YAxisVibration) AS YAxisVibration, "
                + "AVG(Pressure) AS Pressure, "
                + "AVG(Temperature) AS Temperature"
                + Thresholds
                + " FROM Beacon B JOIN BeaconReading R ON B.BeaconId = R.BeaconId WHERE B.BeaconId = ?"
                + " AND strftime('%Y-%m',ReadingTimestamp, 'unixepoch', 'localtime') BETWEEN ? AND ?" +
                " GROUP BY B.BeaconId, strftime('%Y-%m',ReadingTimestamp, 'unixepoch', 'localtime')" +
                " ORDER BY ReadingTimestamp DESC";

            /// <summary>
            /// Filters only by BeaconId. Pressure is averaged as stored while temperature is
            /// rounded to a whole number, both over the readings counted in Count.
            /// </summary>
            public const string ReadingAveragesSealBeacon =
                "SELECT count(*) AS Count, "
                + "AVG(R.Pressure) AS PressureAverage, "
                + "Round(AVG(R.Temperature)) AS TemperatureAverage "
                + "FROM BeaconReading R WHERE BeaconId = ?";

            /// <summary>
            /// Binds the BeaconId and then a lower bound on Y vibration, so only readings at or
            /// above it are averaged.
            /// </summary>
            public const string ReadingAveragesVibration =
                    "SELECT count(*) AS Count, AVG(R.YAxisVibration) AS YAxisAverage"
                    + " FROM BeaconReading R WHERE BeaconId = ? and R.YAxisVibration >= ?";
        }
        #endregion

        #region Tam Related
        public static class Tams
        {
            /// <summary>
            /// The inner joins mean a Tam with no pairing returns no rows, and a Tam with several
            /// paired beacons returns one row for each.
            /// </summary>
            public const string GetBeaconForTam = "Select T.TamId, B.BeaconId, T.IsCurrent FROM Tam T JOIN BeaconTamPairing BTP " +
               "ON T.TamId = BTP.TamId JOIN Beacon B ON B.BeaconId = BTP.BeaconId WHERE T.TamId = ?";

            /// <summary>
            /// Parameters bind in text order: the new SignalStatus first, then the TamId.
            /// </summary>
            public const string UpdateSignalStatusForTam = "UPDATE Tam SET SignalStatus = ? WHERE TamId = ?";
            /// <summary>
            /// Removes every pairing row for the Tam and leaves the Tam and Beacon rows in place.
            /// </summary>
            public const string DeletePairingForTam = "DELETE FROM BeaconTamPairing WHERE TamId = ?";
        }
        #endregion
    }
}
