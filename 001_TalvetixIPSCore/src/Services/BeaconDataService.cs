using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ExpressMapper.Extensions;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Data;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Data;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Models.VO;
using Talvetix.IPS.Core.Models.VO.Graphs;
using Tam = Talvetix.IPS.Core.Models.Domain.Tam;
using BeaconAlarm = Talvetix.IPS.Core.Models.Domain.BeaconAlarm;

namespace Talvetix.IPS.Core.Services
{
    /// <summary>
    /// Database side of beacons. Beacons and readings are stored in base (US) units; what is read
    /// for display goes through IOutboundConversionService.
    /// </summary>
    public class BeaconDataService : IBeaconDataService
    {
        #region Constants

        private const string SnapshotLastRefreshKey = "SnapshotLastRefreshDateTimeUtc";
        private const string MinimumValueForAveragingKey = "MinimumValueForAveraging";

        /// <summary>
        /// A snapshot read less than this long ago is not read from the beacon again.
        /// </summary>
        private static readonly TimeSpan SnapshotRefreshInterval = TimeSpan.FromMinutes(15);

        private const string HourFormat = "yyyy-MM-dd HH";
        private const string DayFormat = "yyyy-MM-dd";
        private const string MonthFormat = "yyyy-MM";

        private const string DeleteReadingsOfBeacon = "DELETE FROM BeaconReading WHERE BeaconId = ?";
        private const string DeleteAlarmsOfBeacon = "DELETE FROM BeaconAlarm WHERE BeaconId = ?";
        private const string DeleteSettingsOfBeacon = "DELETE FROM BeaconSetting WHERE BeaconId = ?";
        private const string ResetSignalStatusOfTams = "UPDATE Tam SET SignalStatus = ?";

        #endregion

        #region Members

        private IGenericRepository _repository;
        private ISettingsService _settingsService;
        private IOutboundConversionService _conversionService;

        #endregion

        #region Constructors

        public BeaconDataService(IGenericRepository repository,
            ISettingsService settingsService,
            IOutboundConversionService conversionService)
        {
            _repository = repository;
            _settingsService = settingsService;
            _conversionService = conversionService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The list holds paired beacons and the unpaired Tams in range (signal other than None);
        /// the filter narrows that list.
        /// </summary>
        public async Task<List<DeviceSummaryVO>> GetDeviceSummaryList(DeviceListSummaryFilterEnum filter = DeviceListSummaryFilterEnum.FilterAll)
        {
            var devices = await _repository.QueryAsync<DeviceSummaryVO>(Queries.DeviceViewModel.DeviceListSummary);

            foreach (var device in devices)
            {
                device.Paired = device.BeaconId > 0;
            }

            Func<DeviceSummaryVO, bool> isListed;
            switch (filter)
            {
                case DeviceListSummaryFilterEnum.FilterAlarms:
                    isListed = d => d.Paired && d.AlarmStatus != AlarmStatusEnum.NoError;
                    break;
                case DeviceListSummaryFilterEnum.FilterInRange:
                    isListed = d => d.SignalStatus != SignalStatusEnum.None;
                    break;
                case DeviceListSummaryFilterEnum.FilterUnpaired:
                    isListed = d => !d.Paired && d.SignalStatus != SignalStatusEnum.None;
                    break;
                default:
                    isListed = d => d.Paired || d.SignalStatus != SignalStatusEnum.None;
                    break;
            }

            return devices.Where(isListed).ToList();
        }

        public async Task<int> PairBeacon(int tamId, BaseDevice baseDevice)
        {
            var beacon = baseDevice.ToData();
            // ToData lists the device's Tam as the beacon's current one; it is the Tam being paired.
            var tam = beacon.Tams.Single();
            tam.TamId = tamId;

            // The beacon is created with the refresh that paired it, so it is never newer than its
            // last update.
            beacon.CreateDateTime = beacon.UpdateDateTime;
            beacon.BeaconSnapshot.CreateDateTime = beacon.CreateDateTime;
            beacon.BeaconSnapshot.UpdateDateTime = beacon.UpdateDateTime;

            // Inserts the snapshot, the beacon and its pairing with the Tam.
            await _repository.InsertWithChildrenAsync(beacon);
            // The Tam row keeps its pairing code (serial number), signal and current flag.
            await _repository.UpdateAsync(tam);

            return beacon.BeaconId;
        }

        public async Task UnpairBeacon(BaseDevice baseDevice, bool removeBeacon)
        {
            await _repository.ExecuteAsync(Queries.Tams.DeletePairingForTam, baseDevice.Tam.TamId);

            if (!removeBeacon)
            {
                return;
            }

            var beacon = await _repository.SelectAsync<Beacon>(baseDevice.BeaconId);

            await _repository.ExecuteAsync(DeleteReadingsOfBeacon, baseDevice.BeaconId);
            await _repository.ExecuteAsync(DeleteAlarmsOfBeacon, baseDevice.BeaconId);
            await _repository.ExecuteAsync(DeleteSettingsOfBeacon, baseDevice.BeaconId);
            await _repository.DeleteIdsAsync<BeaconSnapshot>(new object[] { beacon.BeaconSnapshotId });
            await _repository.DeleteAsync(beacon);
        }

        public async Task<Tam> GetTamById(int tamId)
        {
            var tam = await _repository.SelectAsync<Models.Data.Tam>(tamId);

            return tam.Map<Models.Data.Tam, Tam>();
        }

        public async Task<BaseDevice> GetBeaconForTam(Tam tam)
        {
            var pairing = (await _repository.QueryAsync<BeaconTamPairingVO>(Queries.Tams.GetBeaconForTam, tam.TamId)).FirstOrDefault();
            if (pairing == null)
            {
                return null;
            }

            var beacon = await _repository.SelectAsync<Beacon>(pairing.BeaconId);

            switch (beacon.DeviceTypeId)
            {
                case DeviceTypeEnum.BeaconII:
                    return await GetBeaconIIById(beacon.BeaconId);
                case DeviceTypeEnum.Seal:
                    return await GetSealBeaconById(beacon.BeaconId);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The beacon comes back in the user's units, with UnitOfMeasure saying which.
        /// </summary>
        public Task<BeaconII> GetBeaconIIById(int beaconId)
        {
            return GetBeaconById<BeaconII>(beaconId);
        }

        public Task<SealBeacon> GetSealBeaconById(int beaconId)
        {
            return GetBeaconById<SealBeacon>(beaconId);
        }

        public Task SaveBeacon(BeaconII beacon)
        {
            return SaveBeacon((BaseDevice)beacon);
        }

        public Task SaveBeacon(SealBeacon beacon)
        {
            return SaveBeacon((BaseDevice)beacon);
        }

        /// <summary>
        /// The device must be in base units. Its snapshot takes the device's UpdateDateTime, which
        /// the lists show as the last reading.
        /// </summary>
        public async Task SaveBeacon(BaseDevice beacon)
        {
            var data = beacon.ToData();
            data.BeaconSnapshot.UpdateDateTime = data.UpdateDateTime;

            await _repository.UpdateWithChildrenAsync(data);
            await _repository.UpdateAsync(data.BeaconSnapshot);
            await _repository.UpdateAsync(data.Tams.Single());
        }

        /// <summary>
        /// An alarm already stored (same beacon, type, value and time) is not stored again.
        /// </summary>
        public async Task SaveBeaconAlarm(BeaconAlarm alarm)
        {
            var stored = await _repository.SelectAsync<Models.Data.BeaconAlarm>(a =>
                a.BeaconId == alarm.BeaconId
                && a.AlarmType == alarm.AlarmType
                && a.AlarmValue == alarm.AlarmValue
                && a.AlarmTime == alarm.AlarmTime);

            if (stored.Count > 0)
            {
                return;
            }

            await _repository.InsertAsync(new Models.Data.BeaconAlarm
            {
                BeaconId = alarm.BeaconId,
                AlarmType = alarm.AlarmType,
                AlarmValue = alarm.AlarmValue,
                AlarmTime = alarm.AlarmTime,
                CreateDateTime = alarm.CreateDateTime
            });
        }

        /// <summary>
        /// All removes every stored alarm; SevenDays and ThirtyDays remove the alarms older than
        /// that many days. Either way the alarms of every beacon.
        /// </summary>
        public async Task DeleteBeaconAlarms(AlarmDeleteEnum deleteAction)
        {
            if (deleteAction == AlarmDeleteEnum.All)
            {
                await _repository.DeleteAllAsync<Models.Data.BeaconAlarm>();
                return;
            }

            await _repository.ExecuteAsync(Queries.BeaconAlarms.DeleteAlarms, DateTime.UtcNow.AddDays(-(int)deleteAction));
        }

        public async Task UpdateSignalStatus(int tamId, SignalStatusEnum signalStatus)
        {
            await _repository.ExecuteAsync(Queries.Tams.UpdateSignalStatusForTam, signalStatus, tamId);
        }

        /// <summary>
        /// The staged table holds only this download; readings already stored for the beacon are
        /// skipped, and the number of readings added is returned.
        /// </summary>
        public async Task<int> UpdateBeaconReadings(BaseDevice beacon, List<StagedBeaconReading> stagedReadings)
        {
            var now = DateTime.UtcNow;
            foreach (var reading in stagedReadings)
            {
                reading.BeaconId = beacon.BeaconId;
                reading.CreateDateTime = now;
                reading.UpdateDateTime = now;
            }

            await _repository.DeleteAllAsync<StagedBeaconReading>();
            await _repository.InsertAllAsync(stagedReadings);

            return await _repository.ExecuteAsync(Queries.BeaconReadingQueries.InsertNewReadingsFromStagedReadings, beacon.BeaconId);
        }

        /// <summary>
        /// Newest first.
        /// </summary>
        public async Task<List<BeaconAlarm>> GetBeaconAlarms(int beaconId)
        {
            var alarms = await _repository.SelectAsync<Models.Data.BeaconAlarm>(a => a.BeaconId == beaconId);

            return alarms.OrderByDescending(a => a.AlarmTime).ToList().ToDomain();
        }

        public async Task<BeaconIIReading> GetLastBeaconReadingOrDefault(int beaconId, bool useConversions)
        {
            var readings = await _repository.QueryAsync<BeaconReading>(Queries.BeaconReadingQueries.LastReading, beaconId);

            return (await ToDomainReadings<BeaconIIReading>(readings, useConversions)).FirstOrDefault();
        }

        public async Task<SealBeaconReading> GetLastSealBeaconReadingOrDefault(int beaconId, bool useConversions)
        {
            var readings = await _repository.QueryAsync<BeaconReading>(Queries.BeaconReadingQueries.LastReading, beaconId);

            return (await ToDomainReadings<SealBeaconReading>(readings, useConversions)).FirstOrDefault();
        }

        /// <summary>
        /// Oldest first.
        /// </summary>
        public async Task<List<BeaconIIReading>> GetBeaconIIReadings(int beaconId, bool useConversions)
        {
            var readings = await _repository.SelectAsync<BeaconReading>(r => r.BeaconId == beaconId);

            return await ToDomainReadings<BeaconIIReading>(readings.OrderBy(r => r.ReadingTimestamp).ToList(), useConversions);
        }

        public async Task<List<SealBeaconReading>> GetSealBeaconReadings(int beaconId, bool useConversions)
        {
            var readings = await _repository.SelectAsync<BeaconReading>(r => r.BeaconId == beaconId);

            return await ToDomainReadings<SealBeaconReading>(readings.OrderBy(r => r.ReadingTimestamp).ToList(), useConversions);
        }

        /// <summary>
        /// Every reading of the beacon, grouped as the timeframe says; the graph pages through
        /// them.
        /// </summary>
        public Task<List<BeaconIIReadingVO>> GetBeaconIITrendReadings(int beaconId, TimeframeEnum timeframe)
        {
            return GetBeaconIITrendReadings(beaconId, timeframe, DateTime.MinValue, DateTime.MaxValue);
        }

        public async Task<List<BeaconIIReadingVO>> GetBeaconIITrendReadings(int beaconId, TimeframeEnum timeframe, DateTime startDateTime, DateTime endDateTime)
        {
            var readings = await GetTrendReadings<BeaconIIReadingVO>(beaconId, timeframe, startDateTime, endDateTime,
                Queries.BeaconIIReading.ReadingGroupByHour,
                Queries.BeaconIIReading.ReadingGroupByDay,
                Queries.BeaconIIReading.ReadingGroupByMonth);

            return _conversionService.ConvertBeaconReadings(readings);
        }

        public Task<List<SealBeaconReadingVO>> GetSealBeaconTrendReadings(int beaconId, TimeframeEnum timeframe)
        {
            return GetSealBeaconTrendReadings(beaconId, timeframe, DateTime.MinValue, DateTime.MaxValue);
        }

        public async Task<List<SealBeaconReadingVO>> GetSealBeaconTrendReadings(int beaconId, TimeframeEnum timeframe, DateTime startDateTime, DateTime endDateTime)
        {
            var readings = await GetTrendReadings<SealBeaconReadingVO>(beaconId, timeframe, startDateTime, endDateTime,
                Queries.SealBeaconReading.ReadingGroupByHour,
                Queries.SealBeaconReading.ReadingGroupByDay,
                Queries.SealBeaconReading.ReadingGroupByMonth);

            return _conversionService.ConvertBeaconReadings(readings);
        }

        /// <summary>
        /// Whole local days since the day of the last stored reading (0 for today); with no
        /// readings, the reading days setting.
        /// </summary>
        public async Task<int> GetLastBeaconReadingDay(int beaconId)
        {
            var reading = (await _repository.QueryAsync<BeaconReading>(Queries.BeaconReadingQueries.LastReading, beaconId)).FirstOrDefault();
            if (reading == null)
            {
                return _settingsService.ReadingDays;
            }

            var lastReadingDay = reading.ReadingTimestamp.FromUnixTime().ToLocalTime().Date;

            return Math.Max(0, (DateTime.Today - lastReadingDay).Days);
        }

        /// <summary>
        /// Marks every Tam out of range.
        /// </summary>
        public async Task ResetTams()
        {
            await _repository.ExecuteAsync(ResetSignalStatusOfTams, SignalStatusEnum.None);
        }

        /// <summary>
        /// Stores the Tams in range (matched on RadioId) and marks the others out of range. The
        /// Tams returned, with their TamId, are the new ones: not stored before, or out of range
        /// until now.
        /// </summary>
        public async Task<List<Tam>> RefreshTams(List<Tam> tamsInRange)
        {
            var storedTams = (await _repository.SelectAllAsync<Models.Data.Tam>()).ToList();
            var inRangeIds = new HashSet<int>();
            var newTams = new List<Tam>();

            foreach (var tam in tamsInRange)
            {
                var stored = storedTams.FirstOrDefault(t => t.RadioId == tam.RadioId);
                if (stored == null)
                {
                    stored = tam.Map<Tam, Models.Data.Tam>();
                    await _repository.InsertAsync(stored);
                    storedTams.Add(stored);
                    newTams.Add(tam);
                }
                else
                {
                    if (stored.SignalStatus == SignalStatusEnum.None && !inRangeIds.Contains(stored.TamId))
                    {
                        newTams.Add(tam);
                    }

                    stored.SignalStatus = tam.SignalStatus;
                    stored.MACAddress = tam.MACAddress;
                    stored.DeviceType = tam.DeviceType;
                    stored.UpdateDateTime = tam.UpdateDateTime;
                    await _repository.UpdateAsync(stored);
                }

                tam.TamId = stored.TamId;
                inRangeIds.Add(stored.TamId);
            }

            foreach (var stored in storedTams.Where(t => !inRangeIds.Contains(t.TamId) && t.SignalStatus != SignalStatusEnum.None))
            {
                await UpdateSignalStatus(stored.TamId, SignalStatusEnum.None);
            }

            return newTams;
        }

        public async Task<int> GetNumberOfDaysWithReadings(int beaconId)
        {
            return await _repository.ExecuteScalarAsync<int>(Queries.BeaconReadingQueries.NumberOfDaysWithReadings, beaconId);
        }

        /// <summary>
        /// The value is stored as invariant text.
        /// </summary>
        public async Task SaveBeaconSetting<T>(int beaconId, string key, T value)
        {
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            var setting = (await _repository.QueryAsync<BeaconSetting>(Queries.BeaconSettings.GetSetting, beaconId, key)).FirstOrDefault();

            if (setting == null)
            {
                await _repository.InsertAsync(new BeaconSetting
                {
                    BeaconId = beaconId,
                    Key = key,
                    Value = text
                });
            }
            else
            {
                setting.Value = text;
                await _repository.UpdateAsync(setting);
            }
        }

        public async Task<T> GetBeaconSettingOrDefault<T>(int beaconId, string key, T defaultValue)
        {
            var setting = (await _repository.QueryAsync<BeaconSetting>(Queries.BeaconSettings.GetSetting, beaconId, key)).FirstOrDefault();
            if (setting == null)
            {
                return defaultValue;
            }

            return (T)Convert.ChangeType(setting.Value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Minimum and maximum cover every reading of the beacon; a vibration average leaves out
        /// readings below minVibrationValue. Null when the beacon has no readings, so the caller
        /// falls back to the snapshot. Values come back in the user's units.
        /// </summary>
        public async Task<StatisticsVO> GetBeaconStatistics(int beaconId, TrendLineEnum type, double? minVibrationValue)
        {
            string averageQuery;
            string minMaxQuery;
            switch (type)
            {
                case TrendLineEnum.XAxis:
                    averageQuery = Queries.Statistics.XAxisAvg;
                    minMaxQuery = Queries.Statistics.XAxisMinMax;
                    break;
                case TrendLineEnum.YAxis:
                    averageQuery = Queries.Statistics.YAxisAvg;
                    minMaxQuery = Queries.Statistics.YAxisMinMax;
                    break;
                case TrendLineEnum.ZAxis:
                    averageQuery = Queries.Statistics.ZAxisAvg;
                    minMaxQuery = Queries.Statistics.ZAxisMinMax;
                    break;
                case TrendLineEnum.Temperature:
                    averageQuery = Queries.Statistics.TemperatureAvg;
                    minMaxQuery = Queries.Statistics.TemperatureMinMax;
                    break;
                default:
                    averageQuery = Queries.Statistics.PressureAvg;
                    minMaxQuery = Queries.Statistics.PressureMinMax;
                    break;
            }

            var minMax = (await _repository.QueryAsync<StatisticsResult>(minMaxQuery, beaconId)).Single();
            if (minMax.Count == 0)
            {
                return null;
            }

            // Only the vibration averages take the floor; vibration is never below 0, so with no
            // floor every reading counts.
            var isVibration = type == TrendLineEnum.XAxis || type == TrendLineEnum.YAxis || type == TrendLineEnum.ZAxis;
            var average = isVibration
                ? (await _repository.QueryAsync<StatisticsResult>(averageQuery, beaconId, minVibrationValue ?? 0)).Single()
                : (await _repository.QueryAsync<StatisticsResult>(averageQuery, beaconId)).Single();

            var statistics = new StatisticsVO
            {
                TrendLine = type,
                Count = minMax.Count,
                Average = average.Average ?? 0,
                Minimum = minMax.Minimum ?? 0,
                Maximum = minMax.Maximum ?? 0
            };

            return await _conversionService.ConvertBeaconStatistics(statistics);
        }

        /// <summary>
        /// From the battery voltage of the last stored reading, which needs no unit conversion; NA
        /// when the beacon has no readings.
        /// </summary>
        public async Task<BatteryStatusEnum> GetLastBeaconReadingBatteryLevelOrDefault(int beaconId, bool useConversions)
        {
            var reading = (await _repository.QueryAsync<BeaconReading>(Queries.BeaconReadingQueries.LastReading, beaconId)).FirstOrDefault();
            if (reading == null)
            {
                return BatteryStatusEnum.NA;
            }

            return reading.Battery.ToBatteryStatus();
        }

        public async Task SaveSnapshotLastRefreshDateTimeUtc(BaseDevice beacon)
        {
            await SaveBeaconSetting(beacon.BeaconId, SnapshotLastRefreshKey, DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// True when the snapshot was never read (as for a beacon being paired) or was read
        /// SnapshotRefreshInterval or longer ago.
        /// </summary>
        public async Task<bool> ShouldRefreshSnapshot(BaseDevice beacon)
        {
            var ticks = await GetBeaconSettingOrDefault(beacon.BeaconId, SnapshotLastRefreshKey, 0L);

            return DateTime.UtcNow - new DateTime(ticks, DateTimeKind.Utc) >= SnapshotRefreshInterval;
        }

        public async Task SaveMinimumValueForAveraging(int beaconId, double minimumValue)
        {
            await SaveBeaconSetting(beaconId, MinimumValueForAveragingKey, minimumValue);
        }

        public async Task<double> GetMinimumValueForAveraging(int beaconId)
        {
            return await GetBeaconSettingOrDefault(beaconId, MinimumValueForAveragingKey, AppConfiguration.DeviceDefaults.DefaultMinimumVibrationValue);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The beacon row with its snapshot, device type and Tams, converted to the user's units.
        /// </summary>
        private async Task<Beacon> GetConvertedBeacon(int beaconId)
        {
            var beacon = await _repository.SelectWithChildrenAsync<Beacon>(beaconId);
            if (beacon == null)
            {
                return null;
            }

            return await _conversionService.ConvertBeacon(beacon);
        }

        private async Task<List<T>> ToDomainReadings<T>(List<BeaconReading> readings, bool useConversions) where T : BaseReading
        {
            if (useConversions)
            {
                readings = await _conversionService.ConvertBeaconReadings(readings);
            }

            return readings.ToDomain<T>();
        }

        /// <summary>
        /// Day groups by hour, Week and Month by day, All by month; Custom by hour up to
        /// AppConfiguration.Graph.CustomDaysThreshold days, by day beyond. The bounds are local
        /// times, as the queries compare local times.
        /// </summary>
        private async Task<T> GetBeaconById<T>(int beaconId) where T : BaseDevice
        {
            var beacon = await GetConvertedBeacon(beaconId);
            if (beacon == null)
            {
                return null;
            }

            var result = beacon.Map<Beacon, T>();
            result.Tam = beacon.Tams.Current();

            return result;
        }

        private Task<List<T>> GetTrendReadings<T>(int beaconId, TimeframeEnum timeframe, DateTime startDateTime, DateTime endDateTime,
            string groupByHour, string groupByDay, string groupByMonth) where T : class
        {
            var query = groupByDay;
            var format = DayFormat;

            if (timeframe == TimeframeEnum.Day
                || (timeframe == TimeframeEnum.Custom && (endDateTime - startDateTime).TotalDays <= AppConfiguration.Graph.CustomDaysThreshold))
            {
                query = groupByHour;
                format = HourFormat;
            }
            else if (timeframe == TimeframeEnum.All)
            {
                query = groupByMonth;
                format = MonthFormat;
            }

            return _repository.QueryAsync<T>(query,
                beaconId,
                startDateTime.ToString(format, CultureInfo.InvariantCulture),
                endDateTime.ToString(format, CultureInfo.InvariantCulture));
        }

        #endregion

        #region Query Results

        /// <summary>
        /// The row of a Queries.Statistics query; the aggregates are NULL when no reading matches.
        /// </summary>
        private class StatisticsResult
        {
            public int Count { get; set; }
            public double? Average { get; set; }
            public double? Minimum { get; set; }
            public double? Maximum { get; set; }
        }

        #endregion
    }
}
