/*
 * Exports a device's stored readings to a CSV file and passes the file to the sharing service.
 * Init records the id and device type. Start loads the device, its snapshot and the number of days
 * with readings, then raises all properties so bindings pick them up. ExportCommand runs OnAction,
 * which writes the file inside ExecuteOperation with no timeout and, on success, sends it with
 * localized subject and body. OnDone is reached through SharingComplete.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Utilities;
using MvvmCross.Core.ViewModels;
using System;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.ViewModels
{
    public class DeviceExportViewModel : BeaconActionViewModel<BaseDevice, BaseBeaconSnapshot>
    {
        private IBeaconDataService _dataService;
        private IExportService _exportService;
        private ISharingService _sharingService;
        private DeviceTypeEnum _deviceTypeId;
        private int _exportDays;
        /// <summary>
        /// Assigned directly in LoadBeacon without notification; the RaiseAllPropertiesChanged in
        /// InitializeAsync publishes it.
        /// </summary>
        private bool _canExport;

        public DeviceExportViewModel(IBeaconDataService dataService, IDialogService dialogService, IMessageService<RefreshDeviceRequestMessage> refreshService, IExportService exportService, ISharingService sharingService) : base(dialogService, refreshService)
        {
            _dataService = dataService;
            _exportService = exportService;
            _sharingService = sharingService;

            _actionTitle = "DeviceExportViewModel.Title";
            _postActionMessage = "DeviceExportViewModel.ExportActionMessage";
        }

        public string ExportDays
        {
            get
            {
                // Zero or negative counts display as "< 1", so 0 gives "< 1" and 3 gives "3".
                if (_exportDays <= 0)
                {
                    return "< 1";
                }
                else
                {
                    return _exportDays.ToString();
                }
            }
        }

        public bool CanExport
        {
            get { return _canExport; }
            set { SetProperty(ref _canExport, value); }
        }

        public MvxCommand ExportCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    await this.OnAction();
                });
            }
        }

        /// <summary>
        /// Completes the action with Success; OnAction stops after SendFile and does not call
        /// OnDone itself.
        /// </summary>
        public async Task SharingComplete()
        {
            await OnDone(ResultEnum.Success);
        }

        public void Init(int beaconId, DeviceTypeEnum deviceTypeId)
        {
            this._beaconId = beaconId;
            _deviceTypeId = deviceTypeId;
        }

        public async override void Start()
        {
            base.Start();

            await ReloadDataAsync();
        }

        private async Task LoadBeacon()
        {
            switch (_deviceTypeId)
            {
                case DeviceTypeEnum.BeaconII :
                    _beacon = await _dataService.GetBeaconIIById(_beaconId);
                    _beaconSnapshot = ((BeaconII)_beacon).BeaconSnapshot;
                    break;
                case DeviceTypeEnum.Seal:
                    _beacon = await _dataService.GetSealBeaconById(_beaconId);
                    _beaconSnapshot = ((SealBeacon)_beacon).BeaconSnapshot;
                    break;
            }

            // Read after the device is loaded because it needs the loaded device's BeaconId.
            _exportDays= await _dataService.GetNumberOfDaysWithReadings(_beacon.BeaconId);
            _canExport = true;
        }

        protected override async Task InitializeAsync()
        {
            await LoadBeacon();

            // re-raise
            this.RaiseAllPropertiesChanged();
        }

        protected override async Task OnAction()
        {
            // Captured by the lambda and assigned inside Task.Run; it is read only after
            // ExecuteOperation has awaited that task.
            string fileName = string.Empty;
            var result = await ExecuteOperation(Task.Run(async () =>
            {
                // Uses NoTaskTimeout, unlike the device operations in the other view models, which
                // use the default long-running timeout.
                var token = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.NoTaskTimeout);

                // Success is returned whenever the export call returns; a thrown exception is
                // turned into a result by ExecuteOperation's handler table instead.
                fileName = await _exportService.ExportBeaconReadings("exportedBeaconReadings.csv", _beacon, token, true);
                return ResultEnum.Success;

            }), "BusyHint.ExportingData");


            // A failed export shares nothing; its error is shown by ExecuteOperation.
            if (!result.IsSuccess())
            {
                return;
            }

            // The subject resource is a format string whose {0} receives the device's TagName; the
            // body and chooser title are plain localized strings.
            await _sharingService.SendFile(new SharedFile()
            {
                FileName = fileName,
                MimeType = "text/csv",
                Subject = string.Format(TextSource.GetText("DeviceExportViewModel.ExportSubject"), _beacon.TagName),
                Body = TextSource.GetText("DeviceExportViewModel.Attached"),
                ExportWith = TextSource.GetText("DeviceExportViewModel.ExportWith"),
                ActionCode = AppConfiguration.ShareActionCode.ShareReadings
            });
        }

}
}
