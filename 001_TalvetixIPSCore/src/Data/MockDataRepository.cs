/*
 * Rebuilds the local database with generated sample data through IGenericRepository.
 * InitializeMockData stores the three counts in fields that the private insert methods read. It
 * then drops all nine tables, recreates them and fills them in a fixed order: device types,
 * beacons, tams, pairings, snapshots, readings run from embedded SQL resources, and alarms. A tam
 * count of zero stops after the device types and skips the final edits. Those edits reload the
 * tams with their beacons, give one paired Beacon II the fixed IPS serial and tag, and turn a
 * second one into an acceleration device with fixed axis readings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Models.Data;
using Talvetix.IPS.Core.Utilities;

namespace Talvetix.IPS.Core.Data
{
    public class MockDataRepository : IMockDataRepository
    {
        #region Constants

        /// <summary>
        /// Display names written onto the two DeviceType rows.
        /// </summary>
        private const string BEACON_II_NAME = "Beacon 2";
        private const string SEAL_BEACON_NAME = "Beacon Pulse";
        /// <summary>
        /// Serial and tag given to the first paired Beacon II by SetIPSData; SetAccelerationData
        /// uses this serial to skip that beacon.
        /// </summary>
        private const string IPSSerialNumber = "105-13040018";
        private const string IPSTagName = "PB 503 C";

        /// <summary>
        /// Serial and tag given to the Beacon II chosen by SetAccelerationData.
        /// </summary>
        private const string BeaconIIWithAccelerationSerialNumber = "BIISerialAccel";
        private const string BeaconIIWithAccelerationTagName = "BIITagAccel";

        #endregion

        #region Members

        /// <summary>
        /// Used for every drop, create, insert, select and update in this class.
        /// </summary>
        private readonly IGenericRepository _repository;

        /// <summary>
        /// Counts read by the insert methods; InitializeMockData overwrites all three before any
        /// insert runs.
        /// </summary>
        private int _tamQuantity = 205;
        private int _beaconPairedQuantity = 200;
        private int _beaconAlarmQuantity = 15;

        #endregion

        #region Constructors

        public MockDataRepository(IGenericRepository repository)
        {
            _repository = repository;
        }

        #endregion

        #region IMockDataRepository

        /// <summary>
        /// Order matters: tables must exist before inserts, and the final edits need the inserted
        /// pairings and readings. The interface declares no defaults, so calls through
        /// IMockDataRepository must pass all three counts. Example: the defaults give 205 tams, 200
        /// beacons and 15 alarms per beacon.
        /// </summary>
        public async Task InitializeMockData(int tamQuantity = 205, int beaconPairedQuantity = 200, int beaconAlarmQuantity = 15)
        {
            _tamQuantity = tamQuantity;
            _beaconPairedQuantity = beaconPairedQuantity;
            _beaconAlarmQuantity = beaconAlarmQuantity;

            // Each of these runs its nine table operations concurrently, and the await waits for
            // all of them.
            await DropTables();
            await CreateTables();
            await InsertAll();

            // With no tams, nothing was inserted beyond device types, so the IPS and acceleration
            // edits are skipped.
            if (_tamQuantity == 0)
                return;

            // SetAccelerationData must follow this call, because it excludes the beacon whose
            // serial SetIPSData assigns, so the two steps edit different beacons.
            await SetIPSData();
            await SetAccelerationData();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Starts all nine drops at once; the returned task completes when every drop has finished
        /// and faults if any of them fails.
        /// </summary>
        private Task DropTables()
        {
            return Task.WhenAll(_repository.DropTableAsync<BeaconReading>(),
                                _repository.DropTableAsync<StagedBeaconReading>(),
                                _repository.DropTableAsync<BeaconSnapshot>(),
                                _repository.DropTableAsync<BeaconTamPairing>(),
                                _repository.DropTableAsync<DeviceType>(),
                                _repository.DropTableAsync<Tam>(),
                                _repository.DropTableAsync<Beacon>(),
                                _repository.DropTableAsync<BeaconAlarm>(),
                                _repository.DropTableAsync<BeaconSetting>()
                                );
        }

        /// <summary>
        /// Creates the same nine tables that DropTables removes, again all at once.
        /// </summary>
        private Task CreateTables()
        {
            return Task.WhenAll(_repository.CreateTableAsync<BeaconReading>(),
                                _repository.CreateTableAsync<StagedBeaconReading>(),
                                _repository.CreateTableAsync<BeaconSnapshot>(),
                                _repository.CreateTableAsync<BeaconTamPairing>(),
                                _repository.CreateTableAsync<DeviceType>(),
                                _repository.CreateTableAsync<Tam>(),
                                _repository.CreateTableAsync<Beacon>(),
                                _repository.CreateTableAsync<BeaconAlarm>(),
                                _repository.CreateTableAsync<BeaconSetting>()
                                );
        }

        /// <summary>
        /// Device types are always inserted; every other table is filled only when tamQuantity is
        /// nonzero. Readings and alarms select beacons back from the database, so InsertBeacons
        /// must run before them.
        /// </summary>
        private async Task InsertAll()
        {
            await InsertDeviceTypes();

            if (_tamQuantity == 0)
                return;

            await InsertBeacons();
            await InsertTams();
            await InsertBeaconTamPairings();
            await InsertSnapshots();
            await InsertBeaconIIReadings();
            await InsertSealBeaconReadings();
            await InsertBeaconAlarms();
        }

        /// <summary>
        /// Builds two rows, Beacon II and Seal, with identical temperature, vibration, pressure and
        /// read interval limits from AppConfiguration.DeviceDefaults; only the id, name and short
        /// name differ.
        /// </summary>
        private Task InsertDeviceTypes()
        {
            var deviceTypes = new List<DeviceType>
            {
                new DeviceType
                {
                    DeviceTypeId = DeviceTypeEnum.BeaconII,
                    DeviceTypeName = BEACON_II_NAME,
                    DeviceTypeShortName = "B",
                    TemperatureDefaultValue = AppConfiguration.DeviceDefaults.DefaultTemperature,
                    TemperatureLowValue = AppConfiguration.DeviceDefaults.DefaultLowTemperature,
                    TemperatureHighValue = AppConfiguration.DeviceDefaults.DefaultHighTemperature,
                    VibrationDefaultValue = AppConfiguration.DeviceDefaults.DefaultVibration,
                    VibrationLowValue = AppConfiguration.DeviceDefaults.DefaultLowVibration,
                    VibrationHighValue = AppConfiguration.DeviceDefaults.DefaultHighVibration,
                    PressureDefaultValue = AppConfiguration.DeviceDefaults.DefaultPressure,
                    PressureLowValue = AppConfiguration.DeviceDefaults.DefaultLowPressure,
                    PressureHighValue = AppConfiguration.DeviceDefaults.DefaultHighPressure,
                    ReadIntervalDefaultValue = AppConfiguration.DeviceDefaults.DefaultReadInterval,
                    ReadIntervalLowValue = AppConfiguration.DeviceDefaults.DefaultLowReadInterval,
                    ReadIntervalHighValue = AppConfiguration.DeviceDefaults.DefaultHighReadInterval
                },
                new DeviceType
                {
                    DeviceTypeId = DeviceTypeEnum.Seal,
                    DeviceTypeName = SEAL_BEACON_NAME,
                    DeviceTypeShortName = "BP",
                    TemperatureDefaultValue = AppConfiguration.DeviceDefaults.DefaultTemperature,
                    TemperatureLowValue = AppConfiguration.DeviceDefaults.DefaultLowTemperature,
                    TemperatureHighValue = AppConfiguration.DeviceDefaults.DefaultHighTemperature,
                    VibrationDefaultValue = AppConfiguration.DeviceDefaults.DefaultVibration,
                    VibrationLowValue = AppConfiguration.DeviceDefaults.DefaultLowVibration,
                    VibrationHighValue = AppConfiguration.DeviceDefaults.DefaultHighVibration,
                    PressureDefaultValue = AppConfiguration.DeviceDefaults.DefaultPressure,
                    PressureLowValue = AppConfiguration.DeviceDefaults.DefaultLowPressure,
                    PressureHighValue = AppConfiguration.DeviceDefaults.DefaultHighPressure,
                    ReadIntervalDefaultValue = AppConfiguration.DeviceDefaults.DefaultReadInterval,
                    ReadIntervalLowValue = AppConfiguration.DeviceDefaults.DefaultLowReadInterval,
                    ReadIntervalHighValue = AppConfiguration.DeviceDefaults.DefaultHighReadInterval
                }
            };

            return _repository.InsertAllAsync(deviceTypes);
        }

        /// <summary>
        /// Beacons 1 and 2 are fixed as one Beacon II and one Seal, so both types are present even
        /// if beaconPairedQuantity is below 2. Ids 3 through beaconPairedQuantity get a type drawn
        /// from the same two. Each beacon's snapshot id equals its beacon id.
        /// </summary>
        private Task InsertBeacons()
        {
            var devices = new List<Beacon>();

            var beacon = Beacon.CreateBeacon(DeviceTypeEnum.BeaconII);
            beacon.BeaconId = 1;
            beacon.BeaconSnapshotId = 1;
            // The "000" format pads to three digits, so id 1 becomes P001 and id 7 becomes P007;
            // ids above 999 print in full.
            beacon.TagName = $"P{1.ToString("000")}";
            beacon.SerialNumber = $"S{1.ToString("00000")}";
            // Every beacon gets the same seven-minute clock difference.
            beacon.ClockTimeDifference = TimeSpan.FromMinutes(7);
            beacon.CreateDateTime = DateTime.UtcNow;
            beacon.UpdateDateTime = DateTime.UtcNow;
            devices.Add(beacon);

            beacon = Beacon.CreateBeacon(DeviceTypeEnum.Seal);
            beacon.BeaconId = 2;
            beacon.BeaconSnapshotId = 2;
            beacon.TagName = $"P{2.ToString("000")}";
            beacon.SerialNumber = $"S{2.ToString("00000")}";
            beacon.ClockTimeDifference = TimeSpan.FromMinutes(7);
            beacon.CreateDateTime = DateTime.UtcNow;
            beacon.UpdateDateTime = DateTime.UtcNow;
            devices.Add(beacon);

            // Unknown is left out of the candidates passed to RandomGenerator.In.
            int[] allowedDeviceTypes = { (int)DeviceTypeEnum.BeaconII, (int)DeviceTypeEnum.Seal };
            for (var i = 3; i <= _beaconPairedQuantity; i++)
            {
                DateTime dateTime = DateTime.Now;
                beacon = Beacon.CreateBeacon(RandomGenerator.In<DeviceTypeEnum>(allowedDeviceTypes));
                beacon.BeaconId = i;
                beacon.BeaconSnapshotId = i;
                beacon.TagName = $"P{i.ToString("000")}";
                beacon.SerialNumber = $"S{i.ToString("00000")}";
                beacon.ClockTimeDifference = TimeSpan.FromMinutes(7);
                beacon.CreateDateTime = dateTime;
                beacon.UpdateDateTime = dateTime;
                devices.Add(beacon);
            }

            return _repository.InsertAllAsync(devices);
        }

        /// <summary>
        /// Creates tamQuantity tams, each with a new GUID string as radio id, a random signal
        /// status and type Beacon II. No tam id is set here, while InsertBeaconTamPairings uses
        /// TamId values 1 through beaconPairedQuantity.
        /// </summary>
        private Task InsertTams()
        {
            var tams = new List<Tam>();

            for (var i = 1; i <= _tamQuantity; i++)
            {
                DateTime dateTime = DateTime.Now;
                Tam tam = new Tam
                {
                    RadioId = Guid.NewGuid().ToString(),
                    SerialNumber = $"S{i.ToString("00000")}",
                    SignalStatus = RandomGenerator.Of<SignalStatusEnum>(),
                    MACAddress = "00:00:00:00:00:00",
                    DeviceType = DeviceTypeEnum.BeaconII,
                    CreateDateTime = dateTime,
                    UpdateDateTime = dateTime,
                    IsCurrent = true
                };

                tams.Add(tam);
            }

            return _repository.InsertAllAsync(tams);
        }

        /// <summary>
        /// Pairs beacon i with tam i, one to one, for i from 1 to beaconPairedQuantity. With the
        /// defaults, pairings cover 200 of the 205 tams. Pairings reach tam id
        /// beaconPairedQuantity, while only tamQuantity tams are inserted.
        /// </summary>
        private Task InsertBeaconTamPairings()
        {
            var beaconTams = new List<BeaconTamPairing>();

            for (var i = 1; i <= _beaconPairedQuantity; i++)
            {
                BeaconTamPairing beaconTam = new BeaconTamPairing
                {
                    BeaconId = i,
                    TamId = i
                };

                beaconTams.Add(beaconTam);
            }

            return _repository.InsertAllAsync(beaconTams);
        }

        /// <summary>
        /// Adds one snapshot per paired beacon with random alarm status, battery status and runtime
        /// hours from RandomGenerator.Range(1, 200). No id is set, while beacons point at snapshot
        /// ids 1 through beaconPairedQuantity.
        /// </summary>
        private Task InsertSnapshots()
        {
            var snapshots = new List<BeaconSnapshot>();

            for (int i = 1; i <= _beaconPairedQuantity; i++)
            {
                DateTime dateTime = DateTime.Now;

                var snapshot = new BeaconSnapshot
                {
                    AlarmStatus = RandomGenerator.Of<AlarmStatusEnum>(),
                    BatteryStatus = RandomGenerator.Of<BatteryStatusEnum>(),
                    RuntimeHours = RandomGenerator.Range(1, 200),
                    CreateDateTime = dateTime,
                    UpdateDateTime = dateTime
                };

                snapshots.Add(snapshot);
            }

            return _repository.InsertAllAsync(snapshots);
        }

        /// <summary>
        /// Reads back every beacon, adds beaconAlarmQuantity alarms to each and inserts them all in
        /// one call. Example: 200 beacons with 15 alarms each gives 3000 rows. Beacon II draws from
        /// temperature and the three axis vibrations, and any other type draws from temperature,
        /// vibration, presence and pressure.
        /// </summary>
        private async Task InsertBeaconAlarms()
        {
            var beacons = await _repository.SelectAllAsync<Beacon>();
            var beaconAlarms = new List<BeaconAlarm>();

            int[] beaconIIAlarms = { (int)AlarmTypeEnum.Temperature, (int)AlarmTypeEnum.XAxisVibration, (int)AlarmTypeEnum.YAxisVibration, (int)AlarmTypeEnum.ZAxisVibration };
            int[] sealAlarms = { (int)AlarmTypeEnum.Temperature, (int)AlarmTypeEnum.Vibration, (int)AlarmTypeEnum.PresenceDetected, (int)AlarmTypeEnum.Pressure };

            foreach (Beacon beacon in beacons)
            {
                // Taken once per beacon, so all of that beacon's alarm times share the same upper
                // bound.
                DateTime now = DateTime.Now;
                for (var i = 0; i < _beaconAlarmQuantity; i++)
                {
                    // A random day offset from RandomGenerator.Range(1d, 30d) sets how far back
                    // the time window starts, and the window ends at now.
                    DateTime dateTime = RandomGenerator.Range(now.AddDays(-1 * RandomGenerator.Range(1d, 30d)), now);
                    
                    // Any device type other than BeaconII gets the seal list.
                    AlarmTypeEnum alarmType = RandomGenerator.In<AlarmTypeEnum>(beacon.DeviceTypeId == DeviceTypeEnum.BeaconII ? beaconIIAlarms : sealAlarms);
                    var beaconAlarm = new BeaconAlarm
                    {
                        BeaconId = beacon.BeaconId,
                        AlarmType = alarmType,
                        AlarmValue = GetThreshold(beacon.DeviceTypeId, alarmType),
                        AlarmTime = dateTime,
                        CreateDateTime =dateTime
                    };

                    beaconAlarms.Add(beaconAlarm);
                }
            }

            await _repository.InsertAllAsync(beaconAlarms);
        }

        /// <summary>
        /// Picks the alarm value by alarm type: pressure from Range(180, 300), any vibration from
        /// Range(0.5, 1.0), temperature from Range(185, 200), and a fixed 1 for presence. Types not
        /// listed keep 0.
        /// </summary>
        double GetThreshold(DeviceTypeEnum deviceType, AlarmTypeEnum alarmType)
        {
            double threshold = 0;
            switch(alarmType)
            {
                case AlarmTypeEnum.Pressure:
                    threshold = RandomGenerator.Range(180, 300);
                    break;
                case AlarmTypeEnum.Vibration:
                case AlarmTypeEnum.XAxisVibration:
                case AlarmTypeEnum.YAxisVibration:
                case AlarmTypeEnum.ZAxisVibration:
                    threshold = RandomGenerator.Range(0.5, 1.0);
                    break;
                case AlarmTypeEnum.Temperature:
                    threshold = RandomGenerator.Range(185, 200);
                    break;
                case AlarmTypeEnum.PresenceDetected:
                    threshold = 1;
                    break;
            }

            return threshold;
        }

        /// <summary>
        /// Runs every line of the embedded BeaconIIReadings.txt resource as a SQL statement, once
        /// for each Beacon II, with the beacon id as the only argument. The stream is reopened for
        /// each beacon because the previous reader has read it to the end and disposed it. Example:
        /// 100 Beacon II devices and a 50-line file give 5000 statements, each awaited in turn.
        /// </summary>
        private async Task InsertBeaconIIReadings()
        {
            // The resource is looked up in the assembly that holds GenericRepository, so the file
            // must be embedded there under this exact name.
            Assembly assembly = typeof(GenericRepository).GetTypeInfo().Assembly;
            string resourceName = "Talvetix.IPS.Core.Data.Files.BeaconIIReadings.txt";
            string line = string.Empty;

            var beaconIIs = (await _repository.SelectAsync<Beacon>(b => b.DeviceTypeId == DeviceTypeEnum.BeaconII)).ToList();

            foreach (Beacon beacon in beaconIIs)
            {
                Stream stream = assembly.GetManifestResourceStream(resourceName);
                using (var reader = new StreamReader(stream))
                {
                    // Peek returns -1 at the end of the stream, which ends the loop.
                    while (reader.Peek() >= 0)
                    {
                        line = await reader.ReadLineAsync();
                        await _repository.ExecuteAsync(line, beacon.BeaconId);
                    }
                }
            }
        }

        /// <summary>
        /// Works line by line like InsertBeaconIIReadings, using SealBeaconReadings.txt and only
        /// Seal beacons.
        /// </summary>
        private async Task InsertSealBeaconReadings()
        {
            Assembly assembly = typeof(GenericRepository).GetTypeInfo().Assembly;
            string resourceName = "Talvetix.IPS.Core.Data.Files.SealBeaconReadings.txt";
            string line = string.Empty;

            var sealBeacons = (await _repository.SelectAsync<Beacon>(b => b.DeviceTypeId == DeviceTypeEnum.Seal)).ToList();

            foreach (Beacon beacon in sealBeacons)
            {
                Stream stream = assembly.GetManifestResourceStream(resourceName);
                using (var reader = new StreamReader(stream))
                {
                    while (reader.Peek() >= 0)
                    {
                        line = await reader.ReadLineAsync();
                        await _repository.ExecuteAsync(line, beacon.BeaconId);
                    }
                }
            }
        }

        /// <summary>
        /// Loads all tams with their beacons and takes the first beacon of each tam that has any.
        /// The first Beacon II among these gets the fixed IPS serial and tag, and the update is
        /// saved.
        /// </summary>
        private async Task SetIPSData()
        {
            // Identify all paired beacons
            var tams = _repository.SelectAllWithChildrenAsync<Tam>().Result.ToList();
            // Only each tam's first beacon counts, so the order of the tams decides which Beacon
            // II is chosen.
            var pairedBeacons = tams.Where(o => o.Beacons.Count > 0).Select(b => b.Beacons.First()).ToList();
            var beaconII = pairedBeacons.Where(o => o.DeviceTypeId == DeviceTypeEnum.BeaconII).FirstOrDefault();

            // Assign IPS serial
            if(beaconII != null)
            {
                beaconII.SerialNumber = IPSSerialNumber;
                beaconII.TagName = IPSTagName;
            }

            await _repository.UpdateAsync(beaconII);
        }
        /// <summary>
        /// Repeats the paired-beacon lookup, skips the beacon that SetIPSData renamed, and makes
        /// the next Beacon II an acceleration device with X, Y and Z thresholds of 8, 9 and 10. Its
        /// stored readings are then rewritten one by one with X, Y and Z vibration of 2, 3 and 4.
        /// Nothing changes when no second paired Beacon II exists.
        /// </summary>
        private async Task SetAccelerationData()
        {
            var tams = _repository.SelectAllWithChildrenAsync<Tam>().Result.ToList();
            var pairedBeacons = tams.Where(o => o.Beacons.Count > 0).Select(b => b.Beacons.First()).ToList();
            var beaconII = pairedBeacons.Where(o => o.DeviceTypeId == DeviceTypeEnum.BeaconII && o.SerialNumber != IPSSerialNumber).FirstOrDefault();

            if(beaconII != null)
            {
                beaconII.SerialNumber = BeaconIIWithAccelerationSerialNumber;
                beaconII.TagName = BeaconIIWithAccelerationTagName;
                beaconII.VelocityType = VelocityTypeEnum.Acceleration;
                beaconII.XAxisThreshold = 8;
                beaconII.YAxisThreshold = 9;
                beaconII.ZAxisThreshold = 10;
                await _repository.UpdateAsync(beaconII);

                // This beacon has readings only from the resource lines InsertBeaconIIReadings ran
                // under its id, so this method must run after InsertAll.
                var readings = await _repository.SelectAsync<BeaconReading>(b => b.BeaconId == beaconII.BeaconId);
                foreach(var reading in readings)
                {
                    reading.XAxisVibration = 2;
                    reading.YAxisVibration = 3;
                    reading.ZAxisVibration = 4;
                    await _repository.UpdateAsync(reading);
                }
            }
        }

        #endregion
    }
}
