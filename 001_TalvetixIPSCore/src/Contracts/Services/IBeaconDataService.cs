/*
 * Database-side contract for paired beacons and their data, with no Bluetooth calls of its own. It
 * pairs and unpairs beacons against a Tam id, loads and saves BeaconII, SealBeacon and BaseDevice
 * records, and stores alarms and signal status. Staged readings are passed to
 * UpdateBeaconReadings. Reading queries take a useConversions flag or a TimeframeEnum, and
 * overloads add explicit start and end times. Per-beacon UI settings, snapshot refresh timing and
 * the minimum value for averaging are stored here too.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Models.VO;
using Talvetix.IPS.Core.Models.VO.Graphs;
using Talvetix.IPS.Core.Models.Data;
using Tam = Talvetix.IPS.Core.Models.Domain.Tam;
using BeaconAlarm = Talvetix.IPS.Core.Models.Domain.BeaconAlarm;

namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IBeaconDataService
    {
        // Fetch Lists of beacons with their data
        Task<List<DeviceSummaryVO>> GetDeviceSummaryList(DeviceListSummaryFilterEnum filter = DeviceListSummaryFilterEnum.FilterAll);

        // Database Entry/Exit
        Task<int> PairBeacon(int tamId, BaseDevice baseDevice);
        Task UnpairBeacon(BaseDevice baseDevice, bool removeBeacon);

        // Save/Get Database data
        Task<Tam> GetTamById(int tamId);
        Task<BaseDevice> GetBeaconForTam(Tam tam);
        Task<BeaconII> GetBeaconIIById(int beaconId);
        Task<SealBeacon> GetSealBeaconById(int beaconId);

        // Save/Update DataBase beacon info
        Task SaveBeacon(BeaconII beacon);
        Task SaveBeacon(SealBeacon beacon);
        Task SaveBeacon(BaseDevice beacon);
        Task SaveBeaconAlarm(BeaconAlarm alarm);
        Task DeleteBeaconAlarms(AlarmDeleteEnum deleteAction);

        Task UpdateSignalStatus(int tamId, SignalStatusEnum signalStatus);

        Task<int> UpdateBeaconReadings(BaseDevice beacon, List<StagedBeaconReading> stagedReadings);

        // Get collections for Beacon Data
        Task<List<BeaconAlarm>> GetBeaconAlarms(int beaconId);

        // Get Reading Summation values
        Task<BeaconIIReading> GetLastBeaconReadingOrDefault(int beaconId, bool useConversions);
        Task<SealBeaconReading> GetLastSealBeaconReadingOrDefault(int beaconId, bool useConversions);

        // Fetch Lists of Beacon non surmarized readings
        Task<List<BeaconIIReading>> GetBeaconIIReadings(int beaconId, bool useConversions);
        Task<List<SealBeaconReading>> GetSealBeaconReadings(int beaconId, bool useConversions);

        // Fetch Lists of Beacon Trend Readings 
        Task<List<BeaconIIReadingVO>> GetBeaconIITrendReadings(int beaconId, TimeframeEnum timeframe);
        /// <summary>
        /// This overload adds an explicit start and end time alongside the timeframe.
        /// </summary>
        Task<List<BeaconIIReadingVO>> GetBeaconIITrendReadings(int beaconId, TimeframeEnum timeframe, System.DateTime startDateTime, System.DateTime endDateTime);
        Task<List<SealBeaconReadingVO>> GetSealBeaconTrendReadings(int beaconId, TimeframeEnum timeframe);
        Task<List<SealBeaconReadingVO>> GetSealBeaconTrendReadings(int beaconId, TimeframeEnum timeframe, System.DateTime startDateTime, System.DateTime endDateTime);

        Task<int> GetLastBeaconReadingDay(int beaconId);

        Task ResetTams();

        Task<List<Tam>> RefreshTams(List<Tam> tamsInRange);

        Task<int> GetNumberOfDaysWithReadings(int beaconId);

        // UI related settings
        Task SaveBeaconSetting<T>(int beaconId, string key, T value);
        Task<T> GetBeaconSettingOrDefault<T>(int beaconId, string key, T defaultValue);

        /// <summary>
        /// minVibrationValue is nullable, so statistics can be requested without a vibration floor.
        /// </summary>
        Task<StatisticsVO> GetBeaconStatistics(int beaconId, TrendLineEnum type, double? minVibrationValue);
        Task<BatteryStatusEnum> GetLastBeaconReadingBatteryLevelOrDefault(int beaconId, bool useConversions);

        /// <summary>
        /// The snapshot is read from the beacon again only when the last refresh is old enough.
        /// </summary>
        Task SaveSnapshotLastRefreshDateTimeUtc(BaseDevice beacon);
        Task<bool> ShouldRefreshSnapshot(BaseDevice beacon);

        /// <summary>
        /// The minimum for averaging is stored as a double for each beacon id.
        /// </summary>
        Task SaveMinimumValueForAveraging(int beaconId, double minimumValue);
        Task<double> GetMinimumValueForAveraging(int beaconId);
    }
}
