/*
 * Drives the detail screen for one BeaconII device. InitializeAsync loads the beacon, its latest
 * reading and its latest battery level through the data service, then builds the tile list and
 * raises change notifications so the bound properties are read again. Each tile gets a command
 * that opens a sub-screen keyed by _beaconId, and the shared screens also get the device type id.
 * The download, clock, clear and refresh operations each run management-service work on a
 * background task through ExecuteOperation, taking their cancellation token from a LongRunningTask
 * activity; download, clear and refresh then reload from the database.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;

using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Models.VO.Tiles;
using Talvetix.IPS.Core.Utilities;

namespace Talvetix.IPS.Core.ViewModels
{
    public class BeaconIIDetailViewModel : DeviceDetailViewModel
    {
        #region Private Fields

        /// <summary>
        /// Null until InitializeAsync assigns it. The snapshot-based properties and the tile
        /// commands that pass deviceTypeId all dereference it.
        /// </summary>
        private BeaconII _beacon;
        /// <summary>
        /// Latest stored reading, fetched with the flag true. It feeds the axis and temperature
        /// tiles and is exposed as LastData.
        /// </summary>
        private BeaconIIReading _lastData;

        private IBeaconDataService _dataService;
        private IBeaconManagementService _managementService;

        /// <summary>
        /// Battery level taken from the latest reading, held apart from BatteryStatus, which comes
        /// from the beacon snapshot instead.
        /// </summary>
        private BatteryStatusEnum _beaconBatteryLevel;

        #endregion

        #region Constructors

        public BeaconIIDetailViewModel(IBeaconDataService dataService, IDialogService dialogService, ISettingsService settingsService, IMessageService<RefreshDeviceRequestMessage> refreshService, IBeaconManagementService managementService)
            : base(dialogService, settingsService, refreshService)
        {
            _dataService = dataService;
            _managementService = managementService;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each get builds a new MvxCommand, so a tile keeps the instance that was created when
        /// InitializeTiles ran. This command and the other device-specific ones pass only the
        /// beacon id.
        /// </summary>
        public MvxCommand ShowDeviceConfigCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        ShowViewModel<BeaconIIConfigurationViewModel>(new { beaconId = _beaconId });
                    });
            }
        }

        public MvxCommand ShowAdvancedConfigCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        ShowViewModel<BeaconIIAdvancedConfigurationViewModel>(new { beaconId = _beaconId });
                    });
            }
        }

        public MvxCommand SelectRuntimeTileCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        ShowViewModel<BeaconIIRuntimeViewModel>(new { beaconId = _beaconId });
                    });
            }
        }

        /// <summary>
        /// The four trend commands differ only in the TrendLineEnum they hand to ShowTrendGraph.
        /// </summary>
        public MvxCommand ShowXAxisTrendGraphCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        ShowTrendGraph(TrendLineEnum.XAxis);
                    });
            }
        }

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

        public MvxCommand ShowZAxisTrendGraphCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        ShowTrendGraph(TrendLineEnum.ZAxis);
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

        /// <summary>
        /// The device type id is passed so the shared clock, alarm, login and
        /// export screens can tell which device family they are serving.
        /// </summary>
        public MvxCommand ShowClockTileCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        // The device type id is read from _beacon when the command runs, not when
                        // it is created, so it comes from whichever beacon is loaded at tap time.
                        ShowViewModel<DeviceClockViewModel>(new { beaconId = _beaconId, deviceTypeId = _beacon.DeviceType.DeviceTypeId });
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

        public MvxCommand ShowStoredAlarmsTileCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {
                        ShowViewModel<DeviceAlarmViewModel>(new { beaconId = _beaconId, deviceTypeId = _beacon.DeviceType.DeviceTypeId });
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

        #endregion

        #region Public Properties

        /// <summary>
        /// This getter and the others that read _beacon throw if they are read before
        /// InitializeAsync has loaded the beacon. LastData and BeaconBatteryStatus only return
        /// fields.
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

        public BeaconIIReading LastData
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

        /// <summary>
        /// Differs from BatteryStatus: it comes from the last reading's battery level, not from the
        /// snapshot.
        /// </summary>
        public BatteryStatusEnum BeaconBatteryStatus
        {
            get { return _beaconBatteryLevel; }
        }

        #endregion

        #region Overridden Methods

        protected override async Task InitializeAsync()
        {
            // Get the beacon detail information
            _beacon = await _dataService.GetBeaconIIById(_beaconId);
            // Must follow the beacon load so the velocity override below can read
            // _beacon.VelocityType.
            _lastData = await _dataService.GetLastBeaconReadingOrDefault(_beaconId, true);

            // Override the default Velocity Type based on the BeaconII
            _settingsService.VelocityType = _beacon.VelocityType;
            // Loaded before RaiseAllPropertiesChanged so that BeaconBatteryStatus reports it on
            // the first refresh of the screen.
            _beaconBatteryLevel = await _dataService.GetLastBeaconReadingBatteryLevelOrDefault(_beaconId, true);

            // Runs only after all three loads, so every tile is built with the loaded beacon and
            // reading rather than nulls.
            InitializeTiles();

            // Raise all the properties the changed, forces the screen to update.
            RaiseAllPropertiesChanged();
        }

        private void InitializeTiles()
        {
            // Replaces the whole collection instead of editing it. Each tile receives a command
            // instance created at this moment, and the collection keeps the tiles in the order
            // listed.
            _tileList = new System.Collections.ObjectModel.ObservableCollection<TileVO>
                {
                    new XAxisTileVO(_lastData, ShowXAxisTrendGraphCommand),
                    new YAxisTileVO(_lastData, ShowYAxisTrendGraphCommand),
                    new ZAxisTileVO(_lastData, ShowZAxisTrendGraphCommand),
                    new TemperatureTileVO(_lastData, ShowTemperatureTrendGraphCommand),
                    new RuntimeTileVO(_beacon, SelectRuntimeTileCommand),
                    new ClockTileVO(_beacon, ShowClockTileCommand),
                    new StoredAlarmsTileVO(_beacon, ShowStoredAlarmsTileCommand),
                    new VersionTileVO(_beacon),
                    new UploadTileVO(_beacon, ShowLoginTileCommand),
                    new ExportTileVO(_beacon, ShowExportTileCommand),
                    new ConfigurationTileVO(_beacon, ShowDeviceConfigCommand),
                    new AdvancedConfigTileVO(_beacon, ShowAdvancedConfigCommand),
                    new ClearDataTileVO(_beacon, ConfirmClearDataCommand),
                    new ClearAlarmsTileVO(_beacon, ShowClearAlarmsTileCommand)
                };
        }

        protected async override Task<ReadingsResult> DownloadBeaconReadings()
        {
            ReadingsResult result = new ReadingsResult();

            // ExecuteOperation gets the background task, a busy-hint resource key, no result
            // handler and the flag true.
            await ExecuteOperation(Task.Run(async () =>
                {
                    // Starts the activity with no timeout. The clock and clear operations use the
                    // default long-running timeout instead.
                    var cancellationToken = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.NoTaskTimeout);

                    // Get the number of days of readings since the last time they downloaded
                    int lastReadingDay = await _dataService.GetLastBeaconReadingDay(_beaconId);
                    // Caps the request at the configured reading window. For example, a last
                    // reading 45 days ago with ReadingDays 30 asks for 30 days, while 10 days
                    // stays 10.
                    if (lastReadingDay > _settingsService.ReadingDays)
                    {
                        lastReadingDay = _settingsService.ReadingDays;
                    }

                    // Assigns the captured local. If the task ends before this line runs, the
                    // caller gets the empty ReadingsResult created above.
                    result = await _managementService.ReadBeaconReadings(_beacon, lastReadingDay, cancellationToken);

                    // Only the ResultEnum goes to ExecuteOperation; the full ReadingsResult
                    // reaches the caller through the captured variable.
                    return result.Result;
                }), "BusyHint.DownloadingReadings", null, true);

            // Reload all of the data from the DB
            await ReloadDataAsync();

            return result;
        }

        protected async override Task<ResultEnum> CheckClockBeforeDownload()
        {
            ResultEnum clockResult = ResultEnum.None;
            // Duration() makes both sides absolute, so a fast clock and a slow clock count the
            // same. With a 2-minute threshold, a difference of -5 minutes gives 5 > 2 and triggers
            // a clock refresh.
            if (_beacon.ClockTimeDifference.Duration() > AppConfiguration.DeviceDefaults.DefaultClockDifferenceThreshold.Duration())
            {
                clockResult = await ExecuteOperation(Task.Run(async () =>
                    {
                        var cancellationToken = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);

                        return await _managementService.RefreshBeaconClock(_beacon, cancellationToken);

                    }), "BusyHint.RefreshingClock", null, true);
            }
            // Stays None when the clock is within the threshold, meaning no device call was made.
            return clockResult;
        }

        protected async override Task<ResultEnum> ClearBeaconData()
        {
            ResultEnum result = await ExecuteOperation(Task.Run(async () =>
                {
                    var cancellationToken = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);

                    return await _managementService.ClearBeaconData(_beacon, cancellationToken);

                }), "BusyHint.ClearingData", null, true);

            // Reload all of the data from the DB
            await ReloadDataAsync();

            return result;
        }

        protected async override Task RefreshBeacon()
        {
            // Returns true only when the activity was cancelled and the result also reports a
            // cancelled request. It is passed as the result handler, whereas the other operations
            // pass null.
            Func<ResultEnum, bool> resultsHandled = (r) =>
                {
                    if (LongRunningTask.IsCanceled && r.IsRequestCanceled())
                    {
                        return true;
                    }
                    return false;
                };

            await ExecuteOperation(Task.Run(async () =>
                {
                    // Checked inside the background task before any activity starts. If refreshing
                    // has stopped or no beacon is loaded, it returns None without contacting the
                    // device.
                    if (!IsRefreshing || _beacon == null)
                    {
                        return ResultEnum.None;
                    }
                    
                    // No timeout here, unlike the SealBeacon refresh, which uses the default
                    // long-running timeout.
                    var cancellationToken = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.NoTaskTimeout);

                    return await _managementService.RefreshBeaconDetails(_beacon, cancellationToken);

                }), "BusyHint.RefreshingBeacon", resultsHandled, false);

            // Reload all of the data from the DB
            if (IsRefreshing)
            {
                // Skipped if IsRefreshing turned false while the operation ran, so a stopped
                // refresh does not reload.
                await ReloadDataAsync();
            }
        }

        /// <summary>
        /// Sets the Tam's signal status to SignalStatusEnum.None, which the SignalStatus property
        /// then reports.
        /// </summary>
        protected async override Task OnFailedConnection()
        {
            // Update the successful connection date/heartbeat
            await _managementService.UpdateSignalStatus(_beacon.Tam, SignalStatusEnum.None);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the BeaconII trend graph with the beacon id and the chosen series.
        /// </summary>
        protected void ShowTrendGraph(TrendLineEnum trendLine)
        {
            ShowViewModel<BeaconIITrendGraphViewModel>(new { beaconId = _beaconId, trendLine = trendLine });
        }

        #endregion
    }
}
