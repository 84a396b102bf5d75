/*
 * Shows whether a seal beacon's liquid-presence alarm is active and lets the user reset it.
 * InitializeAsync loads the seal beacon and its snapshot and raises all properties. OnAction
 * resets the alarm through ExecuteOperation, reloads, and calls OnDone on success. Connection
 * failures set the beacon's signal status to None.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Utilities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.ViewModels
{
    public class SealBeaconPresenceViewModel : BeaconActionViewModel<SealBeacon, SealBeaconSnapshot>
    {
        private IBeaconDataService _dataService;
        private IBeaconManagementService _managementService;

        public SealBeaconPresenceViewModel(IBeaconDataService dataService, IDialogService dialogService, IMessageService<RefreshDeviceRequestMessage> refreshService, IBeaconManagementService managementService) : base(dialogService, refreshService)
        {
            _dataService = dataService;
            _managementService = managementService;

            _actionTitle = "SealBeaconPresenceViewModel.LiquidActionTitle";
            _postActionMessage = "SealBeaconPresenceViewModel.LiquidActionMessage";
        }

        public string LiquidAlarmStatus
        {
            get
            {
                // CanReset true means liquid is present, so it selects the "present" text.
                return TextSource.GetText(this.CanReset ? "SealBeaconPresenceViewModel.LiquidPresentShort" : "SealBeaconPresenceViewModel.LiquidNotPresentShort");
            }
        }

        public bool CanReset
        {
            // The alarm time's InAlarm result decides both whether a reset is offered and which
            // status text is shown.
            get { return this._beaconSnapshot.PresenceOfLiquidAlarmTime.InAlarm(); }
        }

        /// <summary>
        /// deviceTypeId is accepted but not stored; this view model always loads a seal beacon.
        /// </summary>
        public void Init(int beaconId, DeviceTypeEnum deviceTypeId)
        {
            this._beaconId = beaconId;
        }

        public async override void Start()
        {
            base.Start();

            await ReloadDataAsync();
        }

        protected override async Task InitializeAsync()
        {
            _beacon = await _dataService.GetSealBeaconById(_beaconId);
            _beaconSnapshot = _beacon.BeaconSnapshot;

            // re-raise
            this.RaiseAllPropertiesChanged();
        }

        protected override async Task OnFailedConnection()
        {
            await _managementService.UpdateSignalStatus(_beacon.Tam, SignalStatusEnum.None);
        }

        protected override async Task OnAction()
        {
            var result = await ExecuteOperation(Task.Run(async () =>
            {
                var token = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);

                return await _managementService.ResetLiquidPresenceAlarm(_beacon, token);
               
            }), "BusyHint.ResettingPresence");


            // A full reload through InitializeAsync runs whatever the result, so CanReset and
            // LiquidAlarmStatus are raised again from the stored snapshot; OnDone follows only on
            // success.
            await ReloadDataAsync();
            if (result.IsSuccess())
            {
                await OnDone(result);
            }
        }
    }
}
