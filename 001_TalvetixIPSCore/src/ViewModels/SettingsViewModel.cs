/*
 * Edits reading days, the noise reduction values and the unit of measure by writing each change
 * straight to ISettingsService. Start snapshots reading days and both noise reduction values after
 * data loads. Cancel writes that snapshot back and Save keeps the current values; both then open
 * the device list. The unit of measure is not in the snapshot, so Cancel leaves it as last set.
 */
using System;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;

namespace Talvetix.IPS.Core.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        private ISettingsService _settings;
        /// <summary>
        /// Values are keyed by TextFieldEnum and stored as object, so each entry has to be read
        /// back with its exact type: int for reading days, double for the noise values.
        /// </summary>
        private Dictionary<TextFieldEnum, object> _initialValues;

        public SettingsViewModel(ISettingsService settings)
        {
            _settings = settings;
            _initialValues = new Dictionary<TextFieldEnum, object>();
        }

        public MvxCommand<UnitsOfMeasureEnum> SetUnitOfMeasureCommand
        {
            get
            {
                return new MvxCommand<UnitsOfMeasureEnum>(value =>
                    {
                        _settings.UnitsOfMeasure = value;
                        // UnitOfMeasure, IsUnitOfMeasureMetric and UnitOfMeasureVerbiage are all
                        // computed from the setting, so each one is raised by hand.
                        RaisePropertyChanged(() => UnitOfMeasure);
                        RaisePropertyChanged(() => IsUnitOfMeasureMetric);
                        RaisePropertyChanged(() => UnitOfMeasureVerbiage);
                    });
            }
        }

        public MvxCommand SaveCommand
        {
            get
            {
                return new MvxCommand(() => OnSave());
            }
        }

        public MvxCommand CancelCommand
        {
            get
            {
                return new MvxCommand(() => OnCancel());
            }
        }

        protected virtual void OnSave()
        {
            // Save writes nothing more, because every setter has already stored its value.
            ShowViewModel<DeviceListViewModel>();
        }

        protected virtual void OnCancel()
        {
            // Requires Start to have filled the snapshot; without it the dictionary lookup throws
            // KeyNotFoundException.
            _settings.ReadingDays = (int)_initialValues[TextFieldEnum.ReadingDays];
            _settings.NoiseReductionValue = (double)_initialValues[TextFieldEnum.NoiseReduction];
            _settings.NoiseReductionMetricValue = (double)_initialValues[TextFieldEnum.NoiseReductionMetric];
            ShowViewModel<DeviceListViewModel>();
        }

        public UnitsOfMeasureEnum UnitOfMeasure
        {
            get { return _settings.UnitsOfMeasure; }
        }

        public int ReadingDays
        {
            get
            {
                return _settings.ReadingDays;
            }
            set
            {
                // Written at once to the settings service; only Cancel undoes it.
                _settings.ReadingDays = value;
                RaisePropertyChanged(() => ReadingDays);
            }
        }

        public int DefaultLowReadingDays
        {
            get
            {
                // The bounds come from AppConfiguration.DeviceDefaults, not from the settings
                // service, and the ReadingDays setter does not enforce them.
                return AppConfiguration.DeviceDefaults.DefaultLowReadingDays;
            }
        }

        public int DefaultHighReadingDays
        {
            get
            {
                return AppConfiguration.DeviceDefaults.DefaultHighReadingDays;
            }
        }

        public override async void Start()
        {
            base.Start();
            // The snapshot is taken after ReloadDataAsync so it holds the loaded values;
            // Dictionary.Add throws on an existing key, so Start must run only once per instance.
            await ReloadDataAsync();

            _initialValues.Add(TextFieldEnum.ReadingDays, ReadingDays);
            _initialValues.Add(TextFieldEnum.NoiseReduction, NoiseReductionValue);
            _initialValues.Add(TextFieldEnum.NoiseReductionMetric, NoiseReductionMetricValue);
        }

        public double DefaultLowNoiseReductionValue
        {
            get
            {
                // These range defaults also come from AppConfiguration.
                return AppConfiguration.DeviceDefaults.DefaultLowNoiseReductionValue;
            }
        }

        public double DefaultHighNoiseReductionValue
        {
            get
            {
                return AppConfiguration.DeviceDefaults.DefaultHighNoiseReductionValue;
            }
        }

        public double NoiseReductionValue
        {
            get
            {
                return _settings.NoiseReductionValue;
            }
            set
            {
                // Written at once; Cancel restores the value from the Start snapshot.
                _settings.NoiseReductionValue = value;
                RaisePropertyChanged(() => NoiseReductionValue);
            }
        }

        public double DefaultLowNoiseReductionMetricValue
        {
            get
            {
                return AppConfiguration.DeviceDefaults.DefaultLowNoiseReductionMetricValue;
            }
        }

        public double DefaultHighNoiseReductionMetricValue
        {
            get
            {
                return AppConfiguration.DeviceDefaults.DefaultHighNoiseReductionMetricValue;
            }
        }

        public double NoiseReductionMetricValue
        {
            get
            {
                return _settings.NoiseReductionMetricValue;
            }
            set
            {
                // Metric counterpart, restored separately on Cancel.
                _settings.NoiseReductionMetricValue = value;
                RaisePropertyChanged(() => NoiseReductionMetricValue);
            }
        }

        public bool IsUnitOfMeasureMetric
        {
            get
            {
                return _settings.UnitsOfMeasure == UnitsOfMeasureEnum.Metric;
            }
        }

        public string UnitOfMeasureVerbiage
        {
            get
            {
                // Metric selects the MMS text; any other unit selects IPS.
                return (_settings.UnitsOfMeasure == UnitsOfMeasureEnum.Metric)
                    ? TextSource.GetText("SettingsViewModel.MMS") : TextSource.GetText("SettingsViewModel.IPS");
            }
        }
    }
}
