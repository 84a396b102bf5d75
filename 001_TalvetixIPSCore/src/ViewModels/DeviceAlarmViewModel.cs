/*
 * Shows the stored alarms of one beacon, either a BeaconII or a Seal, and lets the user export or
 * delete them. Init records the beacon id and device type. The InitializeAsync override loads the
 * matching device and its snapshot, then the alarm list, and raises a single change notification
 * for all properties. The export command writes a CSV file on a background task and passes it to
 * the sharing service, while the delete command offers three ranges in a dialog. Deleting and
 * completing an action both reload the data, so the list and HasAnyAlarm follow the stored alarms.
 */
namespace Talvetix.IPS.Core.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    using Talvetix.IPS.Core.Contracts.Services;
    using Talvetix.IPS.Core.Extensions;
    using Talvetix.IPS.Core.Messages;
    using Talvetix.IPS.Core.Models.Domain;
    using Talvetix.IPS.Core.Utilities;

    using MvvmCross.Core.ViewModels;

    public class DeviceAlarmViewModel : BeaconActionViewModel<BaseDevice, BaseBeaconSnapshot>
    {
        private IBeaconDataService _dataService;
        private IExportService _exportService;
        private ISharingService _sharingService;
        private DeviceTypeEnum _deviceTypeId;
        /// <summary>
        /// Replaced as a whole on each load, not updated item by item.
        /// </summary>
        private ObservableCollection<BeaconAlarm> _deviceAlarmList;
        private bool _hasAnyAlarm;

        public DeviceAlarmViewModel(
            IBeaconDataService dataService,
            IDialogService dialogService,
            IExportService exportService,
            ISharingService sharingService,
            IMessageService<RefreshDeviceRequestMessage> refreshService)
            : base(dialogService, refreshService)
        {
            _dataService = dataService;
            _exportService = exportService;
            _sharingService = sharingService;
        }

        public ObservableCollection<BeaconAlarm> DeviceAlarmList
        {
            get
            {
                return _deviceAlarmList;
            }

            set
            {
                _deviceAlarmList = value;
                RaisePropertyChanged(() => DeviceAlarmList);
            }
        }

        public bool HasAnyAlarm
        {
            get
            {
                return _hasAnyAlarm;
            }

            set
            {
                _hasAnyAlarm = value;
                RaisePropertyChanged(() => HasAnyAlarm);
            }
        }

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

        protected async override Task InitializeAsync()
        {
            // Only BeaconII and Seal are handled here. For any other type, the device and snapshot
            // fields keep their previous values.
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

            List<BeaconAlarm> alarms = await _dataService.GetBeaconAlarms(_beaconId);
            // These fields are set directly, which skips the setters' notifications;
            // RaiseAllPropertiesChanged below covers them.
            _deviceAlarmList = new ObservableCollection<BeaconAlarm>(alarms);
            // True when at least one alarm came back. For example, 3 alarms give true and an empty
            // list gives false.
            _hasAnyAlarm = alarms.Count > 0;

            this.RaiseAllPropertiesChanged();
        }

        protected override async Task OnAction()
        {
            // Completes the action through the base first, then reloads so the alarm list reflects
            // its effect.
            await base.OnDone(ResultEnum.Success);

            await ReloadDataAsync();
        }

        public MvxCommand ExportAlarmHistoryCommand
        {
            get
            {
                // A new command object is created each time this property is read.
                return new MvxCommand(async () =>
                {
                    await ExportAlarmHistory();
                });
            }
        }

        public MvxCommand DeleteAlarmsCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    DialogConfiguration conf = new DialogConfiguration
                    {
                        Title = "DeviceAlarmsViewModel.DeleteActionTitle",
                        Message = "DeviceAlarmsViewModel.DeleteActionMessage",
                        NoLabel = "Common.Cancel"
                    };
                    // Each extra action pairs a localization key with its own command. The
                    // dialog's No label, Cancel, has no command attached, so it deletes nothing.
                    conf.OtherActions.Add(Tuple.Create<string, MvxCommand>(
                    "DeviceAlarmsViewModel.DeleteAll", new MvxCommand(async () =>
                    {
                        await DeleteBeaconStoredAlarms(AlarmDeleteEnum.All);
                    })));
                    conf.OtherActions.Add(Tuple.Create<string, MvxCommand>(
                    "DeviceAlarmsViewModel.Delete7Days", new MvxCommand(async () =>
                    {
                        await DeleteBeaconStoredAlarms(AlarmDeleteEnum.SevenDays);
                    })));
                    conf.OtherActions.Add(Tuple.Create<string, MvxCommand>(
                    "DeviceAlarmsViewModel.Delete30days", new MvxCommand(async () =>
                    {
                        await DeleteBeaconStoredAlarms(AlarmDeleteEnum.ThirtyDays);
                    })));
                    await _dialogService.ShowDialog(conf);
                });
            }
        }

        private async Task ExportAlarmHistory()
        {
            // Stays empty if the export task never assigns it; the share step below runs only
            // after a successful export.
            string fileName = string.Empty;
            var result = await ExecuteOperation(
                Task.Run(async () =>
                {
                    var token = LongRunningTask.StartActivity();
                    // The returned path is captured in fileName for the share step. The export
                    // runs inside Task.Run under a long-running activity token.
                    fileName = await _exportService.ExportBeaconAlarmHistory("exportedBeaconAlarmHistory.csv", _beacon, token, true);
                    return ResultEnum.Success;
                }), "BusyHint.ExportingData", null, true);

            // The result of the export wrapper, not fileName, decides whether sharing happens.
            if (!result.IsSuccess())
            {
                return;
            }

            // The subject is the localized format string with the beacon's tag name as its first
            // argument.
            await _sharingService.SendFile(new SharedFile
            {
                FileName = fileName,
                MimeType = "text/csv",
                Subject = string.Format(TextSource.GetText("DeviceAlarmViewModel.ExportSubject"), _beacon.TagName),
                Body = TextSource.GetText("DeviceExportViewModel.Attached"),
                ExportWith = TextSource.GetText("DeviceExportViewModel.ExportWith"),
                ActionCode = AppConfiguration.ShareActionCode.ShareReadings
            });
        }

        private async Task DeleteBeaconStoredAlarms(AlarmDeleteEnum deleteAction)
        {
            // The delete call receives only the range. The reload then rebuilds the list and
            // HasAnyAlarm from whatever alarms are left.
            await _dataService.DeleteBeaconAlarms(deleteAction);
            await ReloadDataAsync();
        }
    }
}
