/*
 * Collects a user name and password for a given beacon and, once they are accepted, opens the
 * upload view for that beacon. InitializeAsync loads the BeaconII or Seal device named by Init,
 * fills the form from the credentials service and registers the model with the validator. Saving
 * hands the entered credentials to the credentials service and requests the customer list from the
 * client service. A non-empty list counts as a successful login: the credentials are persisted and
 * the view moves on. Any other outcome shows a login error dialog and leaves the form open.
 */
namespace Talvetix.IPS.Core.ViewModels
{
    using System.Threading.Tasks;

    using Talvetix.IPS.Core.Contracts.Services;
    using Talvetix.IPS.Core.Messages;
    using Talvetix.IPS.Core.Models.Domain;
    using Talvetix.IPS.Core.Models.IPS;
    using Talvetix.IPS.Core.Utilities;

    using Localization;

    using MvvmCross.Core.ViewModels;

    public class LoginViewModel : BaseFormViewModel<BaseMessage, LoginIPS>
    {
        private int _beaconId;
        private DeviceTypeEnum _deviceTypeId;
        private BaseDevice _beacon;
        private BaseBeaconSnapshot _beaconSnapshot;
        private IBeaconDataService _dataService;
        private IDialogService _dialogService;
        private ICredentialsService _credentialsService;
        private IIPSClientService _clientService;
        private ILoginIPSValidationService _validationService;

        /// <summary>
        /// Created at construction so the user name and password properties have a model to reach
        /// before InitializeAsync replaces its Credentials.
        /// </summary>
        private LoginIPS _model = new LoginIPS();

        /// <summary>
        /// No message service is passed to the base, only the validation service.
        /// </summary>
        public LoginViewModel(IBeaconDataService dataService, IDialogService dialogService, ILoginIPSValidationService validationService, IIPSClientService clientService, ICredentialsService credentialsService)
            : base(null, validationService)
        {
            _dataService = dataService;
            _dialogService = dialogService;
            _validationService = validationService;
            _clientService = clientService;
            _credentialsService = credentialsService;
        }

        public AlarmStatusEnum AlarmStatus
        {
            get
            {
                return _beaconSnapshot.AlarmStatus;
            }
        }

        public string TagName
        {
            get
            {
                return _beacon.TagName;
            }
        }

        public string DeviceTypeName
        {
            get
            {
                return _beacon.DeviceType.DeviceTypeName;
            }
        }

        public System.DateTime LastReading
        {
            get
            {
                return _beaconSnapshot.UpdateDateTime;
            }
        }

        public string UserName
        {
            get
            {
                return _model.Credentials.UserName;
            }

            set
            {
                // Writes into the model's current Credentials object, which InitializeAsync
                // replaces with the one from the credentials service.
                SetProperty<string>(newValue => { _model.Credentials.UserName = newValue; }, _model.Credentials.UserName, value, "UserName");
            }
        }

        public string Password
        {
            get
            {
                return _model.Credentials.Password;
            }

            set
            {
                SetProperty<string>(newValue => { _model.Credentials.Password = newValue; }, _model.Credentials.Password, value, "Password");
            }
        }

        public void Init(int beaconId, DeviceTypeEnum deviceTypeId)
        {
            _beaconId = beaconId;
            _deviceTypeId = deviceTypeId;
        }

        public override async void Start()
        {
            base.Start();
            await ReloadDataAsync();
        }

        protected async override System.Threading.Tasks.Task InitializeAsync()
        {
            // The model is registered before loading and again below, after its Credentials have
            // been replaced.
            _validationService.SetModel(_model);

            // Only BeaconII and Seal are handled here; for any other type, _beacon and
            // _beaconSnapshot stay null.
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

            _model.Credentials = _credentialsService.GetCredentials();
            _validationService.SetModel(_model);

            this.RaiseAllPropertiesChanged();
        }

        protected async override Task<ResultEnum> OnSave()
        {
            if (CanSave)
            {
                // The credentials reach the service before the customer request, but
                // SaveCredentials runs only after a successful request.
                _credentialsService.SetCredentials(_model.Credentials);

                CustomerList result = null;
                await ExecuteOperation(Task.Run(async () =>
                {
                    result = await _clientService.GetCustomers();
                    return ResultEnum.Success;
                }), "BusyHint.Authenticating", r => true, true);

                // Login counts as successful only when a list with at least one customer comes
                // back. Null or zero customers show the error dialog.
                if (result != null && result.Customers.Count > 0)
                {
                    _credentialsService.SaveCredentials();
                    OnDone(true);
                }
                else
                {
                    DialogConfiguration conf = new DialogConfiguration
                    {
                        Title = "LoginViewModel.Title",
                        Message = "LoginViewModel.LoginError",
                        YesLabel = "Common.Ok",
                    };
                    await _dialogService.ShowDialog(conf);
                }
            }

            // Success is returned on every path, including a failed login or CanSave being false,
            // so the base sees no save failure.
            return ResultEnum.Success;
        }

        protected override void OnDone(bool complete)
        {
            // Closing depends on the platform setting; the navigation below happens regardless of
            // it.
            if (AppConfiguration.Platform.CloseModels)
            {
                base.Close(this);
            }

            if (complete)
            {
                // Passes the beacon id and the loaded device's type id as navigation parameters.
                ShowViewModel<UploadViewModel>(new { beaconId = _beaconId, deviceTypeId = _beacon.DeviceType.DeviceTypeId });
            }
        }
    }
}
