/*
 * Shows a beacon's current alarm status and lets the user clear it. Init stores the beacon ID and
 * device type; Start then reloads data. InitializeAsync fetches the BeaconII or SealBeacon record
 * together with the snapshot that CurrentStatus and CanClear read. OnAction clears the alarms
 * through the management service, reloads, and hands off to the base class only on success.
 * OnFailedConnection marks the beacon's signal status as None.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.ViewModels
{
    public class DeviceClearAlarmsViewModel : BeaconActionViewModel<BaseDevice, BaseBeaconSnapshot>
    {
        private IBeaconDataService _dataService;
        private IBeaconManagementService _managementService;
        private DeviceTypeEnum _deviceTypeId;

        public DeviceClearAlarmsViewModel(IBeaconDataService dataService, IDialogService dialogService, IMessageService<RefreshDeviceRequestMessage> refreshService, IBeaconManagementService managementService)
            : base(dialogService, refreshService)
        {
            _dataService = dataService;
            _managementService = managementService;
            _actionTitle = "DeviceClearAlarmsViewModel.ClearAlarmsActionTitle";
            _postActionMessage = "DeviceClearAlarmsViewModel.ClearAlarmsActionMessage";
            _actionConfirmMessage = "DeviceClearAlarmsViewModel.ActionConfirmMessage";
        }

        #region Bindable Properties

        public string CurrentStatus
        {
            get
            {
                // NoError, and any status without its own case, fall back to the no-error text.
                var key = "Common.AlarmStatusNoError";

                switch (_beaconSnapshot.AlarmStatus)
                {
                    case AlarmStatusEnum.CurrentError:
                        key = "Common.AlarmStatusCurrentError";
                        break;

                    case AlarmStatusEnum.PriorError:
                        key = "Common.AlarmStatusPriorError";
                        break;

                    case AlarmStatusEnum.RuntimeError:
                        key = "Common.AlarmStatusRuntimeError";
                        break;
                }

                return TextSource.GetText(key);
            }
        }

        public bool CanClear
        {
            get
            {
                // Clearing is offered for every alarm status except NoError, including prior and
                // runtime errors.
                return _beaconSnapshot.AlarmStatus != AlarmStatusEnum.NoError;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Must be called before Start, because InitializeAsync picks the loader from _deviceTypeId
        /// and loads by _beaconId.
        /// </summary>
        public void Init(int beaconId, DeviceTypeEnum deviceTypeId)
        {
            _beaconId = beaconId;
            _deviceTypeId = deviceTypeId;
        }

        public async override void Start()
        {
            base.Start();
            await ReloadDataAsync();
        }

        #endregion

        #region Private Methods

        protected async override Task InitializeAsync()
        {
            // Any other device type leaves _beacon and _beaconSnapshot as they were, and property
            // change notifications are still raised.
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
                default:
                    break;
            }
            RaiseAllPropertiesChanged();
        }

        #endregion

        protected async override Task OnFailedConnection()
        {
            await _managementService.UpdateSignalStatus(_beacon.Tam, SignalStatusEnum.None);
        }

        protected async override Task OnAction()
        {
            // The clear runs on a thread-pool task inside ExecuteOperation with the clearing busy
            // hint key. It runs under a long-running activity limited by the default task timeout.
            var result = await ExecuteOperation(Task.Run(async () =>
            {
                return await _managementService.ClearAlarms(_beacon, LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout));
            }), "BusyHint.ClearingAlarms");

            // Data is reloaded whatever the result, so the displayed status matches the device
            // even after a failed clear.
            await ReloadDataAsync();

            if (result.IsSuccess())
            {
                await base.OnDone(result);
            }
        }
    }
}
