/*
 * Brings stored data up to the running release: IsUpgradeRequired compares the last recorded app
 * version with the release version, and ProcessUpgrade runs the upgrade step and then records the
 * release version. The 1.0.0 to 1.0.1 step drops the BeaconAppConfiguration table, creates the
 * BeaconSetting table, and moves each beacon's minimum vibration value out of the settings store
 * into the beacon data service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Contracts.Data;
using Talvetix.IPS.Core.Models.Data;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core.Services
{
    public class UpgradeAppVersionService : IUpgradeAppVersionService
    {
        /// <summary>
        /// Private, so it serves only as the table type to drop and as the source of names for the
        /// settings keys.
        /// </summary>
        private class BeaconAppConfiguration
        {
            public int BeaconId { get; set; }
            public double MinimumVibrationValue { get; set; }
        }

        private ISettingsService _settingService;
        private IAppVersionService _appVersionService;
        private IGenericRepository _dataRepository;
        private ISettingsRepository _settingsRepository;
        private IBeaconDataService _beaconDataService;

        public UpgradeAppVersionService(
            ISettingsService service,
            IAppVersionService appVersionService,
            IGenericRepository genericRepository,
            ISettingsRepository settingsRepository,
            IBeaconDataService beaconDataService)
        {
            _settingService = service;
            _appVersionService = appVersionService;
            _dataRepository = genericRepository;
            _settingsRepository = settingsRepository;
            _beaconDataService = beaconDataService;
        }

        public bool IsUpgradeRequired()
        {
            return !_settingService.LastAppVersion.Equals(_appVersionService.ReleaseVersion);
        }

        public async Task ProcessUpgrade()
        {
            // If this step throws, LastAppVersion is not updated, so IsUpgradeRequired still
            // reports true afterwards.
            await UpgradeFromVersion1_0_0ToVersion1_0_1();

            // Update the app's latest version after all upgrades are performed.
            _settingService.LastAppVersion = _appVersionService.ReleaseVersion;
        }

        private async Task UpgradeFromVersion1_0_0ToVersion1_0_1()
        {
            await _dataRepository.DropTableAsync<BeaconAppConfiguration>();
            await _dataRepository.CreateTableAsync<BeaconSetting>();

            await MoveMinimumVibrationValueForAveraging();
        }

        private async Task MoveMinimumVibrationValueForAveraging()
        {
            var beacons = await _dataRepository.SelectAllAsync<Beacon>();
            // Returned as the default for a missing key, so any other value means a setting was
            // stored for that beacon.
            double valueDoesNotExist = double.MinValue;

            foreach (var beacon in beacons)
            {
                // For BeaconId 7 the key is "BeaconAppConfiguration.MinimumVibrationValue.7".
                string key = $"{ nameof(BeaconAppConfiguration) }.{ nameof(BeaconAppConfiguration.MinimumVibrationValue) }.{beacon.BeaconId}";
                double currentValue = _settingsRepository.GetValueOrDefault<double>(key, valueDoesNotExist);

                if (!currentValue.Equals(valueDoesNotExist))
                {
                    // The key is removed only after the save completes, so a failed save leaves
                    // the setting in place.
                    await _beaconDataService.SaveMinimumValueForAveraging(beacon.BeaconId, currentValue);
                    _settingsRepository.Remove(key);

                }
            }
        }
    }
}
