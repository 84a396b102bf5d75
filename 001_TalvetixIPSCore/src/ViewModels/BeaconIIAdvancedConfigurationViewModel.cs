/*
 * Edits the advanced settings of a BeaconII device: tag name, alarm status, averaging, runtime
 * vibration threshold, alarm reset interval and measurement method. Init stores the beacon id and
 * Start awaits the inherited reload. The InitializeAsync override reads the device, asks the
 * management service to refresh its configuration, and then reads it again. The minimum vibration
 * value for averaging is kept apart from the device in its own field, and the conversion manager
 * converts it on both load and save. Saving runs the inherited save first and only then writes the
 * minimum value and the device configuration.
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

    public class BeaconIIAdvancedConfigurationViewModel : BeaconConfigurationViewModel<SaveConfigurationResponseMessage, BeaconII>
    {
        private IBeaconDataService _dataService;
        private IBeaconManagementService _managementService;
        /// <summary>
        /// Holds the value as returned by GetVibration in LoadBeacon. OnSave passes it through
        /// SetVibration before storing it, so this field is never stored as is.
        /// </summary>
        private double _minimumVibrationValue;
        private IConversionManager _conversionManager;

        public BeaconIIAdvancedConfigurationViewModel(
            IConversionManager conversionManager,
            ISettingsService settingsService,
            IBeaconDataService dataService,
            IBeaconManagementService managementService,
            IMessageService<RefreshDeviceRequestMessage> refreshService,
            IBeaconIIValidationService validationService,
            IMessageService<SaveConfigurationResponseMessage> messageService)
            : base(conversionManager, settingsService, refreshService, validationService, messageService)
        {
            _dataService = dataService;
            _managementService = managementService;
            _conversionManager = conversionManager;
            // Gives the getters a device object before LoadBeacon runs. Because the field is set
            // rather than Beacon, the validation service's SetModel is not called here.
            _beacon = new BeaconII();
        }

        public AlarmStatusEnum AlarmStatus
        {
            get
            {
                return _beacon.BeaconSnapshot.AlarmStatus;
            }

            set
            {
                // The status is changed on the device's snapshot object, not on the device itself.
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
                // Only this view model's field changes; nothing reaches the device or the data
                // service until OnSave.
                SetProperty<double>(newValue => { _minimumVibrationValue = newValue; }, _minimumVibrationValue, value, "MinimumVibrationValue");
            }
        }

        public double DefaultRuntimeVibrationThreshold
        {
            get
            {
                // Follows the app's velocity setting. Acceleration picks the configured
                // acceleration default, and any other value picks the inherited velocity default.
                if (VelocityType == VelocityTypeEnum.Acceleration)
                {
                    return AppConfiguration.DeviceDefaults.DefaultRuntimeVibrationAcceleration;
                }
                else
                {
                    return DefaultRuntimeVibrationVelocity;
                }
            }
        }

        public double DefaultLowRuntimeVibration
        {
            get
            {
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

        public string SerialNumber
        {
            get
            {
                return _beacon.Tam.SerialNumber;
            }
        }

        public double RuntimeVibrationThreshold
        {
            get
            {
                return _beacon.RuntimeVibrationThreshold;
            }

            set
            {
                SetProperty<double>(newValue => { _beacon.RuntimeVibrationThreshold = newValue; }, _beacon.RuntimeVibrationThreshold, value, "RuntimeVibrationThreshold");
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

        public string RuntimeVibrationUnitsLabel
        {
            get
            {
                // Unlike the default thresholds above, this unit label follows the device's own
                // VelocityType rather than the app setting.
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
                // Builds a localization key from the enum name; for example, Acceleration gives
                // "Common.Acceleration".
                return TextSource.GetText("Common." + _beacon.VelocityType.ToString());
            }
        }

        public void Init(int beaconId)
        {
            // Only records the id; nothing is loaded until Start runs.
            _beaconId = beaconId;
        }

        public async override void Start()
        {
            base.Start();

            // Start is async void, so callers cannot await this load, and exceptions from it are
            // not returned to them.
            await ReloadDataAsync();
        }

        protected async override System.Threading.Tasks.Task InitializeAsync()
        {            
            // The first read gives the refresh a device object to work on.
            await LoadBeacon();
            
            await ExecuteOperation(
                System.Threading.Tasks.Task.Run<ResultEnum>(async () =>
                {
                    // The activity token is handed to the management call, which runs on a pool
                    // thread through Task.Run.
                    var token = LongRunningTask.StartActivity();
                    return await _managementService.RefreshBeaconConfig(Beacon, token);
                }), "BusyHint.RefreshingConfig", null, true);

            // Reads the device again so the form shows what the data service holds after the
            // refresh.
            await LoadBeacon();

            // Marks the freshly loaded form as unmodified, whatever the loads and the refresh did
            // to the flag.
            IsDirty = false;
        }

        protected async override System.Threading.Tasks.Task OnFailedConnection()
        {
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
                        // The minimum value is converted back with SetVibration and saved before
                        // the configuration. If this call throws, SaveBeaconConfiguration is not
                        // reached.
                        await _dataService.SaveMinimumValueForAveraging(_beaconId, _conversionManager.SetVibration(_minimumVibrationValue));
                        return await _managementService.SaveBeaconConfiguration(_beacon, token);
                    }), "BusyHint.Saving", null, true);
            }

            return result;
        }

        private async System.Threading.Tasks.Task LoadBeacon()
        {
            // Assigned through Beacon rather than _beacon, so the validation service receives each
            // newly read device.
            Beacon = await _dataService.GetBeaconIIById(_beaconId);
            _minimumVibrationValue = _conversionManager.GetVibration(await _dataService.GetMinimumValueForAveraging(_beaconId), 2);
            // Raises one notification for every property, since the device, its snapshot and the
            // minimum value may all have changed.
            this.RaiseAllPropertiesChanged();
        }
    }
}
