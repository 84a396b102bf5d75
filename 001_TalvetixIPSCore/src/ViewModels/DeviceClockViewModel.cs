/*
 * Shows whether a device's clock differs from the phone's by more than the configured threshold,
 * and lets the user synchronize it. Init stores the beacon id and device type. Start then runs
 * InitializeAsync, which loads the device and asks the management service to refresh its clock,
 * reloading again on success. OnAction synchronizes the clock through ExecuteOperation, reloads
 * the device, and calls OnDone only when the sync succeeded.
 */
using MvvmCross.Core.ViewModels;

using Plugin.Settings.Abstractions;
using System;
using System.Threading.Tasks;
using System.Net.Http;


using Talvetix.IPS.Core.Extensions;
using SQLite.Net.Async;
using SQLite.Net;
using Plugin.Settings;
using PCLStorage;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Utilities;
using Talvetix.IPS.Core.Validations;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.ViewModels
{
    public class DeviceClockViewModel : BeaconActionViewModel<BaseDevice, BaseBeaconSnapshot>
    {
        private IBeaconDataService _dataService;
        private IBeaconManagementService _managementService;
        /// <summary>
        /// Chooses which data-service getter and which management-service overload are used; only
        /// BeaconII and Seal are handled.
        /// </summary>
        private DeviceTypeEnum _deviceTypeId;

        public DeviceClockViewModel(IBeaconDataService dataService, IDialogService dialogService, IMessageService<RefreshDeviceRequestMessage> refreshService, IBeaconManagementService managementService) : base(dialogService, refreshService)
        {
            _dataService = dataService;
            _managementService = managementService;

            _actionTitle = "DeviceClockViewModel.ClockSynchronizeActionTitle";
            _postActionMessage = "DeviceClockViewModel.ClockSynchronizeActionMessage";
            _actionConfirmMessage = "DeviceClockViewModel.AreYouSure";
        }

        public string ClockSyncStatus
        {
            get
            {
                // CanSync true means the clock is out of sync, so the text is chosen opposite to
                // the flag.
                return TextSource.GetText(this.CanSync ? "DeviceClockViewModel.ClockIsNotSynchronized" : "DeviceClockViewModel.ClockIsSynchronized");
            }
        }

        public bool CanSync
        {
            // Absolute values are compared, so a clock behind counts the same as one ahead. With a
            // threshold of 60 s, a difference of −90 s gives 90 s > 60 s and CanSync is true;
            // exactly 60 s gives false.
            get { return this._beacon.ClockTimeDifference.Duration() > AppConfiguration.DeviceDefaults.DefaultClockDifferenceThreshold.Duration(); }
        }

        public void Init(int beaconId, DeviceTypeEnum deviceTypeId)
        {
            this._beaconId = beaconId;
            this._deviceTypeId = deviceTypeId;
        }

        public async override void Start()
        {
            base.Start();

            await ReloadDataAsync();
        }

        private async Task LoadBeacon()
        {
            // Any other device type leaves _beacon and _beaconSnapshot as they were.
            switch (_deviceTypeId)
            {
                case DeviceTypeEnum.BeaconII:
                    _beacon = await _dataService.GetBeaconIIById(_beaconId);
                    _beaconSnapshot = ((BeaconII)_beacon).BeaconSnapshot;
                    break;
                case DeviceTypeEnum.Seal:
                    _beacon = await _dataService.GetSealBeaconById(_beaconId);
                    _beaconSnapshot = ((SealBeacon)_beacon).BeaconSnapshot;
                    break;
            }

            // re-raise
            this.RaiseAllPropertiesChanged();

        }

        protected override async Task InitializeAsync()
        {
            await LoadBeacon();

            await ExecuteOperation(Task.Run(async () =>
            {
                var token = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);

                // Starts as Failure so that a device type not in the switch reports failure rather
                // than None.
                ResultEnum result = ResultEnum.Failure;
                switch(_deviceTypeId)
                {
                    case DeviceTypeEnum.BeaconII:
                        result = await _managementService.RefreshBeaconClock((BeaconII)_beacon, token);
                        break;
                    case DeviceTypeEnum.Seal:
                        result = await _managementService.RefreshBeaconClock((SealBeacon)_beacon, token);
                        break;
                }

                if (result.IsSuccess())
                {
                    // Reloaded only after a successful refresh, so CanSync and ClockSyncStatus
                    // reflect the difference just read from the device.
                    await this.LoadBeacon();
                }
                return result; 

            }), "BusyHint.RefreshingClock");


            
        }

        protected override async Task OnFailedConnection()
        {
            // HandleErrors calls this when the refresh or the sync ends in UnableToConnect or
            // InvalidInitialTam; it sets the beacon's signal status to None.
            await _managementService.UpdateSignalStatus(_beacon.Tam, SignalStatusEnum.None);
        }

        protected override async Task OnAction()
        {
            var result = await ExecuteOperation(Task.Run(async () =>
            {
                var token = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);
                return await _managementService.SyncDeviceClock(_beacon, token);

            }), "BusyHint.ResettingClock");

            // Reloaded whatever the result, so the screen shows the stored state after a failed
            // sync too.
            await LoadBeacon();
            if (result.IsSuccess())
            {
                await OnDone(result);
            }
        }
    }
}
