/*
 * Talks to BLE beacons (BeaconII and Seal devices) through sessions from an injected factory, then
 * saves what it learns through a data service and announces the outcome on message channels. Each
 * operation opens a session with ExecuteSession, which records the link's signal status on the Tam
 * before running the device calls. Reads are gathered by RefreshDevice and mapped onto the beacon
 * only after every requested read has finished. UpdateDevice then saves the beacon and usually
 * publishes a refresh message. Values are turned into base units before a session starts, so
 * everything sent or saved uses those units.
 */
using Talvetix.IPS.Core.Contracts.Factories;
using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Data;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Network.Response;
using Talvetix.IPS.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ExpressMapper.Extensions;
using Talvetix.IPS.Core.Network;
using Tam = Talvetix.IPS.Core.Models.Domain.Tam;
using BeaconAlarm = Talvetix.IPS.Core.Models.Domain.BeaconAlarm;
using DeviceType = Talvetix.IPS.Core.Models.Domain.DeviceType;

namespace Talvetix.IPS.Core.Services
{
    public class BeaconManagementService : IBeaconManagementService
    {
        /// <summary>
        /// Three publish channels: pairing outcomes, configuration-save outcomes, and refresh
        /// notices sent after most device updates.
        /// </summary>
        private IMessageService<PairDeviceResponseMessage> _pairMessenger;
        private IMessageService<SaveConfigurationResponseMessage> _saveConfigurationMessenger;
        private IMessageService<RefreshDeviceRequestMessage> _refreshMessenger;
        private IBLESessionFactory _sessionFactory;
        private IBeaconDataService _dataService;
        private IInboundConversionService _conversionService;
        private ISettingsService _settingsService;

        public BeaconManagementService(IBeaconDataService dataService,
            IMessageService<PairDeviceResponseMessage> pairMessenger,
            IMessageService<SaveConfigurationResponseMessage> saveConfigurationMessenger,
            IMessageService<RefreshDeviceRequestMessage> refreshMessenger,
            IBLESessionFactory sessionFactory, 
            IInboundConversionService conversionService,
            ISettingsService settingsService)
        {
            _pairMessenger = pairMessenger;
            _saveConfigurationMessenger = saveConfigurationMessenger;
            _refreshMessenger = refreshMessenger;
            _sessionFactory = sessionFactory;
            _dataService = dataService;
            _conversionService = conversionService;
            _settingsService = settingsService;
        }

        #region Public Methods

        /// <summary>
        /// Pairs a Tam by checking the pairing code over a session and reading the device's data.
        /// It then stores the beacon to get a database id and saves its alarms. A
        /// PairDeviceResponseMessage is published on every path that does not throw, including
        /// failures.
        /// </summary>
        public async Task<ResultEnum> PairBeacon(Tam tam, string pairingCode, CancellationToken token)
        {
            ResultEnum msgResponse = ResultEnum.Failure;
            // BeaconId stays -1 in the published args unless the database hands back an id of 1 or
            // more.
            PairDeviceMessageArgs msgArgs = new PairDeviceMessageArgs
            {
                RadioId = tam.RadioId,
                PairingCode = pairingCode,
                BeaconId = -1
            };

            BLEPayloadResponse<BaseDevice> response = new BLEPayloadResponse<BaseDevice>();
            BLEResponse pairResponse = new BLEResponse();

            BaseDevice beacon = null;

            // This uses the Tam overload of ExecuteSession, because no device record exists yet
            // when pairing starts.
            await ExecuteSession(tam, token, async (session) =>
            {
                pairResponse = await session.VerifyConnection(tam.MACAddress, pairingCode, token);

                if(pairResponse.IsSuccess)
                {
                    tam.SignalStatus = pairResponse.SignalStatus;
                    // The pairing code becomes the Tam's serial number once the link is verified.
                    tam.SerialNumber = pairingCode;

                    // Only BeaconII and Seal get a device object and a read. For any other type,
                    // response keeps its initial value and nothing is stored.
                    switch(tam.DeviceType)
                    {
                        case DeviceTypeEnum.BeaconII:
                            beacon = new BeaconII()
                            {
                                DeviceType = new DeviceType() { DeviceTypeId = tam.DeviceType },
                                Tam = tam,
                            };
                            var beaconIIResponse = await RefreshDevice<BeaconII>(RefreshTypeEnum.Pair, (BeaconII)beacon, session, token);
                            response.SetResult(beaconIIResponse.Result, beaconIIResponse.Payload);

                            break;
                        case DeviceTypeEnum.Seal:
                            beacon = new SealBeacon()
                            {
                                DeviceType = new DeviceType() { DeviceTypeId = tam.DeviceType },
                                Tam = tam,
                            };
                            var sealResponse = await RefreshDevice<SealBeacon>(RefreshTypeEnum.Pair, (SealBeacon)beacon, session, token);
                            response.SetResult(sealResponse.Result, sealResponse.Payload);

                            break;
                    }
                }
            });

            // A cancellation during the session is raised here, before anything is written to the
            // database.
            if (token.IsCancellationRequested)
            {
                token.ThrowIfCancellationRequested();
            }

            msgResponse = response.Result;

            if(response.IsSuccess)
            {
                BaseDevice newBeacon = response.Payload;
                // The data service returns the new id. A value below 1 is treated as a failed
                // insert and reported as DatabaseError.
                newBeacon.BeaconId = await _dataService.PairBeacon(tam.TamId, newBeacon);

                if(newBeacon.BeaconId >= 1)
                {
                    msgArgs.BeaconId = newBeacon.BeaconId;
                    msgArgs.BeaconType = newBeacon.DeviceType.DeviceTypeId;
                    await _dataService.SaveSnapshotLastRefreshDateTimeUtc(newBeacon);
                    // Alarms are saved only after the id is set, because each BeaconAlarm row
                    // carries BeaconId.
                    await SaveBeaconAlarms(newBeacon);

                    // The paired beacon's velocity type becomes the app-wide setting.
                    _settingsService.VelocityType = newBeacon.VelocityType;
                }
                else
                {
                    msgResponse = ResultEnum.DatabaseError;
                }
            }

            _pairMessenger.Publish(new PairDeviceResponseMessage(this, msgResponse, msgArgs));

            return msgResponse;
        }

        /// <summary>
        /// Loads the stored beacon by type and unpairs it through the data service. Types other
        /// than BeaconII and Seal return Failure without a lookup, and any exception from the
        /// unpair call is turned into Failure.
        /// </summary>
        public async Task<ResultEnum> UnpairBeacon(int beaconId, DeviceTypeEnum deviceType, CancellationToken token)
        {
            BaseDevice beacon = null;
            switch(deviceType)
            {
                case DeviceTypeEnum.BeaconII:
                    beacon = await _dataService.GetBeaconIIById(beaconId);
                    break;
                case DeviceTypeEnum.Seal:
                    beacon = await _dataService.GetSealBeaconById(beaconId);
                    break;
                default:
                    return ResultEnum.Failure;
            }

            try
            {
                await _dataService.UnpairBeacon(beacon, true);
                return ResultEnum.Success;
            }
            catch(Exception)
            {
                return ResultEnum.Failure;
            }
        }

        /// <summary>
        /// The refresh overloads below differ only in the RefreshTypeEnum flag they pass to
        /// RefreshAndSaveBeacon, plus the concrete type that decides which generic instance runs.
        /// </summary>
        public async Task<ResultEnum> RefreshBeaconConfig(BeaconII beacon, CancellationToken token)
        {
            return await RefreshAndSaveBeacon<BeaconII>(
                RefreshTypeEnum.ConfigData, 
                beacon, 
                token);
        }

        public async Task<ResultEnum> RefreshBeaconConfig(SealBeacon beacon, CancellationToken token)
        {
            return await RefreshAndSaveBeacon<SealBeacon>(
                RefreshTypeEnum.ConfigData,
                beacon,
                token);
        }

        public async Task<ResultEnum> RefreshBeaconClock(BeaconII beacon, CancellationToken token)
        {
            return await RefreshAndSaveBeacon<BeaconII>(
                RefreshTypeEnum.ClockData, 
                beacon, 
                token);
        }

        public async Task<ResultEnum> RefreshBeaconClock(SealBeacon beacon, CancellationToken token)
        {
            return await RefreshAndSaveBeacon<SealBeacon>(
                RefreshTypeEnum.ClockData,
                beacon,
                token);
        }

        public async Task<ResultEnum> RefreshBeaconLastData(BeaconII beacon, CancellationToken token)
        {
            return await RefreshAndSaveBeacon<BeaconII>(
                RefreshTypeEnum.LastData, 
                beacon, 
                token);
        }

        /// <summary>
        /// Details and Summary are passed through as flag values. RefreshDevice tests their bits
        /// one read at a time with Is.
        /// </summary>
        public async Task<ResultEnum> RefreshBeaconDetails(BeaconII beacon, CancellationToken token)
        {
            return await RefreshAndSaveBeacon<BeaconII>(
                RefreshTypeEnum.Details, 
                beacon, 
                token);
        }

        public async Task<ResultEnum> RefreshBeaconDetails(SealBeacon beacon, CancellationToken token)
        {
            return await RefreshAndSaveBeacon<SealBeacon>(
                RefreshTypeEnum.Details,
                beacon,
                token);
        }

        public async Task<ResultEnum> RefreshBeaconSummary(BeaconII beacon, CancellationToken token)
        {
            return await RefreshAndSaveBeacon<BeaconII>(
                RefreshTypeEnum.Summary, 
                beacon, 
                token);
        }

        public async Task<ResultEnum> RefreshBeaconSummary(SealBeacon beacon, CancellationToken token)
        {
            return await RefreshAndSaveBeacon<SealBeacon>(
                RefreshTypeEnum.Summary,
                beacon,
                token);
        }

        public async Task<ReadingsResult> ReadBeaconReadings(BeaconII beacon, int days, CancellationToken token)
        {
            return await ReadBeaconReadingsInternal<BeaconII>(beacon, days, token);
        }

        public async Task<ReadingsResult> ReadBeaconReadings(SealBeacon beacon, int days, CancellationToken token)
        {
            return await ReadBeaconReadingsInternal<SealBeacon>(beacon, days, token);
        }

        public async Task<ResultEnum> SaveBeaconConfiguration(BeaconII beacon, CancellationToken token)
        {
            return await SaveBeaconConfigurationInternal<BeaconII>(beacon, token);
        }

        public async Task<ResultEnum> SaveBeaconConfiguration(SealBeacon beacon, CancellationToken token)
        {
            return await SaveBeaconConfigurationInternal<SealBeacon>(beacon, token);
        }

        /// <summary>
        /// Sends the beacon's configuration, converted to base units, to the device. It then saves
        /// the converted copy and publishes a save message instead of a refresh message.
        /// </summary>
        public async Task<ResultEnum> SaveBeaconConfigurationInternal<T>(T beacon, CancellationToken token) where T : BaseDevice
        {
            BLEPayloadResponse<ConfigDataPayload> response = new BLEPayloadResponse<ConfigDataPayload>();

            BaseDevice converted = UnitsOfMeasureHelper.ConvertToBaseUnitIfNeeded(beacon);

            await ExecuteSession(beacon, token, async (session) =>
            {
                response = await session.SaveBeaconConfiguration(
                    converted, 
                    token);
            });

            // The save runs even when the write failed. UpdateDevice always stores the signal
            // status from the response.
            await UpdateDevice(converted, response, sendRefreshMessage: false);

            SendSaveMessage(beacon, response);

            return response.Result;
        }

        /// <summary>
        /// Asks the device to clear its stored data. The beacon is then saved with the new signal
        /// status and a refresh message is sent, whatever the result.
        /// </summary>
        public async Task<ResultEnum> ClearBeaconData(BaseDevice beacon, CancellationToken token)
        {
            beacon = UnitsOfMeasureHelper.ConvertToBaseUnitIfNeeded(beacon);

            BLEResponse response = new BLEResponse();

            await ExecuteSession(beacon, token, async (session) =>
            {
                response = await session.ClearBeaconData(token);
            });

            await UpdateDevice(beacon, response);

            return response.Result;
        }

        /// <summary>
        /// Clears the device's latest alarms. The local AlarmStatus is reset to NoError only after
        /// the device confirms, so a failed call saves the old status unchanged.
        /// </summary>
        public async Task<ResultEnum> ClearAlarms(BaseDevice device, CancellationToken token)
        {
            device = UnitsOfMeasureHelper.ConvertToBaseUnitIfNeeded(device);

            BLEResponse response = new BLEResponse();

            await ExecuteSession(device, token, async (session) =>
            {
                response = await session.ClearLastAlarms(token);
            });

            if(response.IsSuccess)
            {
                // The type id decides the cast, so an object whose DeviceTypeId says BeaconII must
                // really be a BeaconII. Otherwise `as` yields null and the next line throws.
                switch(device.DeviceType.DeviceTypeId)
                {
                    case DeviceTypeEnum.BeaconII:
                        BeaconII b = device as BeaconII;
                        b.BeaconSnapshot.AlarmStatus = AlarmStatusEnum.NoError;
                        break;
                    case DeviceTypeEnum.Seal:
                        SealBeacon s = device as SealBeacon;
                        s.BeaconSnapshot.AlarmStatus = AlarmStatusEnum.NoError;
                        break;
                }
            }

            await UpdateDevice(device, response);

            return response.Result;
        }

        /// <summary>
        /// Resets the runtime counter on the device and mirrors it by zeroing RuntimeHours on
        /// success before saving.
        /// </summary>
        public async Task<ResultEnum> ResetBeaconRuntime(BeaconII beacon, CancellationToken token)
        {
            beacon = UnitsOfMeasureHelper.ConvertToBaseUnitIfNeeded<BeaconII>(beacon);

            BLEResponse response = new BLEResponse();

            await ExecuteSession(beacon, token, async (session) =>
            {
                response = await session.ResetBeaconRuntime(token);
            });

            if(response.IsSuccess)
            {
                beacon.BeaconSnapshot.RuntimeHours = 0;
            }

            await UpdateDevice(beacon, response);

            return response.Result;
        }

        /// <summary>
        /// Has the device sync its clock and maps the returned clock payload onto the device object
        /// before saving. On failure the object is saved without the mapping.
        /// </summary>
        public async Task<ResultEnum> SyncDeviceClock(BaseDevice device, CancellationToken token)
        {
            device = UnitsOfMeasureHelper.ConvertToBaseUnitIfNeeded(device);

            BLEPayloadResponse<ClockDataPayload> response = new BLEPayloadResponse<ClockDataPayload>();

            await ExecuteSession(device, token, async (session) =>
            {
                response = await session.SyncDeviceClock(token);
            });

            if(response.IsSuccess)
            {
                switch(device.DeviceType.DeviceTypeId)
                {
                    case DeviceTypeEnum.BeaconII:
                        response.Payload.Map(device as BeaconII);
                        break;
                    case DeviceTypeEnum.Seal:
                        response.Payload.Map(device as SealBeacon);
                        break;
                }
            }

            await UpdateDevice(device, response);

            return response.Result;
        }

        /// <summary>
        /// Resets the Seal's liquid-presence alarm. On success it clears PresenceOfLiquidAlarmTime
        /// to 0, the value SaveAlarm reads as "no alarm".
        /// </summary>
        public async Task<ResultEnum> ResetLiquidPresenceAlarm(SealBeacon beacon, CancellationToken token)
        {
            beacon = UnitsOfMeasureHelper.ConvertToBaseUnitIfNeeded<SealBeacon>(beacon);

            BLEResponse response = new BLEResponse();

            await ExecuteSession(beacon, token, async (session) =>
            {
                response = await session.ResetLiquidPresenceAlarm(token);
            });

            if(response.IsSuccess)
            {
                beacon.BeaconSnapshot.PresenceOfLiquidAlarmTime = 0;
            }

            await UpdateDevice(beacon, response);

            return response.Result;
        }

        /// <summary>
        /// Sets the status in memory and in storage, so the caller's Tam object matches the
        /// database.
        /// </summary>
        public async Task UpdateSignalStatus(Tam tam, SignalStatusEnum signalStatus)
        {
            tam.SignalStatus = signalStatus;
            await _dataService.UpdateSignalStatus(tam.TamId, signalStatus);
        }

        /// <summary>
        /// Discovers reachable Tams over a session that is not tied to any device. It stores them,
        /// then refreshes the summary of each Tam returned by RefreshTams through a bounded task
        /// queue.
        /// </summary>
        public async Task<ResultEnum> DiscoverDevices(CancellationToken token)
        {
            List<Tam> tams = new List<Tam>();

            await _dataService.RefreshTams(tams);

            // This session comes from the parameterless GetSession overload, because discovery
            // runs before any device is chosen. Signal status is not recorded here.
            using (var session = await _sessionFactory.GetSession(token))
            {
                tams = await session.DiscoverDevices(token);
            }

            List<Tam> newTams = await _dataService.RefreshTams(tams);

            if (token.IsCancellationRequested)
            {
                token.ThrowIfCancellationRequested();
            }

            Stack<Task> tasks = new Stack<Task>();
            // At most DefaultRefreshDeviceConcurrentTasks refreshes run at once. The rest wait in
            // the queue.
            TaskQueue taskQueue = new TaskQueue(quantity: AppConfiguration.TaskDefaults.DefaultRefreshDeviceConcurrentTasks);

            var timeout = TimeSpan.FromMilliseconds(AppConfiguration.TaskDefaults.DefaultRefreshDeviceTaskTimeout);

            // Each queued refresh gets its own timeout. That timeout is linked to the caller's
            // token, so either one cancels the refresh.
            newTams.ForEach(t =>
            {
                tasks.Push(taskQueue.Enqueue(async () =>
                {
                    token.ThrowIfCancellationRequested(); // Fail-fast this task too.

                    using (var taskCancellationSource = new CancellationTokenSource(timeout))
                    {
                        var taskToken = taskCancellationSource.Token;

                        using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, taskToken))
                        {
                            var linkedToken = linkedCts.Token;

                            try
                            {
                                await RefreshBeacon(t, null, linkedToken);
                            }
                            catch (OperationCanceledException)
                            {
                                // Because the caller's token is checked here, a single Tam timing
                                // out is swallowed and the other refreshes go on. A real
                                // cancellation still fails the whole discovery.
                                if (token.IsCancellationRequested) // The parent task should stop, keep passing the exception up
                                {
                                    throw;
                                }
                                // Otherwise it's probably the task that timed out so just return
                            }
                            catch (ErrorResultException)
                            {
                                // This is silent, just continue
                            }
                        }
                    }

                }));
            });

            // The stack only holds the tasks. WhenAll waits for all of them whatever order they
            // were pushed in.
            await Task.WhenAll(tasks);

            // The finished tasks are reduced to one ResultEnum by the ToResult extension.
            return tasks.ToResult();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Downloads readings for the last `days` days plus one. For example, days = 7 requests 8.
        /// It stores the new readings and reports counts, bytes and download time in a
        /// ReadingsResult.
        /// </summary>
        public async Task<ReadingsResult> ReadBeaconReadingsInternal<T>(T beacon, int days, CancellationToken token) where T : BaseDevice
        {
            beacon = UnitsOfMeasureHelper.ConvertToBaseUnitIfNeeded<T>(beacon);

            BLEPayloadResponse<ReadingDataPayload> response = new BLEPayloadResponse<ReadingDataPayload>();
            ReadingsResult readingsResult = new ReadingsResult();

            Stopwatch stopWatch = new Stopwatch();

            await ExecuteSession(beacon, token, async (session) =>
            {
                // Timing starts inside the handler, so SecondsToDownload covers only the reading
                // transfer, not opening the session or saving the signal status.
                stopWatch.Start();

                response = await session.ReadReadingData(days + 1, token);

                stopWatch.Stop();
            });

            readingsResult.SecondsToDownload = (float) stopWatch.Elapsed.TotalSeconds;
            readingsResult.Result = response.Result;

            if(response.IsSuccess)
            {
                readingsResult.BytesDownloaded = response.Payload.NetworkSizeInBytes;

                // The staging list is built with the beacon's velocity type, and the payload
                // readings are mapped into it.
                StagedBeaconReadingList readings = new StagedBeaconReadingList(beacon.VelocityType);
                readings = response.Payload.Map(readings);
                var stagedReadings = readings.StagedBeaconReadings;

                readingsResult.TotalReadings = stagedReadings.Count();
                // Payload and staged lists are cleared and dropped once counted and stored, so the
                // downloaded readings can be released before the method returns.
                response.Payload.Readings.Clear();
                response.Payload = null;

                // NewReadings is whatever the data service reports as newly stored, which can be
                // fewer than TotalReadings.
                readingsResult.NewReadings = await _dataService.UpdateBeaconReadings(beacon, stagedReadings);
                
                stagedReadings.Clear();
                stagedReadings = null;
            }

            await UpdateDevice(beacon, response);

            return readingsResult;
        }

        /// <summary>
        /// Shared body of the public refresh methods. It converts units, reads the requested data
        /// onto a mapped copy, saves that copy, and saves alarms when a snapshot was requested.
        /// </summary>
        public async Task<ResultEnum> RefreshAndSaveBeacon<T>(
            RefreshTypeEnum refreshType,
            T beacon, 
            CancellationToken token) where T : BaseDevice
        {
            beacon = UnitsOfMeasureHelper.ConvertToBaseUnitIfNeeded(beacon);

            // Reads and saves work on saveBeacon, the result of mapping the beacon, and not on the
            // argument itself.
            T saveBeacon = beacon.Map<T, T>();
            BLEPayloadResponse<T> response = await RefreshBeaconInternal<T>(refreshType, saveBeacon, token);

            if (token.IsCancellationRequested)
            {
                token.ThrowIfCancellationRequested();
            }

            await UpdateDevice(saveBeacon, response);

            // This tests the caller's flags. Clearing the SnapshotData bit inside RefreshDevice
            // changes only that method's copy of the enum value, so alarms are still saved from
            // the current snapshot fields.
            if (refreshType.Is(RefreshTypeEnum.SnapshotData))
            {
                await SaveBeaconAlarms(saveBeacon);
            }

            return response.Result;
        }

        /// <summary>
        /// Writes one alarm row per alarm kind that the device type reports. BeaconII has
        /// temperature and three vibration axes; Seal has temperature, Y vibration, pressure and
        /// liquid presence. Kinds with a zero timestamp are skipped.
        /// </summary>
        private async Task SaveBeaconAlarms(BaseDevice beacon)
        {
            switch (beacon.DeviceType.DeviceTypeId)
            {
                case DeviceTypeEnum.BeaconII:

                    BeaconIISnapshot snapshot = (beacon as BeaconII).BeaconSnapshot;

                    await SaveAlarm(beacon.BeaconId, AlarmTypeEnum.Temperature, snapshot.TemperatureAlarmData, snapshot.TemperatureAlarmTime);
                    await SaveAlarm(beacon.BeaconId, AlarmTypeEnum.XAxisVibration, snapshot.XAxisVibrationAlarmData, snapshot.XAxisVibrationAlarmTime);
                    await SaveAlarm(beacon.BeaconId, AlarmTypeEnum.YAxisVibration, snapshot.YAxisVibrationAlarmData, snapshot.YAxisVibrationAlarmTime);
                    await SaveAlarm(beacon.BeaconId, AlarmTypeEnum.ZAxisVibration, snapshot.ZAxisVibrationAlarmData, snapshot.ZAxisVibrationAlarmTime);

                    break;
                case DeviceTypeEnum.Seal:

                    SealBeaconSnapshot sealSnapshot = (beacon as SealBeacon).BeaconSnapshot;

                    await SaveAlarm(beacon.BeaconId, AlarmTypeEnum.Temperature, sealSnapshot.TemperatureAlarmData, sealSnapshot.TemperatureAlarmTime);
                    await SaveAlarm(beacon.BeaconId, AlarmTypeEnum.YAxisVibration, sealSnapshot.YAxisVibrationAlarmData, sealSnapshot.YAxisVibrationAlarmTime);
                    await SaveAlarm(beacon.BeaconId, AlarmTypeEnum.Pressure, sealSnapshot.PressureAlarmData, sealSnapshot.PressureAlarmTime);
                    await SaveAlarm(beacon.BeaconId, AlarmTypeEnum.PresenceDetected, sealSnapshot.PresenceOfLiquidAlarmData, sealSnapshot.PresenceOfLiquidAlarmTime);

                    break;
            }
        }

        /// <summary>
        /// A timestamp of 0 means the alarm never fired, so no row is written. Any other value is a
        /// count of seconds added to AppConfiguration.EPOCH_UTC. For example, 3600 gives one hour
        /// after that epoch.
        /// </summary>
        private async Task SaveAlarm(Int32 beaconId, AlarmTypeEnum alarmType, double alarmData, Int64 timestamp)
        {
            if(timestamp == 0)
            {
                return;
            }

            BeaconAlarm alarm = new BeaconAlarm()
            {
                BeaconId = beaconId,
                AlarmType = alarmType,
                AlarmValue = alarmData,
                AlarmTime = AppConfiguration.EPOCH_UTC.AddSeconds(timestamp),
                CreateDateTime = System.DateTime.UtcNow
            };

            await _dataService.SaveBeaconAlarm(alarm);
        }

        /// <summary>
        /// Copies the session's signal status onto the device's Tam and saves the device. The Tam
        /// must not be null. The save happens for failed responses too, so the signal status is
        /// kept in any case.
        /// </summary>
        private async Task UpdateDevice(BaseDevice device, BLEResponse response, bool sendRefreshMessage = true)
        {
            device.Tam.SignalStatus = response.SignalStatus;
            await _dataService.SaveBeacon(device);

            if (sendRefreshMessage)
            {
                SendRefreshMessage(device, response);
            }
        }

        private void SendSaveMessage(BaseDevice device, BLEResponse response)
        {
            SaveConfigurationResponseMessage message = new SaveConfigurationResponseMessage(
                this,
                response.Result,
                new SaveConfigurationArgs
                {
                    BeaconId = device.BeaconId
                });

            _saveConfigurationMessenger.Publish(message);
        }

        /// <summary>
        /// The refresh message carries the response result as well, so listeners learn of failed
        /// operations too.
        /// </summary>
        private void SendRefreshMessage(BaseDevice device, BLEResponse response)
        {
            RefreshDeviceRequestMessageArgs args = new RefreshDeviceRequestMessageArgs
            {
                BeaconId = device.BeaconId
            };

            _refreshMessenger.Publish(new RefreshDeviceRequestMessage(this, response.Result, args));
        }

        /// <summary>
        /// Finds the stored beacon for a Tam and refreshes its summary. A Tam with no stored beacon
        /// leaves the result at None. The callback is optional and is skipped when null.
        /// </summary>
        private async Task RefreshBeacon(Tam tam, Action<ResultEnum> callBack, CancellationToken token)
        {
            ResultEnum result = ResultEnum.None;

            if (token.IsCancellationRequested)
            {
                // The callback hears RequestCancelled before the cancellation exception is thrown.
                callBack?.Invoke(ResultEnum.RequestCancelled);
                token.ThrowIfCancellationRequested();
            }

            BaseDevice beacon = await _dataService.GetBeaconForTam(tam);

            if(beacon != null)
            {
                switch(beacon.DeviceType.DeviceTypeId)
                {
                    case DeviceTypeEnum.BeaconII:
                        result = await RefreshBeaconSummary(beacon as BeaconII, token);
                        break;
                    case DeviceTypeEnum.Seal:
                        result = await RefreshBeaconSummary(beacon as SealBeacon, token);
                        break;
                }

            }

            callBack?.Invoke(result);
        }

        /// <summary>
        /// Opens a session for the beacon and runs RefreshDevice inside it. If the session cannot
        /// be opened, the initial empty response is returned.
        /// </summary>
        private async Task<BLEPayloadResponse<B>> RefreshBeaconInternal<B>(
            RefreshTypeEnum refreshType, 
            B beacon, 
            CancellationToken token) where B : BaseDevice
        {
            BLEPayloadResponse<B> response = new BLEPayloadResponse<B>();

            await ExecuteSession(beacon, token, async (session) =>
            {
                response = await RefreshDevice<B>(refreshType, beacon, session, token);
            });

            return response;
        }

        /// <summary>
        /// Each entry pairs a finished read with the action that maps it onto the beacon, so
        /// mapping can wait until all reads are done.
        /// </summary>
        private class RefreshResponseList :
            List<Tuple<BLEResponse, Action<BLEResponse>>>
        {

        }

        /// <summary>
        /// Queues the response with a mapper that casts it to BLEPayloadResponse&lt;P&gt; and maps
        /// its payload onto the beacon. It returns the read's success so the caller can stop
        /// further reads.
        /// </summary>
        private bool AddRefreshResponse<B, P>(RefreshResponseList responses, BLEResponse response, B beacon)
        {
            Action<BLEResponse> callback = (r) => (r as BLEPayloadResponse<P>).Payload.Map(beacon);
            responses.Add(new Tuple<BLEResponse, Action<BLEResponse>>(response, callback));

            return response.IsSuccess;
        }

        /// <summary>
        /// Runs the reads chosen by the flag bits in a fixed order and stops reading after the
        /// first failure. It then maps the queued payloads onto the beacon in order until it
        /// reaches a failed response, whose result becomes the final result.
        /// </summary>
        private async Task<BLEPayloadResponse<B>> RefreshDevice<B>(
            RefreshTypeEnum refreshType, 
            B beacon,
            IBLESession session,
            CancellationToken token) where B : BaseDevice
        {
            bool success = true;
            RefreshResponseList responses = new RefreshResponseList();

            BLEPayloadResponse<SnapshotDataPayload> snapshotDataResponse = null;

            if (refreshType.Is(RefreshTypeEnum.SnapshotData))
            {
                // The snapshot read is dropped when the data service says the snapshot is not due.
                // This clears only this method's local flags.
                if (!await _dataService.ShouldRefreshSnapshot(beacon))
                {
                    refreshType &= ~RefreshTypeEnum.SnapshotData;
                }
            }

            /** Some of this will only fire if the device is new (new tams are instantiated as none)
            * Otherwise you have to call it directly (eg: clear alarms)
            */

            if (success && refreshType.Is(RefreshTypeEnum.SnapshotData))
            {
                //must read this first to get serial number
                snapshotDataResponse = await session.ReadSnapshot(token);

                // Reading the snapshot first also lets its serial-number mapper run before every
                // other payload mapper in the final loop.
                success = snapshotDataResponse.IsSuccess;
                responses.Add(new Tuple<BLEResponse, Action<BLEResponse>>(snapshotDataResponse, (r) =>
                {
                    var response = r as BLEPayloadResponse<SnapshotDataPayload>;
                    beacon.SerialNumber = response.Payload.BeaconSerialNumber.ToString();
                }));
            }

            // Every read below runs only if all earlier ones succeeded. For example, with
            // ConfigData and ClockData set, a failed config read means the clock is never read,
            // and the result is the config failure.
            if (success && refreshType.Is(RefreshTypeEnum.BeaconData))
            {
                var response = await session.ReadBeaconData(token);
                success = AddRefreshResponse<B, BeaconDataPayload>(responses, response, beacon);
            }

            if (success && refreshType.Is(RefreshTypeEnum.ConfigData))
            {
                var response = await session.ReadConfigData(token);
                success = AddRefreshResponse<B, ConfigDataPayload>(responses, response, beacon);
            }

            if (success && refreshType.Is(RefreshTypeEnum.BatteryVoltage))
            {
                var response = await session.ReadBatteryStatus(token);
                success = AddRefreshResponse<B, BatteryVoltagePayload>(responses, response, beacon);
            }

            if (success && refreshType.Is(RefreshTypeEnum.SnapshotData))
            {
                //reuse the snapshot already read for the serial number when there is one
                snapshotDataResponse = snapshotDataResponse ?? await session.ReadSnapshot(token);
                success = AddRefreshResponse<B, SnapshotDataPayload>(responses, snapshotDataResponse, beacon);
            }

            if (success && refreshType.Is(RefreshTypeEnum.LastData))
            {
                var response = await session.ReadLastData(token);
                success = AddRefreshResponse<B, LastDataPayload>(responses, response, beacon);
            }

            if (success && refreshType.Is(RefreshTypeEnum.ClockData))
            {
                var response = await session.ReadClockData(token);
                success = AddRefreshResponse<B, ClockDataPayload>(responses, response, beacon);
            }

            /** Final step, map all the finished responses onto the beacon instance.
            * Mapping stops at the first failed response, so the device is only
            * updated from calls that succeeded before it.
            */

            BLEPayloadResponse<B> finalResponse = new BLEPayloadResponse<B>(beacon);

            // The failed response is already in the list, so the loop reaches it and copies its
            // result. Successful entries before it have been mapped, and entries after it are not.
            foreach (var t in responses)
            {
                if (t.Item1.IsSuccess)
                {
                    t.Item2(t.Item1);
                }
                else
                {
                    finalResponse.SetResult(t.Item1.Result, beacon);
                    break;
                }
            }

            if (finalResponse.IsSuccess)
            {
                // UpdateDateTime is stamped only when every queued read mapped successfully.
                beacon.UpdateDateTime = System.DateTime.UtcNow;

                if (refreshType.Is(RefreshTypeEnum.SnapshotData) &&
                    beacon.BeaconId > 0)
                {
                    await _dataService.SaveSnapshotLastRefreshDateTimeUtc(beacon);
                }

                finalResponse.SignalStatus = session.SignalStatus;
            }

            return finalResponse;
        }

        /// <summary>
        /// Opens a session for a known device, saves the device's Tam signal status, and then runs
        /// the handler. The status is recorded even if the handler throws, and the session is
        /// disposed either way.
        /// </summary>
        private async Task ExecuteSession(BaseDevice device, CancellationToken token, Func<IBLESession, Task> handler)
        {
            using (IBLESession session = await _sessionFactory.GetSession(device, token))
            {
                await UpdateSignalStatus(device.Tam, session.SignalStatus);
                await handler(session);
            }
        }

        /// <summary>
        /// Same as the device overload, but keyed by Tam. Pairing uses it before any device object
        /// exists.
        /// </summary>
        private async Task ExecuteSession(Tam tam, CancellationToken token, Func<IBLESession, Task> handler)
        {
            using (IBLESession session = await _sessionFactory.GetSession(tam, token))
            {
                await UpdateSignalStatus(tam, session.SignalStatus);
                await handler(session);
            }
        }
        #endregion
    }
}
