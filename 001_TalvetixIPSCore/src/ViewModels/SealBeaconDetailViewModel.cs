/*
 * Drives the detail screen for one SealBeacon along the same lines as the BeaconII screen.
 * InitializeAsync loads the beacon and its latest reading, applies the beacon's velocity type,
 * builds the tiles and raises property changes. Its tiles cover the Y-axis, temperature and
 * pressure readings plus a presence screen, and it adds a RefreshCommand that calls RefreshBeacon
 * directly. Download, clear and refresh each run management-service work on a background task
 * through ExecuteOperation and then reload from the database. Refresh here has no IsRefreshing or
 * null check and always reloads.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;

using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Models.VO.Tiles;
using Talvetix.IPS.Core.Utilities;

namespace Talvetix.IPS.Core.ViewModels
{
    public class SealBeaconDetailViewModel : DeviceDetailViewModel
    {
        #region Private Fields

        /// <summary>
        /// Null until InitializeAsync assigns it. The snapshot-based properties and the commands
        /// that pass deviceTypeId dereference it.
        /// </summary>
        private SealBeacon _beacon;
        /// <summary>
        /// Latest stored reading, fetched with the flag true. It feeds the Y-axis, temperature and
        /// pressure tiles.
        /// </summary>
        private SealBeaconReading _lastData;

        private IBeaconDataService _dataService;
        private IBeaconManagementService _managementService;

        #endregion


        #region Constructors

        public SealBeaconDetailViewModel(IBeaconDataService dataService, IDialogService dialogService, ISettingsService settingsService, IMessageService<RefreshDeviceRequestMessage> refreshService, IBeaconManagementService managementService)
            : base(dialogService, settingsService, refreshService)
        {
            _dataService = dataService;
            _managementService = managementService;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// This getter and the others reading _beacon throw if they are read before InitializeAsync
        /// completes. LastData only returns its field.
        /// </summary>
        public AlarmStatusEnum AlarmStatus
        {
            get { return _beacon.BeaconSnapshot.AlarmStatus; }
        }

        public string TagName
        {
            get { return _beacon.TagName; }
        }

        public string DeviceTypeName
        {
            get { return _beacon.DeviceType.DeviceTypeName; }
        }

        public DateTime LastReading
        {
            get { return _beacon.BeaconSnapshot.UpdateDateTime; }
        }

        public SealBeaconReading LastData
        {
            get { return _lastData; }
        }

        public BatteryStatusEnum BatteryStatus
        {
            get { return _beacon.BeaconSnapshot.BatteryStatus; }
        }

        public SignalStatusEnum SignalStatus
        {
            get { return _beacon.Tam.SignalStatus; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each get builds a new MvxCommand, so a tile keeps the instance created when
        /// InitializeTiles ran.
        /// </summary>
        public MvxCommand ShowDeviceConfigCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowViewModel<SealBeaconConfigurationViewModel>(new { beaconId = _beaconId });
                });
            }
        }

        public MvxCommand ShowAdvancedConfigCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        ShowViewModel<SealBeaconAdvancedConfigurationViewModel>(new { beaconId = _beaconId });
                    });
            }
        }

        /// <summary>
        /// The trend commands differ only in the TrendLineEnum they pass to ShowTrendGraph.
        /// </summary>
        public MvxCommand ShowYAxisTrendGraphCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowTrendGraph(TrendLineEnum.YAxis);
                });
            }
        }

        public MvxCommand ShowTemperatureTrendGraphCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowTrendGraph(TrendLineEnum.Temperature);
                });
            }
        }

        public MvxCommand ShowPressureTrendGraphCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowTrendGraph(TrendLineEnum.Pressure);
                });
            }
        }

        public MvxCommand ShowClockTileCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowViewModel<DeviceClockViewModel>(new { beaconId = _beaconId, deviceTypeId = _beacon.DeviceType.DeviceTypeId });
                });
            }
        }

        /// <summary>
        /// Opens DeviceAlarmViewModel and is the command given to StoredAlarmsTileVO.
        /// </summary>
        public MvxCommand ShowLastAlarmsTileCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowViewModel<DeviceAlarmViewModel>(new { beaconId = _beaconId, deviceTypeId = _beacon.DeviceType.DeviceTypeId });
                });
            }
        }

        /// <summary>
        /// The presence screen receives only the beacon id, without a device type.
        /// </summary>
        public MvxCommand ShowPresenceTileCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowViewModel<SealBeaconPresenceViewModel>(new { beaconId = _beaconId });
                });
            }
        }

        public MvxCommand ShowLoginTileCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        ShowViewModel<LoginViewModel>(new { beaconId = _beaconId, deviceTypeId = _beacon.DeviceType.DeviceTypeId });
                    });
            }
        }

        public MvxCommand ShowExportTileCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        ShowViewModel<DeviceExportViewModel>(new { beaconId = _beaconId, deviceTypeId = _beacon.DeviceType.DeviceTypeId });
                    });
            }
        }

        public MvxCommand ShowClearAlarmsTileCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowViewModel<DeviceClearAlarmsViewModel>(new { beaconId = _beaconId, deviceTypeId = _beacon.DeviceType.DeviceTypeId });
                });
            }
        }

        /// <summary>
        /// Awaits the whole of RefreshBeacon, including the database reload that follows the device
        /// call.
        /// </summary>
        public MvxCommand RefreshCommand
        {
            get
            {
                return new MvxCommand(async () =>
                    {
                        await RefreshBeacon();
                    });
            }
        }

        #endregion

        #region Overridden Methods

        protected async override Task InitializeAsync()
        {
            // Get the beacon detail information
            _beacon = await _dataService.GetSealBeaconById(_beaconId);
            // Must follow the beacon load, since the next step reads _beacon.VelocityType.
            _lastData = await _dataService.GetLastSealBeaconReadingOrDefault(_beaconId, true);

            // Override the default Velocity Type based on the SealBeacon
            _settingsService.VelocityType = _beacon.VelocityType;

            // Built after both loads and the velocity override, so tiles receive the loaded beacon
            // and reading.
            InitializeTiles();

            // Raise all the properties the changed, forces the screen to update.
            RaiseAllPropertiesChanged();
        }

        private void InitializeTiles()
        {
            // Replaces the collection wholesale. This set has no X-axis, Z-axis or runtime tiles,
            // but it adds the pressure and presence tiles.
            _tileList = new System.Collections.ObjectModel.ObservableCollection<TileVO>
                {
                    new YAxisTileVO(_lastData, ShowYAxisTrendGraphCommand),
                    new TemperatureTileVO(_lastData, ShowTemperatureTrendGraphCommand),
                    new PressureTileVO(_lastData, ShowPressureTrendGraphCommand),
                    new ClockTileVO(_beacon, ShowClockTileCommand),
                    new PresenceTileVO(_beacon, ShowPresenceTileCommand),
                    new StoredAlarmsTileVO(_beacon, ShowLastAlarmsTileCommand),
                    new VersionTileVO(_beacon),
                    new UploadTileVO(_beacon, ShowLoginTileCommand),
                    new ExportTileVO(_beacon, ShowExportTileCommand),
                    new ConfigurationTileVO(_beacon, ShowDeviceConfigCommand),
                    new AdvancedConfigTileVO(_beacon, ShowAdvancedConfigCommand),
                    new ClearDataTileVO(_beacon, ConfirmClearDataCommand),
                    new ClearAlarmsTileVO(_beacon, ShowClearAlarmsTileCommand)
                };
        }

        protected async override Task<ResultEnum> ClearBeaconData()
        {
            ResultEnum result = await ExecuteOperation(Task.Run(async () =>
                {
                    // Clearing uses the default long-running timeout, while downloads start their
                    // activity with no timeout.
                    var cancellationToken = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);

                    return await _managementService.ClearBeaconData(_beacon, cancellationToken);

                }), "BusyHint.ClearingData", null, true);

            // Reload all of the data from the DB
            await ReloadDataAsync();

            return result;
        }

        protected async override Task<ReadingsResult> DownloadBeaconReadings()
        {
            ReadingsResult result = new ReadingsResult();

            await ExecuteOperation(Task.Run(async () =>
            {
                var cancellationToken = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.NoTaskTimeout);

                // Get the number of days of readings since the last time they downloaded
                int lastReadingDay = await _dataService.GetLastBeaconReadingDay(_beaconId);
                // Caps the request at the reading window. For example, 45 days since the last
                // reading with ReadingDays 30 requests 30 days.
                if (lastReadingDay > _settingsService.ReadingDays)
                {
                    lastReadingDay = _settingsService.ReadingDays;
                }

                // Assigns the captured local. If the task stops earlier, the empty ReadingsResult
                // created above is returned.
                result = await _managementService.ReadBeaconReadings(_beacon, lastReadingDay, cancellationToken);

                return result.Result;
            }), "BusyHint.DownloadingReadings", null, true);

            // Reload all of the data from the DB
            await ReloadDataAsync();

            return result;
        }

        protected async override Task RefreshBeacon()
        {
            await ExecuteOperation(Task.Run(async () =>
                {
                    // Unlike the BeaconII refresh, this uses the default timeout, passes no result
                    // handler and passes the flag true.
                    var cancellationToken = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);

                    return await _managementService.RefreshBeaconDetails(_beacon, cancellationToken);

                }), "BusyHint.RefreshingBeacon", null, true);

            // Reload all of the data from the DB
            await ReloadDataAsync();
        }

        /// <summary>
        /// Sets the Tam's signal status to SignalStatusEnum.None, which SignalStatus then returns.
        /// </summary>
        protected async override Task OnFailedConnection()
        {
            // Update the successful connection date/heartbeat
            await _managementService.UpdateSignalStatus(_beacon.Tam, SignalStatusEnum.None);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the SealBeacon trend graph with the beacon id and the chosen series.
        /// </summary>
        protected void ShowTrendGraph(TrendLineEnum trendLine)
        {
            ShowViewModel<SealBeaconTrendGraphViewModel>(new { beaconId = _beaconId, trendLine = trendLine });
        }

        #endregion
    }
}
