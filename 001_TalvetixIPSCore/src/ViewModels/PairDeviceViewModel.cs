/*
 * Lets the user enter a pairing code for one Tam loaded by id, checks it through the pairing
 * validation service, and saves it through the base form cycle. OnSave runs the base step, which
 * subscribes for PairDeviceResponseMessage, and then starts the pairing call as a cancellable
 * long-running operation with pairing-specific error mapping. When the response completes the
 * cycle, OnDone opens the configuration screen for the returned beacon type, or the device list
 * when cancelled.
 */
using System;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Extensions;
using System.Threading.Tasks;
using System.Threading;

namespace Talvetix.IPS.Core.ViewModels
{
    public class PairDeviceViewModel : BaseFormViewModel<PairDeviceResponseMessage, PairBeacon>
    {
        private int _tamId;
        private Tam _tam;
        private IBeaconManagementService _managementService;
        private IBeaconDataService _dataService;
        private IPairBeaconValidationService _validationService;
        private PairBeacon _model = new PairBeacon();

        public PairDeviceViewModel(IBeaconDataService dataService, IBeaconManagementService managementService,
            IPairBeaconValidationService validationService, IMessageService<PairDeviceResponseMessage> messageService)
            : base(messageService, validationService)
        {
            _dataService = dataService;
            _managementService = managementService;
            _validationService = validationService;
            // Validation gets a separate empty model until InitializeAsync points it at _model.
            _validationService.SetModel(new PairBeacon());
        }

        public string TagName
        {
            get
            {
                return GetTamTagName();
            }
        }

        public DateTime LastReading
        {
            get
            {
                if (_tam == null)
                {
                    // Before the Tam loads, the current UTC time is shown.
                    return DateTime.UtcNow;
                }
                return _tam.UpdateDateTime;
            }
        }

        public AlarmStatusEnum AlarmStatus
        {
            get
            {
                // Always NoError; no status is read from the Tam.
                return AlarmStatusEnum.NoError;
            }
        }

        public string DeviceTypeName
        {
            get
            {
                return GetDeviceTypeName();
            }
        }

        public string PairingCode
        {
            get
            {
                return _model.PairingCode;
            }
            set
            {
                // Writes only on change and then raises PairingCode and CanSave; the base handler
                // marks the form dirty and revalidates it.
                SetProperty(
                    (string newValue) => { _model.PairingCode = newValue; }, _model.PairingCode, value);
            }
        }

        public void Init(int tamId)
        {
            _tamId = tamId;
        }

        public override async void Start()
        {
            base.Start();
            await ReloadDataAsync();
        }

        protected override async Task InitializeAsync()
        {
            _tam = await _dataService.GetTamById(_tamId);
            _validationService.SetModel(_model);
            // Refreshes every binding once the Tam and the model are in place.
            this.RaiseAllPropertiesChanged();
        }

        protected override async Task OnFailedConnection()
        {
            await _managementService.UpdateSignalStatus(_tam, SignalStatusEnum.None);
        }

        protected override async Task<ResultEnum> OnSave()
        {
            ResultEnum result = await base.OnSave();

            if (result.IsSuccess())
            {
                // Runs only when the base step succeeded; the token from StartActivity makes the
                // pairing call cancellable, and HandlePairingError is passed in as the error
                // handler.
                result = await ExecuteOperation(Task.Run(async () =>
                {
                    CancellationToken token = LongRunningTask.StartActivity();
                    return await _managementService.PairBeacon(_tam, PairingCode, token);
                }), "BusyHint.GettingBeacon", r => HandlePairingError(r));
            }
            return result;
        }

        protected override void OnDone(bool complete)
        {
            base.OnDone(complete);
            // Close model if necessary
            if (AppConfiguration.Platform.CloseModels)
            {
                Close(this);
            }
            if (complete)
            {
                // Relies on LastResponse, which OnResponse sets before OnSuccess calls this
                // method.
                DeviceTypeEnum type = LastResponse.Args.BeaconType;
                if (type == DeviceTypeEnum.Seal)
                {
                    // Seal beacons open the Seal configuration screen and every other type opens
                    // the Beacon II one; both get isPairing set to true.
                    ShowViewModel<SealBeaconConfigurationViewModel>(new { beaconId = LastResponse.Args.BeaconId, isPairing = true });
                }
                else
                {
                    ShowViewModel<BeaconIIConfigurationViewModel>(new { beaconId = LastResponse.Args.BeaconId, isPairing = true });
                }
            }
            else
            {
                ShowViewModel<DeviceListViewModel>();
            }
        }

        private bool HandlePairingError(ResultEnum result)
        {
            // Returns true after replacing LastError with a pairing-specific result: Failure
            // becomes PairingWrongCode, UnableToConnect becomes PairingOtherReasons and
            // LostConnection becomes PairingLostConnection; any other result returns false and
            // leaves LastError as it was.
            switch (result)
            {
                case ResultEnum.Failure:
                    LastError = ResultEnum.PairingWrongCode;
                    return true;
                case ResultEnum.UnableToConnect:
                    LastError = ResultEnum.PairingOtherReasons;
                    return true;
                case ResultEnum.LostConnection:
                    LastError = ResultEnum.PairingLostConnection;
                    return true;
                default:
                    return false;
            }
        }

        private string GetTamTagName()
        {
            // Falls back to the localised unknown text when the Tam or its MAC address is missing.
            if (_tam != null && _tam.MACAddress != null)
            {
                return _tam.MACAddress;
            }
            return TextSource.GetText("Common.Unknown");
        }

        private string GetDeviceTypeName()
        {
            // Anything other than a loaded Seal device, including no Tam yet, shows the Beacon II
            // name.
            if (_tam != null && _tam.DeviceType == DeviceTypeEnum.Seal)
            {
                return TextSource.GetText("Common.SealBeacon");
            }
            return TextSource.GetText("Common.BeaconII");
        }
    }
}
