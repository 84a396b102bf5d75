/*
 * Runtime-hours screen for a BeaconII that shows the stored runtime and can reset it on the
 * device. Init stores the id. Loading reads the beacon from the data service, asks the management
 * service to refresh its last data under a timeout token, and reads the beacon again on success.
 * The reset runs through the base confirm flow, calls ResetBeaconRuntime and reloads the beacon
 * before it reports the result.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Plugins.Messenger;
using System;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.ViewModels
{
    public class BeaconIIRuntimeViewModel : BeaconActionViewModel<BeaconII, BeaconIISnapshot>
    {
        private IBeaconDataService _dataService;
        private IBeaconManagementService _managementService;

        public BeaconIIRuntimeViewModel(
            IBeaconDataService dataService,
            IDialogService dialogService,
            IMessageService<RefreshDeviceRequestMessage> refreshService,
            IBeaconManagementService managementService)
            : base(dialogService, refreshService)
        {
            _dataService = dataService;
            _managementService = managementService;

            _actionTitle = "BeaconIIRuntimeViewModel.RuntimeActionTitle";
            _postActionMessage = "BeaconIIRuntimeViewModel.RuntimeActionMessage";
            _actionConfirmMessage = "BeaconIIRuntimeViewModel.AreYouSure";
        }

        // Initialization

        public string RuntimeHours { get { return GetFormattedRuntimeHours(); } }

        /// <summary>
        /// A reset is offered only while the snapshot reports more than zero hours.
        /// </summary>
        public bool CanReset { get { return _beacon.BeaconSnapshot.RuntimeHours > 0; } }

        public void Init(int beaconId)
        {
            _beaconId = beaconId;
        }

        public override async void Start()
        {
            base.Start();

            await ReloadDataAsync();
        }

        protected override async Task InitializeAsync()
        {
            await LoadBeacon();

            await ExecuteOperation(Task.Run(async () =>
            {
                // The token is tied to the shared long-running task and to the default
                // long-running timeout from AppConfiguration.
                var cancellationToken = BaseViewModel.LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);

                var result = await _managementService.RefreshBeaconLastData(_beacon, cancellationToken);

                if (result.IsSuccess())
                {
                    await LoadBeacon();
                }

                return result;
            }), "BusyHint.RefreshingRuntime", null, true);
        }

        protected override async Task OnFailedConnection()
        {
            // Marks the device as having no signal when the connection fails.
            await _managementService.UpdateSignalStatus(_beacon.Tam, SignalStatusEnum.None);
        }

        protected override async Task OnAction()
        {
            var result = await ExecuteOperation(Task.Run(async () =>
            {
                var cancellationToken = BaseViewModel.LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);

                return await _managementService.ResetBeaconRuntime(_beacon, cancellationToken);
            }), "BusyHint.ResettingRuntime", null, true);
            
            // The beacon is reloaded whatever the result, so RuntimeHours and CanReset show the
            // device state after the attempt.
            await LoadBeacon();

            // On failure OnDone's success message is not shown; the action still completes, so
            // IsPerformingAction is cleared and ActionComplete is raised.
            if (result.IsSuccess())
            {
                await OnDone(result);
            }
            else
            {
                await OnComplete();
            }
        }

        private async Task LoadBeacon()
        {
            _beacon = await _dataService.GetBeaconIIById(_beaconId);
            // The snapshot is replaced before notifying, because the base properties and
            // RuntimeHours read from it.
            _beaconSnapshot = _beacon.BeaconSnapshot;
            RaiseAllPropertiesChanged();
        }

        // Formatting

        private String GetFormattedRuntimeHours()
        {
            var unit = TextSource.GetText("Common.Hours");

            // For example, 120 runtime hours give "120" followed by the localized word for hours.
            return string.Format("{0} {1}", _beaconSnapshot.RuntimeHours, unit);
        }
    }
}
