/*
 * Edits the advanced settings of a Seal beacon: tag name, alarm status, averaging, alarm reset
 * interval and measurement method, with vibration defaults and unit labels for display. Init
 * stores the id and Start awaits the inherited reload. The InitializeAsync override reads the
 * device, asks the management service to refresh its configuration, and then reads it again. The
 * minimum vibration value for averaging lives in its own field and is read from and written to the
 * data service directly. Saving runs the inherited save first and only then writes the minimum
 * value and the device configuration.
 */
namespace Talvetix.IPS.Core.ViewModels
{
    using System;

    using Talvetix.IPS.Core.Contracts.Services;
    using Talvetix.IPS.Core.Extensions;
    using Talvetix.IPS.Core.Messages;
    using Talvetix.IPS.Core.Models.Domain;
    using Talvetix.IPS.Core.Models.IPS;
    using Talvetix.IPS.Core.ViewModels;

    using MvvmCross.Core.ViewModels;

    public class SealBeaconAdvancedConfigurationViewModel : BeaconConfigurationViewModel<SaveConfigurationResponseMessage, SealBeacon>
    {
        private IBeaconDataService _dataService;
        private IBeaconManagementService _managementService;
        /// <summary>
        /// Not part of the device. LoadBeacon fills it from the data service, and OnSave writes it
        /// back before the configuration.
        /// </summary>
        private double _minimumVibrationValue;

        public SealBeaconAdvancedConfigurationViewModel(
            IConversionManager conversionManager,
            ISettingsService settingsService,
            IBeaconDataService dataService,
            IBeaconManagementService managementService,
            ISealBeaconValidationService validationService,
            IMessageService<RefreshDeviceRequestMessage> refreshService,
            IMessageService<SaveConfigurationResponseMessage> messageService)
            : base(conversionManager, settingsService, refreshService, validationService, messageService)
        {
            _dataService = dataService;
            _managementService = managementService;
            // Gives the getters a device object before LoadBeacon runs. Setting the field rather
            // than Beacon skips the validation service.
            _beacon = new SealBeacon();
        }

        public AlarmStatusEnum AlarmStatus
        {
            get
            {
                return _beacon.BeaconSnapshot.AlarmStatus;
            }

            set
            {
                // The status is changed on the device's snapshot, not on the device itself.
                SetProperty<AlarmStatusEnum>(newValue => { _beacon.BeaconSnapshot.AlarmStatus = newValue; }, _beacon.BeaconSnapshot.AlarmStatus, value, "AlarmStatus");
            }
        }

        public DateTime LastReading
        {
            get
            {
                return _beacon.BeaconSnapshot.UpdateDateTime;
            }
        }

        public int ReadingsPerAverage
        {
            get
            {
                return _beacon.ReadingsPerAverage;
            }

            set
            {
                SetProperty<int>(newValue => { _beacon.ReadingsPerAverage = newValue; }, _beacon.ReadingsPerAverage, value, "ReadingsPerAverage");
            }
        }

        public double MinimumVibrationValue
        {
            get
            {
                return _minimumVibrationValue;
            }

            set
            {
                // Changes only this field; nothing is stored until OnSave.
                SetProperty<double>(newValue => { _minimumVibrationValue = newValue; }, _minimumVibrationValue, value, "MinimumVibrationValue");
            }
        }

        public double DefaultLowRuntimeVibration
        {
            get
            {
                // Follows the app's velocity setting from the settings service.
                if (VelocityType == VelocityTypeEnum.Acceleration)
                {
                    return DefaultLowRuntimeVibrationAcceleration;
                }
                else
                {
                    return DefaultLowRuntimeVibrationVelocity;
                }
            }
        }

        public double DefaultHighRuntimeVibration
        {
            get
            {
                if (VelocityType == VelocityTypeEnum.Acceleration)
                {
                    return DefaultHighRuntimeVibrationAcceleration;
                }
                else
                {
                    return DefaultHighRuntimeVibrationVelocity;
                }
            }
        }

        public string RuntimeVibrationUnitsLabel
        {
            get
            {
                // Follows the device's own VelocityType, while the defaults above follow the app
                // setting.
                if (_beacon.VelocityType == VelocityTypeEnum.Acceleration)
                {
                    return RuntimeVibrationAccelerationUnitsLabel;
                }
                else
                {
                    return RuntimeVibrationVelocityUnitsLabel;
                }
            }
        }

        public string VelocityTypeLabel
        {
            get
            {
                // The key is built from the enum name; for example, Acceleration gives
                // "Common.Acceleration".
                return TextSource.GetText("Common." + _beacon.VelocityType.ToString());
            }
        }

        public int AlarmResetInterval
        {
            get
            {
                return _beacon.AlarmResetInterval;
            }

            set
            {
                SetProperty<int>(newValue => { _beacon.AlarmResetInterval = newValue; }, _beacon.AlarmResetInterval, value, "AlarmResetInterval");
            }
        }

        public MeasurementMethodEnum MeasurementMethod
        {
            get
            {
                return _beacon.MeasurementMethod;
            }

            set
            {
                SetProperty<MeasurementMethodEnum>(newValue => { _beacon.MeasurementMethod = newValue; }, _beacon.MeasurementMethod, value, "MeasurementMethod");
            }
        }

        public void Init(int beaconId)
        {
            // Only records the id; the load waits for Start.
            _beaconId = beaconId;
        }

        public async override void Start()
        {
            base.Start();

            // Start is async void, so its caller cannot await this load or observe its exceptions.
            await ReloadDataAsync();
        }

        protected async override System.Threading.Tasks.Task InitializeAsync()
        {
            // The first read gives the refresh a device object to work on.
            await LoadBeacon();
            
            await ExecuteOperation(
                System.Threading.Tasks.Task.Run<ResultEnum>(async () =>
                {
                    // The activity token goes to the management call, which runs on a pool thread
                    // through Task.Run.
                    var token = LongRunningTask.StartActivity();
                    return await _managementService.RefreshBeaconConfig(Beacon, token);
                }), "BusyHint.RefreshingConfig", null, true);

            // Reads again so the form shows what the data service holds after the refresh.
            await LoadBeacon();

            // Marks the freshly loaded form as unmodified, whatever the loads and the refresh did
            // to the flag.
            IsDirty = false;
        }

        protected async override System.Threading.Tasks.Task OnFailedConnection()
        {
            // Records no signal on the device's Tam; the form's own fields are left untouched.
            await _managementService.UpdateSignalStatus(_beacon.Tam, SignalStatusEnum.None);
        }

        protected async override System.Threading.Tasks.Task<ResultEnum> OnSave()
        {
            ResultEnum result = await base.OnSave();

            // The device is written only when the inherited save succeeds and IsSaving is set.
            // Otherwise the base result is returned unchanged.
            if (result.IsSuccess() && IsSaving)
            {
                result = await ExecuteOperation(
                    System.Threading.Tasks.Task.Run<ResultEnum>(async () =>
                        {
                            var token = LongRunningTask.StartActivity();
                            // The minimum value is saved first; if that call throws,
                            // SaveBeaconConfiguration is not reached.
                            await _dataService.SaveMinimumValueForAveraging(_beaconId, _minimumVibrationValue);
                            return await _managementService.SaveBeaconConfiguration(_beacon, token);
                        }), "BusyHint.Saving", null, true);
            }

            return result;
        }

        private async System.Threading.Tasks.Task LoadBeacon()
        {
            // Assigned through Beacon, so the validation service receives each newly read device.
            Beacon = await _dataService.GetSealBeaconById(_beaconId);
            _minimumVibrationValue = await _dataService.GetMinimumValueForAveraging(_beaconId);
            // Raises one notification for every property, since the device, its snapshot and the
            // minimum value may all have changed.
            this.RaiseAllPropertiesChanged();
        }
    }
}
