/*
 * Holds the app's fixed settings as constants and static fields grouped into nested static
 * classes. These cover file names and MIME types for shared exports, BLE scan and request
 * settings, per-device default values with their low and high bounds, dotted text keys, format
 * strings, battery and signal bounds, graph ranges, per-environment service settings and task
 * timeouts. The only method is CrashReportKeys.GetKey, which picks a key by platform and
 * environment. Platform and Environment stay null until other code assigns them, so they must be
 * set before anything reads them. Const members are copied into callers at compile time, so
 * changing one means rebuilding those callers; the public static non-const fields can be changed
 * at run time, and every reader sees the change.
 */
using System;
using System.Collections.Generic;
using Plugin.BLE.Abstractions.Contracts;

namespace Talvetix.IPS.Core
{
    /// <summary>
    /// Static only, so every member is process-wide and there is no instance to create, configure
    /// or reset.
    /// </summary>
    public static class AppConfiguration
    {
        /// <summary>
        /// Holds the same text as the member name EnvironmentEnum.Development, but the string and
        /// the enum member are separate, so renaming one does not update the other.
        /// </summary>
        public const string DefaultEnvironment = "Development";
        public const string DatabaseFileName = "insight.db3";
        public const string DatabaseInMemory = ":memory:";
        /// <summary>
        /// The .png extension here matches SharedGraphMimeType, and the .csv extensions of the two
        /// names below match SharedReadingMimeType; a file name and its MIME type should change
        /// together.
        /// </summary>
        public const string SharedGraphFileName = "SharedGraph.png";
        public const string SharedReadingsFileName = "exportedBeaconReadings.csv";
        public const string SharedBeaconAlarmHistoryFileName = "exportedBeaconAlarmHistory.csv";
        public const string SharedGraphMimeType = "image/png";
        /// <summary>
        /// This single CSV type is the counterpart for both .csv names above, the readings export
        /// and the alarm history export.
        /// </summary>
        public const string SharedReadingMimeType = "text/csv";
        public const string EmailSupport = "support@monitoring.example";
        /// <summary>
        /// An int, so a fractional duration such as 1.5 cannot be expressed here.
        /// </summary>
        public const int ToastDuration = 2; // 2 seconds

        /// <summary>
        /// Interface-typed and not readonly: it is null until startup code assigns it and can be
        /// reassigned at any time, so every reader sees whatever was stored last.
        /// </summary>
        public static IPlatformConfiguration Platform;
        /// <summary>
        /// Follows the same rules as Platform. Inside AppConfiguration the simple name Environment
        /// resolves to this field, so code in this class that needs the System type must write
        /// System.Environment.
        /// </summary>
        public static IEnvironmentConfiguration Environment;

        /// <summary>
        /// Has DateTimeKind.Unspecified, unlike EPOCH_UTC. The two compare equal because DateTime
        /// equality ignores Kind. However, ToUniversalTime treats Unspecified as local time, so
        /// converting EPOCH shifts it by the device's offset while EPOCH_UTC stays put. Both are
        /// static readonly because a DateTime cannot be a const.
        /// </summary>
        public static readonly DateTime EPOCH = new DateTime(1970, 1, 1);
        /// <summary>
        /// Adding seconds to this value keeps Kind Utc; for example, EPOCH_UTC.AddSeconds(60) is
        /// one minute past midnight UTC on the epoch day.
        /// </summary>
        public static readonly DateTime EPOCH_UTC = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Settings for the BLE link. Most are consts, but CompressionEnabled and PairingEnabled
        /// are plain static fields that can be switched at run time.
        /// </summary>
        public static class Network
        {
            // BLE: report writes as always successful instead of waiting for
            // confirmation from the beacon.
            public const bool WritesAlwaysSucceed = false;

            /// <summary>
            /// DefaultRetries allows one retry after the first attempt if read as a count. The code
            /// gives no unit for the delays and timeouts that follow, only their relative sizes:
            /// the write delay of 100 is a tenth of the retry delay of 1000.
            /// </summary>
            public const int DefaultRetries = 1;
            public const int DefaultRetryDelay = 1000;
            public const int DefaultWriteDelay = 100; // some commands need a delay between sends
            /// <summary>
            /// The write timeout of 30000 is six times the read timeout of 5000.
            /// </summary>
            public const int DefaultWriteRequestTimeout = 30000;
            public const int DefaultReadRequestTimeout = 5000;
            public const int ScanTime = 10000;
            /// <summary>
            /// These are literal copies of BeaconIIDefaults.Code "07" and SealBeaconDefaults.Code
            /// "08", not references to them, so changing a code or adding a device type means
            /// editing both places. Being static readonly fixes only the array reference; any
            /// caller could still overwrite an element.
            /// </summary>
            public static readonly string[] NamesToScanFor = {"07", "08"};
            /// <summary>
            /// Public static and writable, so a value set at run time applies to every later reader
            /// in the process.
            /// </summary>
            public static bool CompressionEnabled = true;
            /// <summary>
            /// Writable like CompressionEnabled; the change is global, not per device.
            /// </summary>
            public static bool PairingEnabled = true;
            /// <summary>
            /// A const of the Plugin.BLE ScanMode enum. The member shares its type's name, and the
            /// value is written fully qualified so it reads unambiguously.
            /// </summary>
            public const ScanMode ScanMode = Plugin.BLE.Abstractions.Contracts.ScanMode.LowLatency;
            /// <summary>
            /// DeviceDefaults.DefaultHighReadingDays is defined from this const, so changing this
            /// also moves that upper bound.
            /// </summary>
            public const int MaxReadingDays = 2190;
            /// <summary>
            /// Kept as strings because a Guid cannot be a const; Guid.Parse or new Guid(string)
            /// turns them into values. The three strings are distinct, and the code depends on them
            /// only as given.
            /// </summary>
            public const string ServiceGuid = "14839ac4-7d7e-415c-9a42-167340cf2339";
            public const string RequestGuid = "ba04c4b2-892b-43be-b69c-5d13f2195392";
            public const string ResponseGuid = "0734594a-a8e7-4b1a-a6b1-cd5243059a57";
        }

        /// <summary>
        /// Many settings come as a Low/High/Default triple. For example, vibration runs 0.01–1 in/s
        /// with default 0.38, temperature 0–200 F with default 185, and pressure 0–500 psi with
        /// default 250. The triples hold plain doubles or ints with no unit conversion in this
        /// file.
        /// </summary>
        public static class DeviceDefaults
        {
            public const double DefaultLowVibration = 0.01; // in/s
            public const double DefaultHighVibration = 1; // in/s
            public const double DefaultVibration = 0.38; // in/s
            public const double DefaultLowTemperature = 0; // F
            public const double DefaultHighTemperature = 200; // F
            public const double DefaultTemperature = 185; // F
            public const double DefaultLowPressure = 0; // PSI - psi
            public const double DefaultHighPressure = 500; // PSI  - psi
            public const double DefaultPressure = 250; // PSI - psi
            public const int DefaultLowReadingDays = 1;
            /// <summary>
            /// Defined from Network.MaxReadingDays rather than a literal; a const may be built from
            /// another const, so the two always stay equal. The range is 1 to that maximum, with a
            /// default of 2.
            /// </summary>
            public const int DefaultHighReadingDays = Network.MaxReadingDays;
            public const int DefaultReadingDays = 2;
            /// <summary>
            /// The read interval runs 1–60 minutes with a default of 5, so the high end means one
            /// reading per hour.
            /// </summary>
            public const int DefaultLowReadInterval = 1; // minutes
            public const int DefaultHighReadInterval = 60; // minutes
            public const int DefaultReadInterval = 5; // minutes
            /// <summary>
            /// Runtime runs 0–1095 hours, and the default of 0 sits at the bottom of the range.
            /// </summary>
            public const int DefaultLowRuntime = 0; // hours
            public const int DefaultHighRuntime = 1095; // hours
            public const int DefaultRuntime = 0; // hours
            /// <summary>
            /// A single value with no Low/High pair, unlike the settings around it.
            /// </summary>
            public const int DefaultRuntimeTimeInterval = 24; // hours
            /// <summary>
            /// The default of 2 lies within 1–8. These three are declared Default, High, Low, the
            /// reverse of the order used above, so go by the names, not the position.
            /// </summary>
            public const int DefaultReadingsPerAverage = 2;
            public const int DefaultHighReadingsPerAverage = 8;
            public const int DefaultLowReadingsPerAverage = 1;
            public const int DefaultAlarmResetInterval = 0;
            public const int DefaultHighAlarmResetInterval = 336;
            public const int DefaultLowAlarmResetInterval = 1;

            /// <summary>
            /// Repeats the 0.01–1 range and 0.38 default of the vibration triple as separate
            /// literals, so the two sets can drift apart if only one is edited.
            /// </summary>
            public const double DefaultRuntimeVibrationVelocity = 0.38; // IPS
            public const double DefaultHighRuntimeVibrationVelocity = 1; // IPS
            public const double DefaultLowRuntimeVibrationVelocity = 0.01d; // IPS

            /// <summary>
            /// The default of 0.01 equals DefaultLowVibration, while this triple's own range starts
            /// at 0, below the vibration low bound.
            /// </summary>
            public const double DefaultMinimumVibrationValue = 0.01d; // IPS
            public const double DefaultHighMinimumVibrationValue = 1d; // IPS
            public const double DefaultLowMinimumVibrationValue = 0d; // IPS

            /// <summary>
            /// Acceleration in g runs 0–16 with a default of 1. The runtime acceleration triple
            /// below repeats these numbers as its own literals.
            /// </summary>
            public const double DefaultVibrationAcceleration = 1d; // g
            public const double DefaultHighVibrationAcceleration = 16d; // g
            public const double DefaultLowVibrationAcceleration = 0d; // g

            public const double DefaultRuntimeVibrationAcceleration = 1d; // g
            public const double DefaultHighRuntimeVibrationAcceleration = 16d; // g
            public const double DefaultLowRuntimeVibrationAcceleration = 0d; // g

            public const bool DefaultDetectLiquid = false;

            /// <summary>
            /// DefaultTagName "DEFAULT" is 7 characters, so it fits this 8-character limit; a
            /// longer default name would exceed it.
            /// </summary>
            public const int MaxTagNameLength = 8;
            public const string DefaultTagName = "DEFAULT";
            public const string DefaultSerialNumber = "DEFAULT";
            public const bool DefaultSensorState = true; // sensor switch on
            public const bool DefaultSensorStateOff = false; // sensor switch off
            public const PresenceAlarmEnum DefaultPresenceFlag = PresenceAlarmEnum.PresenceOfLiquid;
            /// <summary>
            /// Noise reduction in the US unit runs 0–0.5, and the default of 0 is the bottom of the
            /// range.
            /// </summary>
            public const double DefaultLowNoiseReductionValue = 0.0d;
            public const double DefaultHighNoiseReductionValue = 0.5d;
            public const double DefaultNoiseReductionValue = 0.0d;

            /// <summary>
            /// There is no metric default. 12.7 equals the US high of 0.5 × 25.4 millimetres per
            /// inch, while the metric low stays 0. Both bounds are literals, so changing
            /// DefaultHighNoiseReductionValue means recomputing this one by hand.
            /// </summary>
            public const double DefaultLowNoiseReductionMetricValue = 0.0d;
            public const double DefaultHighNoiseReductionMetricValue = 12.7d;

            /// <summary>
            /// Three minutes, built with TimeSpan.FromMinutes(3.0); static readonly because a
            /// TimeSpan cannot be a const.
            /// </summary>
            public static readonly TimeSpan DefaultClockDifferenceThreshold = TimeSpan.FromMinutes(3.0);

            /// <summary>
            /// Code matches the first entry of Network.NamesToScanFor.
            /// </summary>
            public static class BeaconIIDefaults
            {
                public const string Code = "07";
                public const string ShortName = "B";
            }

            /// <summary>
            /// Code matches the second entry of Network.NamesToScanFor. "BP" begins with "B", the
            /// other type's ShortName, so matching by prefix would not tell the two apart; compare
            /// whole strings.
            /// </summary>
            public static class SealBeaconDefaults
            {
                public const string Code = "08";
                public const string ShortName = "BP";
            }
        }

        /// <summary>
        /// Dotted strings grouped by screen or feature under comment headers. The string value, not
        /// the member name, is the key carried at run time, and the two do not always agree. For
        /// example, SettingsViewModelReadingDaysLabel holds "SettingsViewModel.Days", and
        /// DeviceAlarmsViewModelDelete30Days ends in "Delete30days" with a lower-case d.
        /// </summary>
        public static class TextKeys
        {
            /// <summary>
            /// Declared static rather than const, so it can be reassigned at run time and cannot
            /// serve as a switch case label or attribute argument.
            /// </summary>
            public static string ResultSuccess = "ResultSuccess";

            public const string CommonInsight = "Common.Insight";
            public const string CommonHours = "Common.Hours";
            public const string CommonLastReading = "Common.LastReading";
            public const string CommonChange = "Common.Change";
            public const string CommonOutOfRange = "Common.OutOfRange";
            public const string CommonAreYouSure = "Common.AreYouSure";
            public const string CommonAreYouSureClearData = "Common.AreYouSureClearData";
            public const string CommonOk = "Common.Ok";
            public const string CommonError = "Common.Error";
            public const string CommonYes = "Common.Yes";
            public const string CommonNo = "Common.No";
            public const string CommonCancel = "Common.Cancel";
            public const string CommonApply = "Common.Apply";
            public const string CommonAccept = "Common.Accept";
            public const string CommonLoading = "Common.Loading";
            public const string CommonSelectStartDateTime = "Common.SelectStartDateTime";
            public const string CommonSelectEndDateTime = "Common.SelectEndDateTime";
            public const string CommonSettings = "Common.Settings";
            public const string CommonTutorial = "Common.Tutorial";
            public const string CommonAbout = "Common.About";
            public const string CommonAlarmTypePressure = "Common.AlarmTypePressure";
            public const string CommonAlarmTypeVibration = "Common.AlarmTypeVibration";
            public const string CommonAlarmTypeXAxisVibration = "Common.AlarmTypeXAxisVibration";
            public const string CommonAlarmTypeYAxisVibration = "Common.AlarmTypeYAxisVibration";
            public const string CommonAlarmTypeZAxisVibration = "Common.AlarmTypeZAxisVibration";
            public const string CommonAlarmTypeTemperature = "Common.AlarmTypeTemperature";
            public const string CommonAlarmTypePresence = "Common.AlarmTypePresence";
            public const string CommonNA = "Common.NA";
            public const string CommonDateDay = "Common.Date.Day";
            public const string CommonDateWeek = "Common.Date.Week";
            public const string CommonDateHour = "Common.Date.Hour";
            public const string CommonDateMonth = "Common.Date.Month";
            public const string CommonDateMonthShort = "Common.Date.Month.Short";
            public const string CommonDateYear = "Common.Date.Year";
            public const string CommonDateMinute = "Common.Date.Minute";
            public const string CommonSkip = "Common.Skip";
            public const string CommonMinimumReadingDays = "Common.MinimumReadingDays";
            public const string CommonMaximumReadingDays = "Common.MaximumReadingDays";
            public const string CommonAlarmStatusCurrentError = "Common.AlarmStatusCurrentError";
            public const string CommonAlarmStatusRuntimeError = "Common.AlarmStatusRuntimeError";
            public const string CommonAlarmStatusPriorError = "Common.AlarmStatusPriorError";
            public const string CommonAlarmStatusNoError = "Common.AlarmStatusNoError";
            public const string CommonDetect = "Common.Detect";
            public const string CommonLiquid = "Common.Liquid";
            public const string CommonGas = "Common.Gas";
            public const string CommonTapToCancel = "Common.TapToCancel";

            /// <summary>
            /// These are not dotted keys: each value is percentage text itself, such as "25%",
            /// rising from 20% to 100%.
            /// </summary>
            public const string Percent20 = "20%";
            public const string Percent25 = "25%";
            public const string Percent30 = "30%";
            public const string Percent40 = "40%";
            public const string Percent50 = "50%";
            public const string Percent60 = "60%";
            public const string Percent70 = "70%";
            public const string Percent80 = "80%";
            public const string Percent90 = "90%";
            public const string Percent100 = "100%";

            public const string ErrorMessageTextField = "ErrorMessage.TextField";
            public const string ErrorMessageTextFieldInvalidInput = "ErrorMessage.TextFieldInvalidInput";
            public const string ErrorMessagePairingCode = "ErrorMessage.PairingCode";
            /// <summary>
            /// Like ResultSuccess, this run of keys from ErrorMessageUsername through
            /// MessageProcessingPercent mixes static fields with consts. The static ones (Username,
            /// Password, RequestCancelled, BluetoothDisabled through Unknown, and the three Message
            /// keys) are writable at run time.
            /// </summary>
            public static string ErrorMessageUsername = "ErrorMessage.UserName";
            public static string ErrorMessagePassword = "ErrorMessage.Password";
            public static string ErrorMessageRequestCancelled = "ErrorMessage.RequestCancelled";
            public const string ErrorMessageSerialNumber = "ErrorMessage.SerialNumber";
            public const string ErrorMessageTagName = "ErrorMessage.TagName";
            public const string ErrorMessageRadioId = "ErrorMessage.RadioId";
            public static string ErrorMessageBluetoothDisabled = "ErrorMessage.BluetoothDisabled";
            public static string ErrorMessageUnableToConnect = "ErrorMessage.UnableToConnect";
            public static string ErrorMessagePairingWrongCode = "ErrorMessage.PairingWrongCode";
            public static string ErrorMessagePairingLostConnection = "ErrorMessage.PairingLostConnection";
            public static string ErrorMessagePairingOtherReasons = "ErrorMessage.PairingOtherReasons";
            public static string ErrorMessageLostConnection = "ErrorMessage.LostConnection";
            public static string ErrorMessageDatabaseError = "ErrorMessage.DatabaseError";
            public static string ErrorMessageFailure = "ErrorMessage.Failure";
            public static string ErrorMessageUnknown = "ErrorMessage.Unknown";
            public static string MessageLoading = "Messages.Loading";
            public static string MessageCancelled = "Messages.Cancelled";
            public static string MessageProcessingPercent = "Messages.ProcessingPercent";
            public const string ErrorMessageCustomer = "ErrorMessage.Customer";
            public const string ErrorMessagePlant = "ErrorMessage.Plant";
            public const string ErrorMessageUnit = "ErrorMessage.Unit";
            public const string ErrorMessageEquipment = "ErrorMessage.Equipment";

            public const string VibrationUnits = "Common.VibrationUnits";
            public const string TemperatureUnits = "Common.TemperatureUnits";
            public const string PressureUnits = "Common.PressureUnits";
            public const string ReadIntervalUnits = "Common.ReadIntervalUnits";
            public const string RuntimeUnits = "Common.RuntimeUnits";
            public const string RuntimeDayUnits = "Common.RuntimeDayUnits";
            public const string AccelerationUnits = "Common.AccelerationUnits";
            public const string BeaconII = "Common.BeaconII";
            public const string SealBeacon = "Common.SealBeacon";
            public const string Unknown = "Common.Unknown";
            public const string TagName = "Common.TagName";
            public const string SerialNumber = "Common.SerialNumber";
            public const string Runtime = "Common.Runtime";
            public const string CommonMetric = "Common.Metric";
            public const string CommonUS = "Common.US";
            /// <summary>
            /// These hold the bare words "US" and "Metric", not "Common."-prefixed keys like
            /// CommonUS and CommonMetric just above, so the two pairs are not interchangeable.
            /// </summary>
            public const string UnitsOfMeasureUS = "US";
            public const string UnitsOfMeasureMetric = "Metric";

            // ConfigurationViewModel (Tiles)
            public const string TileAbout = "Tile.About";
            public const string TileAdvancedConfig = "Tile.AdvancedConfig";
            public const string TileClearData = "Tile.ClearData";
            public const string TileClock = "Tile.Clock";
            public const string TileConfiguration = "Tile.Configuration";
            public const string TileIntervals = "Tile.Intervals";
            public const string TileStoredAlarms = "Tile.StoredAlarms";
            /// <summary>
            /// A three-segment key, unlike most Tile keys; the liquid and gas variants differ only
            /// in the last segment.
            /// </summary>
            public const string TilePresenceLiquid = "Tile.Presence.Liquid";
            public const string TilePresenceGas = "Tile.Presence.Gas";
            public const string TileRuntime = "Tile.Runtime";
            public const string TileTemperature = "Tile.Temperature";
            public const string TilePressure = "Tile.Pressure";
            public const string TileVibration = "Tile.Vibration";
            public const string TileXAxis = "Tile.XAxis";
            public const string TileYAxis = "Tile.YAxis";
            public const string TileZAxis = "Tile.ZAxis";
            public const string TileMaximum = "Tile.MaximumLabel";
            public const string TileAverage = "Tile.AverageLabel";
            public const string TileMinimum = "Tile.MinimumLabel";
            public const string TileFirmware = "Tile.Firmware";
            public const string TileUpload = "Tile.Upload";
            public const string TileExport = "Tile.Export";
            public const string TileClearAlarms = "Tile.ClearAlarms";
            public const string TileValue = "Tile.Value";
            public const string TileDate = "Tile.Date";
            public const string TileTime = "Tile.Time";
            public const string TileNoData = "Tile.NoData";

            // ConfigurationViewModel
            public const string ConfigureSealBeacon = "SealBeaconConfigurationViewModel.Title";
            public const string ConfigureBeaconII = "BeaconIIConfigurationViewModel.Title";
            public const string BeaconConfigurationPresenceTitle = "BeaconConfiguration.PresenceTitle";
            public const string AdvancedConfigSealBeacon = "SealBeaconAdvancedConfigViewModel.Title";
            public const string AdvancedConfigBeaconII = "BeaconIIAdvancedConfigViewModel.Title";

            // BeaconDetailsViewModel
            public const string DataCleared = "BeaconDetails.DataCleared";
            public const string SlowReadingsDownloaded = "BeaconDetails.SlowReadingsDownloaded";
            public const string FastReadingsDownloaded = "BeaconDetails.FastReadingsDownloaded";
            public const string NoReadingsDownloaded = "BeaconDetails.NoReadingsDownloaded";
            public const string ErrorSyncBeaconClock = "BeaconDetails.ErrorSyncBeaconClock";

            // BeaconTrendGraphViewModel
            public const string Graph = "Graph";
            public const string GraphDate = "Date";
            public const string GraphXAxis = "XAxisVibration";
            public const string GraphXAxisThreshold = "XAxisVibrationThreshold";
            public const string GraphYAxis = "YAxisVibration";
            public const string GraphYAxisThreshold = "YAxisVibrationThreshold";
            public const string GraphZAxis = "ZAxisVibration";
            public const string GraphZAxisThreshold = "ZAxisVibrationThreshold";
            public const string GraphVibration = "Vibration";
            public const string GraphVibrationThreshold = "VibrationThreshold";
            public const string GraphTemperature = "Temperature";
            public const string GraphHighTemperatureThreshold = "HighTemperatureThreshold";
            public const string GraphLowTemperatureThreshold = "LowTemperatureThreshold";
            public const string GraphHighPressureThreshold = "HighPressureThreshold";
            public const string GraphLowPressureThreshold = "LowPressureThreshold";
            public const string GraphPressure = "Pressure";
            public const string GraphShare = "Graph.Share";
            public const string GraphAttached = "Graph.Attached";
            public const string GraphType = "Graph.Type";
            public const string GraphMinimum = "Graph.Minimum";
            public const string GraphAverage = "Graph.Average";
            public const string GraphMaximum = "Graph.Maximum";
            public const string GraphFilter = "Graph.Filter";
            public const string GraphDay = "Graph.Day";
            public const string GraphWeek = "Graph.Week";
            public const string GraphMonth = "Graph.Month";
            public const string GraphCustom = "Graph.Custom";
            public const string GraphStartDate = "Graph.StartDate";
            public const string GraphEndDate = "Graph.EndDate";
            public const string GraphNoData = "Graph.NoData";

            // BeaconDetailsViewModel
            public const string ClearData = "BeaconDetails.ClearData";

            // BeaconConfigurationViewModel
            public const string BeaconConfigurationPressureTitle = "BeaconConfiguration.PressureTitle";
            public const string BeaconConfigurationReadingsTitle = "BeaconConfiguration.ReadingsTitle";
            public const string BeaconConfigurationReadingsLabel = "BeaconConfiguration.ReadingsLabel";
            public const string BeaconConfigurationVelocityTitle = "BeaconConfiguration.VelocityTitle";
            public const string BeaconConfigurationVelocityLabel = "BeaconConfiguration.VelocityLabel";
            public const string BeaconConfigurationVelocityOption = "BeaconConfiguration.VelocityOption";
            public const string BeaconConfigurationAccelerationOption = "BeaconConfiguration.AccelerationOption";
            public const string BeaconConfigurationRuntimeVibrationTitle = "BeaconConfiguration.RuntimeVibrationTitle";
            public const string BeaconConfigurationAlarmResetTitle = "BeaconConfiguration.AlarmResetTitle";
            public const string BeaconConfigurationAlarmResetLabel = "BeaconConfiguration.AlarmResetLabel";
            public const string BeaconConfigurationMinimumVibrationTitle = "BeaconConfiguration.MinimumVibrationTitle";
            public const string BeaconConfigurationMinimumVibrationLabel = "BeaconConfiguration.MinimumVibrationLabel";
            public const string BeaconConfigurationMeasurementMethodTitle = "BeaconConfiguration.MeasurementMethodTitle";
            public const string BeaconConfigurationMeasurementMethodLabel = "BeaconConfiguration.MeasurementMethodLabel";
            public const string BeaconConfigurationPeakOption = "BeaconConfiguration.PeakOption";
            public const string BeaconConfigurationRMSOption = "BeaconConfiguration.RMSOption";
            public const string BeaconConfigurationRuntimeTitle = "BeaconConfiguration.RuntimeTitle";

            // BeaconIIRuntimeViewModel
            public const string BeaconIIRuntimeViewActionTitle = "BeaconIIRuntimeViewModel.RuntimeActionTitle";
            public const string BeaconIIRuntimeViewActionMessage = "BeaconIIRuntimeViewModel.RuntimeActionMessage";
            public const string BeaconIIRuntimeViewResetRuntimeHelp = "BeaconIIRuntimeViewModel.ResetRuntimeHelp";
            public const string BeaconIIRuntimeViewModelCurrentRuntime = "BeaconIIRuntimeViewModel.CurrentRuntime";
            public const string BeaconIIRuntimeViewModelClearDataConfirmation =
                "BeaconIIRuntimeViewModel.ClearDataConfirmation";
            public const string BeaconIIRuntimeViewModelAreYouSure = "BeaconIIRuntimeViewModel.AreYouSure";

            // HomeViewModel
            public const string HomeViewModelTitle = "HomeViewModel.Title";

            // DeviceClockViewModel
            public const string DeviceClockViewModelTitle = "DeviceClockViewModel.Title";
            public const string DeviceClockViewModelActionTitle = "DeviceClockViewModel.ClockSynchronizeActionTitle";
            public const string DeviceClockViewModelActionMessage = "DeviceClockViewModel.ClockSynchronizeActionMessage";
            public const string DeviceClockViewModelIsSynchronized = "DeviceClockViewModel.ClockIsSynchronized";
            public const string DeviceClockViewModelIsNotSynchronized = "DeviceClockViewModel.ClockIsNotSynchronized";
            public const string DeviceClockViewModelAreYouSure = "DeviceClockViewModel.AreYouSure";
            public const string DeviceClockViewModelClockSyncStatus = "DeviceClockViewModel.ClockSyncStatus";
            public const string DeviceClockViewModelClockSyncHelp = "DeviceClockViewModel.ClockSyncHelp";

            // DeviceAlarmViewModel
            public const string DeviceAlarmViewModelTitle = "DeviceAlarmViewModel.Title";
            public const string DeviceAlarmViewModelExportButtonText = "DeviceAlarmViewModel.ExportButtonText";
            public const string DeviceAlarmViewModelAlarmType = "DeviceAlarmViewModel.AlarmType";
            public const string DeviceAlarmViewModelDateTime = "DeviceAlarmViewModel.DateTime";
            public const string DeviceAlarmViewModelAlarmValue = "DeviceAlarmViewModel.AlarmValue";
            public const string DeviceAlarmViewModelTimeInAlarm = "DeviceAlarmViewModel.TimeInAlarm";
            public const string DeviceAlarmViewModelExportSubject = "DeviceAlarmViewModel.ExportSubject";

            // DeviceClearAlarmsViewModel
            public const string DeviceClearAlarmsViewModelActionTitle =
                "DeviceClearAlarmsViewModel.ClearAlarmsActionTitle";

            public const string DeviceClearAlarmsViewModelActionMessage =
                "DeviceClearAlarmsViewModel.ClearAlarmsActionMessage";

            public const string DeviceClearAlarmsViewModelAlarmsPresent =
                "DeviceClearAlarmsViewModel.AlarmsPresent";

            public const string DeviceClearAlarmsViewModelAlarmsNotPresent =
                "DeviceClearAlarmsViewModel.AlarmsNotPresent";

            public const string DeviceClearAlarmsViewModelClearAlarmsStatus =
                "DeviceClearAlarmsViewModel.ClearAlarmsStatus";

            public const string DeviceClearAlarmsViewModelClearAlarmsHelp =
                "DeviceClearAlarmsViewModel.ClearAlarmsHelp";

            public const string DeviceClearAlarmsViewModelActionConfirmMessage =
                "DeviceClearAlarmsViewModel.ActionConfirmMessage";

            // DeviceAlarmsViewModel
            public const string DeviceAlarmsViewModelDeleteActionTitle =
                "DeviceAlarmsViewModel.DeleteActionTitle";

            public const string DeviceAlarmsViewModelDeleteActionMessage =
                "DeviceAlarmsViewModel.DeleteActionMessage";

            public const string DeviceAlarmsViewModelDeleteAll = "DeviceAlarmsViewModel.DeleteAll";
            public const string DeviceAlarmsViewModelDelete7Days = "DeviceAlarmsViewModel.Delete7Days";
            public const string DeviceAlarmsViewModelDelete30Days = "DeviceAlarmsViewModel.Delete30days";


            // DeviceListViewModel
            public const string DeviceListViewModelUnpairActionTitle = "DeviceListViewModel.UnpairActionTitle";

            public const string DeviceListViewModelUnpairActionConfirmMessage =
                "DeviceListViewModel.UnpairActionConfirmMessage";

            // DeviceExportViewModel
            public const string DeviceExportViewModelActionTitle = "DeviceExportViewModel.Title";
            public const string DeviceExportViewModelExport = "DeviceExportViewModel.Export";
            public const string DeviceExportViewModelExportStatus = "DeviceExportViewModel.ExportStatus";
            public const string DeviceExportViewModelExportHelp = "DeviceExportViewModel.ExportHelp";
            public const string DeviceExportViewModelExportSubject = "DeviceExportViewModel.ExportSubject";
            public const string DeviceExportViewModelActionMessage = "DeviceExportViewModel.ExportActionMessage";
            public const string DeviceExportViewModelExportWith = "DeviceExportViewModel.ExportWith";
            public const string DeviceExportViewModelExportAttached = "DeviceExportViewModel.Attached";

            // EulaViewModel
            public const string EulaViewModelTitle = "EulaViewModel.TermsAndConditions";
            public const string EulaViewModelInstructions = "EulaViewModel.Instructions";
            public const string EulaViewModelLink = "EulaViewModel.Link";

            // SettingsViewModel
            public const string SettingsViewModelUnits = "SettingsViewModel.Units";
            public const string SettingsViewModelUnitsLabel = "SettingsViewModel.UnitsLabel";
            public const string SettingsViewModelReadingDays = "SettingsViewModel.ReadingDays";
            public const string SettingsViewModelReadingDaysLabel = "SettingsViewModel.Days";
            public const string SettingsViewModelAbout = "SettingsViewModel.About";
            public const string SettingsViewModelAppVersionLabel = "SettingsViewModel.AppVersionLabel";
            public const string SettingsViewModelNoiseReduction = "SettingsViewModel.NoiseReduction";
            /// <summary>
            /// One label key per unit system, ending IPS and MMS, pairing with the US and metric
            /// noise-reduction bounds in DeviceDefaults.
            /// </summary>
            public const string SettingsViewModelNoiseReductionLabel = "SettingsViewModel.IPS";
            public const string SettingsViewModelNoiseReductionMetricLabel = "SettingsViewModel.MMS";

            // AboutViewModel
            public const string AboutViewModelVersion = "AboutViewModel.Version";
            public const string AboutViewModelSupport = "AboutViewModel.Support";
            public const string AboutViewModelVersionLabel = "AboutViewModel.VersionLabel";
            public const string AboutViewModelSupportLabel = "AboutViewModel.SupportLabel";

            // SealBeaconPresenceViewModel
            public const string SealBeaconPresenceViewModelTitle = "SealBeaconPresenceViewModel.Title";
            public const string SealBeaconPresenceViewModelActionTitle = "SealBeaconPresenceViewModel.LiquidActionTitle";
            public const string SealBeaconPresenceViewModelLiquidAlarmStatus =
                "SealBeaconPresenceViewModel.LiquidAlarmStatus";

            public const string SealBeaconPresenceViewModelActionMessage =
                "SealBeaconPresenceViewModel.LiquidActionMessage";

            public const string SealBeaconPresenceViewModelLiquidPresentShort =
                "SealBeaconPresenceViewModel.LiquidPresentShort";

            public const string SealBeaconPresenceViewModelLiquidNotPresentShort =
                "SealBeaconPresenceViewModel.LiquidNotPresentShort";

            public const string SealBeaconPresenceViewModelLiquidPresentLong =
                "SealBeaconPresenceViewModel.LiquidPresentLong";

            public const string SealBeaconPresenceViewModelLiquidNotPresentLong =
                "SealBeaconPresenceViewModel.LiquidNotPresentLong";

            // DeviceUploadViewModel
            public const string UploadListSelectCustomer = "UploadViewModel.ListSelectCustomer";
            public const string UploadListSelectPlant = "UploadViewModel.ListSelectPlant";
            public const string UploadListSelectUnit = "UploadViewModel.ListSelectUnit";
            public const string UploadListSelectEquipment = "UploadViewModel.ListSelectEquipment";
            public const string UploadViewModelTitle = "UploadViewModel.Title";
            public const string UploadSelectCustomer = "UploadViewModel.SelectCustomer";
            public const string UploadSelectPlant = "UploadViewModel.SelectPlant";
            public const string UploadSelectUnit = "UploadViewModel.SelectUnit";
            public const string UploadSelectEquipment = "UploadViewModel.SelectEquipment";
            public const string UploadViewModelUpload = "UploadViewModel.Upload";
            public const string UploadViewModelUploadHelp = "UploadViewModel.UploadHelp";
            public const string UploadViewModelActionTitle = "UploadViewModel.UploadActionTitle";
            public const string UploadViewModelUploadActionSuccessMessage =
                "UploadViewModel.UploadActionSuccessMessage";
            public const string UploadViewModelUploadActionFailureMessage =
                "UploadViewModel.UploadActionFailureMessage";

            // DeviceUpgradeViewModel
            public const string UpgradeViewModelSetupMessage = "UpgradeViewModel.SetupMessage";

            // LoginViewModel
            public const string LoginViewModelTitle = "LoginViewModel.Title";
            public const string LoginViewModelDescription = "LoginViewModel.Description";
            public const string LoginViewModelUserName = "LoginViewModel.Username";
            public const string LoginViewModelPassword = "LoginViewModel.Password";
            public const string LoginViewModelLogin = "LoginViewModel.Login";
            public const string LoginViewModelLoginError = "LoginViewModel.LoginError";

            // CSV Export Headers
            public const string ExportTimestamp = "Export.Timestamp";
            public const string ExportUTCOffset = "Export.UTCOffset";
            public const string ExportVibrationX = "Export.VibrationX";
            public const string ExportVibrationY = "Export.VibrationY";
            public const string ExportVibrationZ = "Export.VibrationZ";
            public const string ExportVibration = "Export.Vibration";
            public const string ExportTemperature = "Export.Temperature";
            public const string ExportBattery = "Export.Battery";
            public const string ExportRuntime = "Export.Runtime";
            public const string ExportPressure = "Export.Pressure";
            public const string ExportLiquid = "Export.Liquid";
            public const string ExportAlarmType = "Export.AlarmType";
            public const string ExportAlarmValue = "Export.AlarmValue";
            public const string ExportUnit = "Export.Unit";

            // Toast/Busy Messages
            public const string DeviceDetailsViewModelTapHere =
                "DeviceDetailsViewModel.TapHere";

            public const string DeviceDetailsViewModelRefreshStart =
                "DeviceDetailsViewModel.RefreshDetailStart";

            public const string DeviceDetailsViewModelRefreshStop =
                "DeviceDetailsViewModel.RefreshDetailStop";

            public const string DeviceListViewModelScanStatusStart =
                "DeviceListViewModel.ScanStatusStart";

            public const string DeviceListViewModelScanStatusStop =
                "DeviceListViewModel.ScanStatusStop";

            public const string PairDeviceViewModelPairingCodeTitle =
                "PairDeviceViewModel.PairingCodeTitle";

            public const string DeviceListViewModelTitle =
                "DeviceListViewModel.Title";

            public const string BeaconTrendGraphViewModelTitle =
                "BeaconTrendGraphViewModel.Title";

            // Tutorial VO Slides

            // PairNewDeviceSlideVo
            public const string PairNewDeviceTutorialVOTitle =
                "PairNewDeviceTutorialVO.Title";

            public const string PairNewDeviceTutorialVOInstructions =
                "PairNewDeviceTutorialVO.Instructions";

            public const string PairNewDeviceTutorialVOLabel1 =
                "PairNewDeviceTutorialVO.Label1";

            // HomeTutorialVO
            public const string HomeTutorialVOTitle =
                "HomeTutorialVO.Title";
            public const string HomeTutorialVOInstructions =
                "HomeTutorialVO.Instructions";
            public const string HomeTutorialVOLabel1 =
                "HomeTutorialVO.Label1";

            // HamburgerTutorialVO
            public const string HamburgerTutorialVOTitle =
                "HamburgerTutorialVO.Title";
            public const string HamburgerTutorialVOInstructions =
                "HamburgerTutorialVO.Instructions";
            public const string HamburgerTutorialVOLabel1 =
                "HamburgerTutorialVO.Label1";

            // AlarmColorSealBeaconTutorialVO
            public const string AlarmColorSealBeaconTutorialVOTitle =
                "AlarmColorSealBeaconTutorialVO.Title";
            public const string AlarmColorSealBeaconTutorialVOInstructions =
                "AlarmColorSealBeaconTutorialVO.Instructions";
            public const string AlarmColorSealBeaconTutorialVOLabel1 =
                "AlarmColorSealBeaconTutorialVO.Label1";

            // AlarmColorBeaconPulseTutorialVO
            public const string AlarmColorBeaconPulseTutorialVOTitle =
                "AlarmColorBeaconPulseTutorialVO.Title";
            public const string AlarmColorBeaconPulseTutorialVOInstructions =
                "AlarmColorBeaconPulseTutorialVO.Instructions";
            public const string AlarmColorBeaconPulseTutorialVOLabel1 =
                "AlarmColorBeaconPulseTutorialVO.Label1";

            // EnterPairingCodeTutorialVO
            public const string EnterPairingCodeTutorialVOTitle =
                "EnterPairingCodeTutorialVO.Title";

            public const string EnterPairingCodeTutorialVOInstructions =
                "EnterPairingCodeTutorialVO.Instructions";

            public const string EnterPairingCodeTutorialVOLabel1 =
                "EnterPairingCodeTutorialVO.Label1";

            // ConfigureNewDeviceTutorialVO
            public const string ConfigureNewDeviceTutorialVOTitle =
                "ConfigureNewDeviceTutorialVO.Title";

            public const string ConfigureNewDeviceTutorialVOInstructions =
                "ConfigureNewDeviceTutorialVO.Instructions";

            // SelectDifferentDevicesTutorialVO
            public const string SelectDifferentDevicesTutorialVOTitle =
                "SelectDifferentDevicesTutorialVO.Title";

            public const string SelectDifferentDevicesTutorialVOInstructions =
                "SelectDifferentDevicesTutorialVO.Instructions";

            public const string SelectDifferentDevicesTutorialVOLabel1 =
                "SelectDifferentDevicesTutorialVO.Label1";
            public const string SelectDifferentDevicesTutorialVOLabel2 =
                "SelectDifferentDevicesTutorialVO.Label2";

            // ThresholdsTutorialVO
            public const string ThresholdsTutorialVOTitle =
                "ThresholdsTutorialVO.Title";
            public const string ThresholdsTutorialVOInstructions =
                "ThresholdsTutorialVO.Instructions";

            // TrendGraphsTutorialVo
            public const string TrendGraphsTutorialVOTitle =
                "TrendGraphsTutorialVO.Title";
            public const string TrendGraphsTutorialVOInstructions =
                "TrendGraphsTutorialVO.Instructions";

            // InsightTutorialVO
            public const string IPSInsightTutorialVOTitle =
                "IPSInsightTutorialVO.Title";
            public const string IPSInsightTutorialVOInstructions =
                "IPSInsightTutorialVO.Instructions";

            // ContactUsVO
            public const string ContactUsTutorialVOTitle =
                "ContactUsTutorialVO.Title";
            public const string ContactUsTutorialVOInstructions =
                "ContactUsTutorialVO.Instructions";
            public const string ContactUsTutorialVOEmail =
                "ContactUsTutorialVO.Email";

            // Introduction VO
            public const string IntroductionTutorialVOTitle =
                "IntroductionTutorialVO.Title";
            public const string IntroductionTutorialVOSubTitle =
                "IntroductionTutorialVO.SubTitle";
            public const string IntroductionTutorialVOSubHeader =
                "IntroductionTutorialVO.SubHeader";
            public const string IntroductionTutorialVOInstructions =
                "IntroductionTutorialVO.Instructions";
            public const string IntroductionTutorialVOAppIntroductionText =
                "IntroductionTutorialVO.AppIntroductionText";
            public const string IntroductionTutorialVOAppIntroductionTitle =
                "IntroductionTutorialVO.AppIntroductionTitle";

            // Device list view model
            public const string HomeViewModelNoDevicesListed =
                "HomeViewModel.NoDevicesListed";

            // Dialogs:
            public const string DialogBLEDisabled = "Dialog.BLEDisabled";
            public const string DialogBLEEnablePrompt = "Dialog.BLEEnablePrompt";

            // Busy Indicator Messages
            public const string BusyHintRefreshingConfig = "BusyHint.RefreshingConfig";
            public const string BusyHintSaving = "BusyHint.Saving";
            public const string BusyHintDownloadingReadings = "BusyHint.DownloadingReadings";
            public const string BusyHintClearingData = "BusyHint.ClearingData";
            public const string BusyHintRefreshingBeacon = "BusyHint.RefreshingBeacon";
            public const string BusyHintRefreshingRuntime = "BusyHint.RefreshingRuntime";
            public const string BusyHintResettingRuntime = "BusyHint.ResettingRuntime";
            public const string BusyHintClearingAlarms = "BusyHint.ClearingAlarms";
            public const string BusyHintRefreshingClock = "BusyHint.RefreshingClock";
            public const string BusyHintResettingClock = "BusyHint.ResettingClock";
            public const string BusyHintExportingData = "BusyHint.ExportingData";
            public const string BusyHintFindingBeacons = "BusyHint.FindingBeacons";
            public const string BusyHintAuthenticating = "BusyHint.Authenticating";
            public const string BusyHintGettingBeacon = "BusyHint.GettingBeacon";
            public const string BusyHintUnPairingBeacon = "BusyHint.UnPairingBeacon";
            public const string BusyHintResettingPresence = "BusyHint.ResettingPresence";
            public const string BusyHintGettingCustomers = "BusyHint.GettingCustomers";
            public const string BusyHintGettingPlants = "BusyHint.GettingPlants";
            public const string BusyHintGettingUnits = "BusyHint.GettingUnits";
            public const string BusyHintGettingEquipment = "BusyHint.GettingEquipment";
            public const string BusyHintUploading = "BusyHint.Uploading";
        }

        /// <summary>
        /// Holds two kinds of format. Composite strings with numbered placeholders go to
        /// string.Format, while standard or custom specifiers such as "F3" go to ToString. They are
        /// not interchangeable: string.Format("F3", x) just returns "F3".
        /// </summary>
        public static class Formats
        {
            /// <summary>
            /// The argument follows the "1" with no space added; for example,
            /// string.Format(MinuteReading, " min") gives "&lt; 1 min". MonthReading works the same
            /// way with "&gt;".
            /// </summary>
            public const string MinuteReading = "< 1{0}";
            public const string MonthReading = "> 1{0}";
            /// <summary>
            /// Abbreviated month name from the current culture, day without a leading zero and
            /// four-digit year, separated by spaces.
            /// </summary>
            public const string GraphDate = "MMM d yyyy";
            /// <summary>
            /// "t" is the current culture's short time pattern, so the output differs by device
            /// locale.
            /// </summary>
            public const string GraphTime = "t";
            /// <summary>
            /// "D" is the current culture's long date pattern.
            /// </summary>
            public const string EmailDate = "D";
            /// <summary>
            /// Rounds to a whole number; for example, 184.6 gives "185".
            /// </summary>
            public const string Integer = "{0:0}";
            /// <summary>
            /// Always three decimals; for example, 0.38 gives "0.380". This agrees with
            /// GraphDecimalUS "F3" and DecimalPrecision_US 3.
            /// </summary>
            public const string DecimalUS = "{0:0.000}";
            /// <summary>
            /// One decimal for metric units, for example 9.7 → "9.7". This should agree with
            /// GraphDecimalMetric ("F1") and DecimalPrecision_Metric (1).
            /// </summary>
            public const string DecimalMetric = "{0:0.0}";

            /// <summary>
            /// Four decimals; for example, 0.38 gives "0.3800".
            /// </summary>
            public const string Decimal4 = "{0:0.0000}";

            /// <summary>
            /// Wraps its argument in double quotes, so abc becomes "abc". In CSV, a field quoted
            /// this way may contain commas.
            /// </summary>
            public const string QuoteString = "\"{0}\"";
            /// <summary>
            /// Joins two values with a single space. GraphEmailSubject and AlarmValue hold the same
            /// text as separate constants, so each can change independently.
            /// </summary>
            public const string Concat = "{0} {1}";

            /// <summary>
            /// For example, "in/s" becomes "(in/s)".
            /// </summary>
            public const string Parenthesis = "({0})";
            public const string GraphEmailSubject = "{0} {1}";
            /// <summary>
            /// A writable static int, unlike the const format strings around it.
            /// </summary>
            public static int VibrationDataDecimalMaxLength = 15;

            // Graph Labels
            public const string GraphInteger = "F0";
            /// <summary>
            /// "F3" gives three decimals, the same output as GraphDecimalUS.
            /// </summary>
            public const string GraphDecimal2 = "F3";
            public const string GraphDecimalUS = "F3";
            public const string GraphDecimalMetric = "F1";

            /// <summary>
            /// These counts agree with the format strings: 1 with "{0:0.0}" and "F1", and 3 with
            /// "{0:0.000}" and "F3". They are writable statics, so changing them at run time does
            /// not change the const strings.
            /// </summary>
            public static int DecimalPrecision_Metric = 1;
            public static int DecimalPrecision_US = 3;

            /// <summary>
            /// For example, arguments "0.450" and "in/s" give "0.450 in/s".
            /// </summary>
            public const string AlarmValue = "{0} {1}";

            /// <summary>
            /// After C# unescaping, "\\" is one backslash, so the first cell is "{0}\{1}". The
            /// string uses placeholders {0}–{11} in 7 comma-separated cells, matching the 7 fields
            /// of ExportBeaconIIData. Cells after the third comma start with a space. string.Format
            /// needs 12 arguments here, or it throws FormatException.
            /// </summary>
            public const string ExportBeaconIIHeader = "{0}\\{1},{2}, {3}({4}), {5}({6}), {7}({8}), {9}({10}), {11}";
            /// <summary>
            /// Seven fields with no spaces after the commas, unlike the header.
            /// </summary>
            public const string ExportBeaconIIData = "{0},{1},{2},{3},{4},{5},{6}";

            /// <summary>
            /// Header and data share identical text: three values separated by a comma and space,
            /// so every cell after the first starts with a space.
            /// </summary>
            public const string ExportBeaconAlarmHistoryData = "{0}, {1}, {2}";
            public const string ExportBeaconAlarmHistoryHeader = "{0}, {1}, {2}";


            /// <summary>
            /// Eleven placeholders {0}–{10} in 7 cells, matching the 7 fields of
            /// ExportSealBeaconData. Unlike the BeaconII header, there are no spaces after the
            /// commas. It needs 11 arguments.
            /// </summary>
            public const string ExportSealBeaconHeader = "{0}\\{1},{2},{3}({4}),{5}({6}),{7},{8}({9}),{10}";
            public const string ExportSealBeaconData = "{0},{1},{2},{3},{4},{5},{6}";

            /// <summary>
            /// Year-first, zero-padded, 24-hour fields, so 1:05:09 PM is written 13:05:09, and
            /// these values sort chronologically as plain text.
            /// </summary>
            public const string ExportDateTime = "yyyy-MM-dd HH:mm:ss";
            /// <summary>
            /// "zz" gives a sign and a two-digit hour offset, such as "-05"; ":00" is literal text,
            /// so only the hour part comes from the offset. On a DateTime, "zz" always shows the
            /// device's local offset whatever the value's Kind; on a DateTimeOffset it shows that
            /// value's own offset.
            /// </summary>
            public const string ExportUTCOffset = "zz:00";
        }

        public static class CrashReportKeys
        {
            /// <summary>
            /// One key per environment for each platform. Both tables list the same three
            /// EnvironmentEnum members and are filled once during type initialization.
            /// </summary>
            private static Dictionary<EnvironmentEnum, string> _crashReportAndroid = new Dictionary<EnvironmentEnum, string>
            {
                {EnvironmentEnum.Development, "<ANDROID_DEVELOPMENT_CRASH_REPORT_KEY>"},
                {EnvironmentEnum.QA, "<ANDROID_QA_CRASH_REPORT_KEY>"},
                {EnvironmentEnum.Production, "<ANDROID_PRODUCTION_CRASH_REPORT_KEY>"}
            };

            private static Dictionary<EnvironmentEnum, string> _crashReportApple = new Dictionary<EnvironmentEnum, string>
            {
                {EnvironmentEnum.Development, "<IOS_DEVELOPMENT_CRASH_REPORT_KEY>"},
                {EnvironmentEnum.QA, "<IOS_QA_CRASH_REPORT_KEY>"},
                {EnvironmentEnum.Production, "<IOS_PRODUCTION_CRASH_REPORT_KEY>"}
            };

            /// <summary>
            /// PlatformEnum.iOS selects the Apple table, and every other platform value falls to
            /// the Android table. The environment is then looked up in that table. Development, QA
            /// and Production find an entry; any other environment value returns string.Empty
            /// instead of throwing.
            /// </summary>
            public static string GetKey(PlatformEnum platform, EnvironmentEnum environment)
            {
                string crashKey = string.Empty;
                var crashKeys = (platform == PlatformEnum.iOS) ? _crashReportApple : _crashReportAndroid;

                // This check guards the indexer, which throws KeyNotFoundException for an
                // environment missing from the table.
                if (crashKeys.ContainsKey(environment))
                {
                    crashKey = crashKeys[environment];
                }

                return crashKey;
            }
        }

        /// <summary>
        /// Four descending thresholds spaced 0.15 apart: 2.8, 2.65, 2.5, 2.35. They are writable
        /// static doubles, so any ordering a caller relies on holds only while nobody reassigns
        /// them.
        /// </summary>
        public static class Battery
        {
            public static double HighThreshold = 2.8;
            public static double MediumThreshold = 2.65;
            public static double LowThreshold = 2.5;
            public static double NoneThreshold = 2.35;
        }

        /// <summary>
        /// Two writable static ints, both 2, kept separate so each can change on its own.
        /// </summary>
        public static class TextFieldValidation
        {
            public static int NumberMaxLength = 2;
            public static int DecimalPlacesMaxLength = 2;
        }

        /// <summary>
        /// Each view mode pairs a range with a display interval: day 24 and 6, week 7 and 2, month
        /// 30 and 7, custom 0 and 6. CustomRange 0 sets custom apart from the fixed spans.
        /// </summary>
        public static class Graph
        {
            public const int DayRange = 24;
            public const int WeekRange = 7;
            public const int MonthRange = 30;
            public const int CustomRange = 0;

            /// <summary>
            /// A fraction held as a double; for example, 0.15 of a span of 2.0 is 0.3.
            /// </summary>
            public const double YAxisPadding = 0.15;

            public const int CustomDaysThreshold = 3;

            public const int DayDisplayInterval = 6;
            public const int WeekDisplayInterval = 2;
            public const int MonthDisplayInterval = 7;
            public const int CustomDisplayInterval = 6;
        }

        /// <summary>
        /// Three nested classes with the same five member names and types, so code choosing an
        /// environment reads the same fields from each. Development and QA set SelfSignedCert true
        /// and Production false. QA's IPSBaseURL equals Development's, but its IPSEulaURL equals
        /// Production's.
        /// </summary>
        public static class IPS
        {
            public static class Development
            {
                public const string IPSBaseURL = "https://api-dev.monitoring.example/api/v1/";
                public const bool SelfSignedCert = true;
                public const string Username = "<DEVELOPMENT_USERNAME>";
                public const string Password = "<DEVELOPMENT_PASSWORD>";
                public const string IPSEulaURL = "https://api-dev.monitoring.example/api/v1/license";
            }

            public static class Production
            {
                public const string IPSBaseURL = "https://api.monitoring.example/api/v1/";
                public const bool SelfSignedCert = false;
                public const string Username = "";
                public const string Password = "";
                public const string IPSEulaURL = "https://api.monitoring.example/api/v1/license";
            }

            public static class QA
            {
                public const string IPSBaseURL = "https://api-dev.monitoring.example/api/v1/";
                public const bool SelfSignedCert = true;
                public const string Username = "<QA_USERNAME>";
                public const string Password = "<QA_PASSWORD>";
                public const string IPSEulaURL = "https://api.monitoring.example/api/v1/license";

            }
        }

        /// <summary>
        /// The two codes, 100 and 101, must stay distinct so one cannot be mistaken for the other.
        /// </summary>
        public static class ShareActionCode
        {
            public const int ShareGraph = 100;
            public const int ShareReadings = 101;
        }

        public static class TaskDefaults
        {
            /// <summary>
            /// -1 is also the value of System.Threading.Timeout.Infinite, which .NET waits and
            /// Task.Delay read as no timeout.
            /// </summary>
            public const int NoTaskTimeout = -1;
            /// <summary>
            /// The long-running timeout of 60000 is three times the refresh and download timeouts
            /// of 20000.
            /// </summary>
            public const int DefaultLongRunningTaskTimeout = 60000;
            public const int DefaultRefreshDeviceTaskTimeout = 20000;
            public const int DefaultRefreshDeviceConcurrentTasks = 1;
            /// <summary>
            /// Equals Network.DefaultRetryDelay in value, but as a separate literal.
            /// </summary>
            public const int DefaultRefreshDetailScreenDelay = 1000;
            public const int DefaultDownloadReadingTaskTimeout = 20000;
        }

        public static class Transformations
        {
            /// <summary>
            /// BatteryLow 2.2 lies below BatteryHigh 4.0, a span of 1.8.
            /// </summary>
            public const double BatteryLow = 2.2;
            public const double BatteryHigh = 4.0;
            public const double BatteryInterval = 59.0;
            /// <summary>
            /// 256 is the count of distinct byte values, one more than ByteRange.
            /// </summary>
            public const double BatteryIntervalFull = 256.0;

            /// <summary>
            /// byte.MaxValue as a double; a byte divided by it falls in 0.0–1.0, so 51 / 255.0 =
            /// 0.2.
            /// </summary>
            public const double ByteRange = 255.0;

            /// <summary>
            /// RSSILow -90 lies below RSSIHigh -20; both are negative, with a span of 70 between
            /// them.
            /// </summary>
            public const int RSSILow = -90;
            public const int RSSIHigh = -20;
        }
    }
}
