/*
 * Drives request and response exchanges with a BLE beacon over one GATT service. Prepare finds a
 * request characteristic that is written with acknowledgement, and a response characteristic whose
 * notifications feed OnReceiveResponse. Every public read or write builds a request with a fresh
 * instance ID and the device type, serializes it, and hands it to SendRequest. SendRequest arms
 * the listening state, writes the transport packets in order and awaits a TaskCompletionSource.
 * Incoming notifications are assembled batch by batch, with a success or failure ACK at each batch
 * boundary, until the assembler is complete or BLETimeout reports inactivity, cancellation or
 * disconnection. The listening fields serve one outstanding request, and each new SendRequest
 * replaces them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Network.Response;
using Talvetix.IPS.Core.Services;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using System.Collections.Generic;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Platform;
using Plugin.BLE.Abstractions.EventArgs;

namespace Talvetix.IPS.Core.Network.Session
{
    /// <summary>
    /// Abstraction of an IPS BLE device. Manages request/response interaction with a device.
    /// </summary>
    public class BLEDevice : IBLEDevice
    {
        private IInstanceCorrelationService _instanceCorrelationService;
        private ICompressionService _compressionService;
        private IDevice _device;
        private IService _service;
        private ICharacteristic _requestChannel;
        private ICharacteristic _responseChannel;

        // Notification data
        private IDataPacket _notifyRequestPacket;
        /// <summary>
        /// Replaced by Listen at the start of each request and set to null by Unlisten, so the
        /// instance created in the constructor is replaced before any request uses it.
        /// </summary>
        private DataPacketResponseAssembler _notifyAssembler;
        /// <summary>
        /// Completed at most once per request by FinishRequest. It gets the assembled packet from
        /// the notification handler, or a null packet from the timeout callback. SendRequest awaits
        /// it through Read.
        /// </summary>
        private TaskCompletionSource<BLEPayloadResponse<IDataPacket>> _notifyTask;
        /// <summary>
        /// One timeout object is reused across requests. Read sets its Timeout and restarts it for
        /// each request. Every received notification resets its elapsed time, so it measures
        /// silence rather than total duration.
        /// </summary>
        private BLETimeout _notifyTimeout;

        // Stats
        private BLECounter _bleStats;

        // BLE integration service
        private IBLEIntegrationService _bleIntegrationService;

        // Holds the type of attached device.
        private BeaconTypeEnum _deviceType = BeaconTypeEnum.Unknown;
        /// <summary>
        /// When true, the notification handler only counts packets and acknowledges batches; it
        /// does not assemble a response.
        /// </summary>
        private bool _statsOnly = false;

        /// <summary>
        /// True from the moment Prepare obtains the response characteristic until Release clears
        /// it. OnDisconnected uses it to skip releasing a device that was never prepared.
        /// </summary>
        private bool IsPrepared
        {
            get { return _responseChannel != null; }
        }

        /// <summary>
        /// The default read timeout applies until a request sets its own. The integration service
        /// that receives per-request statistics is resolved from the Mvx container rather than
        /// injected.
        /// </summary>
        public BLEDevice(IInstanceCorrelationService instanceCorrelationService, ICompressionService compressionService, IDevice device)
        {
            _instanceCorrelationService = instanceCorrelationService;
            _compressionService = compressionService;
            _deviceType = BeaconTypeEnum.Unknown;

            _device = device;
            _service = null;
            _requestChannel = null;
            _responseChannel = null;
            _notifyTask = null;
            _notifyRequestPacket = null;
            _notifyAssembler = new DataPacketResponseAssembler();
            _notifyTimeout = new BLETimeout(AppConfiguration.Network.DefaultReadRequestTimeout);
            _bleIntegrationService = Mvx.Resolve<IBLEIntegrationService>();
        }

        /// <summary>
        /// Must complete before any request, because SendRequest writes to _requestChannel and
        /// responses arrive only through the ValueUpdated subscription made here.
        /// </summary>
        public async Task Prepare(IDevice device)
        {
            Device = device;

            _service = await _device.GetServiceAsync(new Guid("14839ac4-7d7e-415c-9a42-167340cf2339"));

            _requestChannel = await _service.GetCharacteristicAsync(new Guid("ba04c4b2-892b-43be-b69c-5d13f2195392"));
            // WithResponse makes each packet write acknowledged by the peripheral at the GATT
            // level rather than sent fire-and-forget.
            _requestChannel.WriteType = CharacteristicWriteType.WithResponse;

            _responseChannel = await _service.GetCharacteristicAsync(new Guid("0734594a-a8e7-4b1a-a6b1-cd5243059a57"));
            // Removing the handler first stops a repeated Prepare on the same characteristic
            // object from subscribing twice. Removing a handler that was never added does nothing.
            _responseChannel.ValueUpdated -= OnReceiveResponse;
            _responseChannel.ValueUpdated += OnReceiveResponse;
            try
            {
                await _responseChannel.StartUpdatesAsync();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Order matters here. The timeout's OnDisconnected completes a pending request with
        /// LostConnection while _notifyTask is still set. Once Release runs Unlisten, that task can
        /// no longer be reached.
        /// </summary>
        public async Task OnDisconnected()
        {
            _notifyTimeout.OnDisconnected();

            if (IsPrepared)
            {
                await Release();
            }
        }

        /// <summary>
        /// Detaches from notifications and drops the service and both characteristics, so
        /// IsPrepared becomes false and Prepare must run again before the next request. Unlisten
        /// clears the pending request state without completing its task.
        /// </summary>
        public async Task Release()
        {
            try
            {
                _responseChannel.ValueUpdated -= OnReceiveResponse;
                await _responseChannel.StopUpdatesAsync();
            }
            catch (Exception e)
            {
            }

            _service = null;
            _requestChannel = null;
            _responseChannel = null;
            Unlisten();
        }

        public bool Connected
        {
            // Read from the device state on every access; SendRequest checks it before each
            // request.
            get { return Device.State == DeviceState.Connected; }
        }

        public IDevice Device
        {
            get { return _device; }
            set { _device = value; }
        }

        public BeaconTypeEnum DeviceType
        {
            get
            {
                // Only a known type is cached. Unknown falls through, and the name is matched
                // again on every read. A non-Unknown value assigned through the setter is returned
                // as is.
                if (_deviceType != BeaconTypeEnum.Unknown)
                {
                    return _deviceType;
                }

                // Only the exact names "08" and "07" are recognised. Any other name, including
                // null, yields Unknown.
                switch (Device.Name)
                {
                    case "08":
                        _deviceType = BeaconTypeEnum.SealBeacon;
                        break;
                    case "07":
                        _deviceType = BeaconTypeEnum.BeaconII;
                        break;
                    default:
                        _deviceType = BeaconTypeEnum.Unknown;
                        break;
                }

                return _deviceType;
            }

            set { _deviceType = value; }
        }

        public SignalStatusEnum SignalStatus
        {
            get { return Device.Rssi.ToSignalStatus();  }
        }

        /// <summary>
        /// Only an ArgumentException becomes a Failure response. ErrorResultException from
        /// SendRequest (lost connection, timeout, failed write) and any other exception reach the
        /// caller.
        /// </summary>
        public async Task<BLEResponse> VerifyConnection(string macAddress, string pairingCode, System.Threading.CancellationToken token)
        {
            try
            {
                return await WriteCommand(CommandRequest.ForPairing(macAddress, pairingCode), token);
            }
            catch (ArgumentException e)
            {
                return new BLEResponse(ResultEnum.Failure);
            }
        }

        /// <summary>
        /// Overwrites OperationCode, InstanceID and DeviceType on the caller's payload object
        /// before serializing. The result is Success only if the device's command response reports
        /// Success, and the longer write timeout applies.
        /// </summary>
        public async Task<BLEResponse> WriteConfigData(ConfigDataPayload payload, System.Threading.CancellationToken token)
        {
            payload.OperationCode = OperationCodeEnum.WriteConfigData;
            payload.InstanceID = _instanceCorrelationService.GetNextInstanceId();
            payload.DeviceType = DeviceType;

            var requestSerializer = new ConfigDataWriteRequestSerializer();
            var requestPacket = requestSerializer.Serialize(payload);
            return await SendWriteRequest(requestPacket, token);
        }

        /// <summary>
        /// Same sequence as WriteConfigData, using the clock operation code and serializer.
        /// </summary>
        public async Task<BLEResponse> WriteClockData(ClockDataPayload payload, System.Threading.CancellationToken token)
        {
            payload.OperationCode = OperationCodeEnum.WriteClockData;
            payload.InstanceID = _instanceCorrelationService.GetNextInstanceId();
            payload.DeviceType = DeviceType;

            var requestSerializer = new ClockDataWriteRequestSerializer();
            var requestPacket = requestSerializer.Serialize(payload);
            return await SendWriteRequest(requestPacket, token);
        }

        /// <summary>
        /// Same sequence as WriteConfigData, using the runtime-reset operation code and serializer.
        /// </summary>
        public async Task<BLEResponse> WriteRuntimeReset(RuntimeResetPayload payload, System.Threading.CancellationToken token)
        {
            payload.OperationCode = OperationCodeEnum.WriteRuntimeReset;
            payload.InstanceID = _instanceCorrelationService.GetNextInstanceId();
            payload.DeviceType = DeviceType;

            var requestSerializer = new RuntimeResetRequestSerializer();
            var requestPacket = requestSerializer.Serialize(payload);
            return await SendWriteRequest(requestPacket, token);
        }

        public async Task<BLEResponse> WritePresenceOfLiquidReset(System.Threading.CancellationToken token)
        {
            return await WriteCommand(CommandRequest.ToResetPresenceOfLiquid(), token);
        }

        /// <summary>
        /// Sent as parameterless commands through WriteCommand, so they share its instance ID
        /// assignment, write timeout and result-code check.
        /// </summary>
        public async Task<BLEResponse> WriteClearAlarms(System.Threading.CancellationToken token)
        {
            return await WriteCommand(OperationCodeEnum.ClearLastAlarmData, token);
        }

        public async Task<BLEResponse> WriteClearData(System.Threading.CancellationToken token)
        {
            return await WriteCommand(OperationCodeEnum.DeleteTimeSeriesData, token);
        }

        /// <summary>
        /// SendReadRequest returns only on success and throws ErrorResultException otherwise, so
        /// the payload deserialized here is an assembled response. Unlike ReadReadingData, it is
        /// not decompressed.
        /// </summary>
        public async Task<BLEPayloadResponse<ConfigDataPayload>> ReadConfigData(System.Threading.CancellationToken token)
        {
            var response = await SendReadRequest(OperationCodeEnum.ReadConfigData, null, token);

            var responseDeserializer = new ConfigDataReadResponseDeserializer();
            return new BLEPayloadResponse<ConfigDataPayload>(responseDeserializer.Deserialize(response.Payload));
        }

        public async Task<BLEPayloadResponse<ClockDataPayload>> ReadClockData(System.Threading.CancellationToken token)
        {
            var response = await SendReadRequest(OperationCodeEnum.ReadClockData, null, token);

            var responseDeserializer = new ClockDataReadResponseDeserializer();
            return new BLEPayloadResponse<ClockDataPayload>(responseDeserializer.Deserialize(response.Payload));
        }

        public async Task<BLEPayloadResponse<SnapshotDataPayload>> ReadSnapshotData(System.Threading.CancellationToken token)
        {
            var response = await SendReadRequest(OperationCodeEnum.ReadSnapshotData, null, token);

            var responseDeserializer = new SnapshotDataReadResponseDeserializer();
            return new BLEPayloadResponse<SnapshotDataPayload>(responseDeserializer.Deserialize(response.Payload));
        }

        public async Task<BLEPayloadResponse<BatteryVoltagePayload>> ReadBatteryVoltage(System.Threading.CancellationToken token)
        {
            var response = await SendReadRequest(OperationCodeEnum.ReadBatteryVoltage, null, token);

            var responseDeserializer = new BatteryVoltageReadResponseDeserializer();
            return new BLEPayloadResponse<BatteryVoltagePayload>(responseDeserializer.Deserialize(response.Payload));
        }

        public async Task<BLEPayloadResponse<RuntimeResetPayload>> ReadRuntimeReset(System.Threading.CancellationToken token)
        {
            var response = await SendReadRequest(OperationCodeEnum.ReadRuntimeReset, null, token);

            var responseDeserializer = new RuntimeResetResponseDeserializer();
            return new BLEPayloadResponse<RuntimeResetPayload>(responseDeserializer.Deserialize(response.Payload));
        }

        public async Task<BLEPayloadResponse<BeaconDataPayload>> ReadBeaconData(System.Threading.CancellationToken token)
        {
            var response = await SendReadRequest(OperationCodeEnum.ReadBeaconData, null, token);

            var responseDeserializer = new BeaconDataReadResponseDeserializer();
            return new BLEPayloadResponse<BeaconDataPayload>(responseDeserializer.Deserialize(response.Payload));
        }

        public async Task<BLEPayloadResponse<LastDataPayload>> ReadLastData(System.Threading.CancellationToken token)
        {
            var response = await SendReadRequest(OperationCodeEnum.ReadLastData, null, token);

            var responseDeserializer = new LastDataReadResponseDeserializer();
            return new BLEPayloadResponse<LastDataPayload>(responseDeserializer.Deserialize(response.Payload));
        }

        public async Task<BLEPayloadResponse<ReadingDataPayload>> ReadReadingData(int days, System.Threading.CancellationToken token)
        {
            // Caps the day count at the configured maximum, so a request above the limit downloads
            // the maximum instead of failing.
            if (days > AppConfiguration.Network.MaxReadingDays)
            {
                days = AppConfiguration.Network.MaxReadingDays;
            }

            var response = await SendReadRequest(OperationCodeEnum.ReadReadingData, new object[] { (ushort)days }, token);
            // Counted before decompression, so the figure is the bytes of the assembled response
            // as received.
            int bytesDownloaded = response.Payload.GetRawBytes().Count();

            var packet = DecompressPacket(response.Payload);

            var responseDeserializer = new ReadingDataReadResponseDeserializer();
            var payload = responseDeserializer.Deserialize(packet);

            // For BII, support was added in 1.17.
            // For SB, support was added in 1.3.
            if (response.IsSuccess)
            {
                // Device types other than BeaconII and SealBeacon leave hasExtraDay false, and
                // only the main download is returned.
                var hasExtraDay = false;
                switch (DeviceType)
                {
                    case BeaconTypeEnum.BeaconII:
                        hasExtraDay = Beacon2FirmwareEnum.B2_1_17.AndAbove();
                        break;

                    case BeaconTypeEnum.SealBeacon:
                        hasExtraDay = SealBeaconFirmwareEnum.SB_1_3_NP.AndAbove();
                        break;
                }

                if (hasExtraDay)
                {
                    // The extra-day response is deserialized without DecompressPacket. Its size
                    // comes from the deserializer's NetworkSizeInBytes rather than from its raw
                    // bytes. Its readings are appended after the main ones, so the list holds the
                    // requested range first and the recent day last.
                    var extraDayResponse = await SendReadRequest(OperationCodeEnum.ReadRecentReadingData, null, token);
                    var extraPayload = responseDeserializer.Deserialize(extraDayResponse.Payload);
                    bytesDownloaded += extraPayload.NetworkSizeInBytes;

                    extraPayload.Readings.ForEach(r => payload.Readings.Add(r));
                }
            }

            // Replaces whatever the deserializer stored with the combined count. For example, a
            // main response of 1,200 raw bytes plus an extra payload reporting 80 gives 1,280.
            payload.NetworkSizeInBytes = bytesDownloaded;

            return new BLEPayloadResponse<ReadingDataPayload>(payload);
        }

        private async Task<BLEResponse> WriteCommand(OperationCodeEnum operationCode, System.Threading.CancellationToken token)
        {
            return await WriteCommand(new CommandRequest(operationCode), token);
        }

        /// <summary>
        /// Each command takes a new instance ID from the correlation service. It is sent with the
        /// write timeout and judged by the device's command result code.
        /// </summary>
        private async Task<BLEResponse> WriteCommand(CommandRequest request, System.Threading.CancellationToken token)
        {
            request.InstanceID = _instanceCorrelationService.GetNextInstanceId();
            request.DeviceType = DeviceType;

            var requestSerializer = new CommandRequestSerializer();
            var requestPacket = requestSerializer.Serialize(request);
            return await SendWriteRequest(requestPacket, token);
        }

        private async Task WriteSuccessAck()
        {
            await WriteAck(CommandRequest.ForReadingDataSuccess());
        }

        private async Task WriteFailureAck()
        {
            await WriteAck(CommandRequest.ForReadingDataFailure());
        }

        /// <summary>
        /// Bypasses SendRequest. The ACK is written as one packet, with no disassembly, no Listen
        /// and no wait, so the current listening state and timeout stay in place while the device
        /// keeps sending. It reads _notifyRequestPacket, so it only works while a request is being
        /// listened for.
        /// </summary>
        private async Task WriteAck(CommandRequest request)
        {
            // We want to make sure to engineer the ACK response on the same instance ID as the response.
            // This allows us to properly correlate when the instanceIDs are rolling over.
            request.InstanceID = _notifyRequestPacket.InstanceID;

            var requestSerializer = new CommandRequestSerializer();
            var requestPacket = requestSerializer.Serialize(request);
            await Write(requestPacket);
        }

        /// <summary>
        /// Parameters default to an empty array. The result is always marked Success because
        /// SendRequest throws ErrorResultException for every failure, so a failed response never
        /// comes back from here.
        /// </summary>
        private async Task<BLEPayloadResponse<IDataPacket>> SendReadRequest(OperationCodeEnum operationCode, object[] parameters, System.Threading.CancellationToken token)
        {
            var response = new BLEPayloadResponse<IDataPacket>();

            var request = new CommandRequest(operationCode, parameters ?? new object[0])
            {
                InstanceID = _instanceCorrelationService.GetNextInstanceId(),
                DeviceType = DeviceType
            };

            var requestSerializer = new CommandRequestSerializer();
            IDataPacket requestPacket = requestSerializer.Serialize(request);
            IDataPacket responsePayload = await SendRequest(requestPacket, token);
            response.SetResult(ResultEnum.Success, responsePayload);
            return response;
        }

        /// <summary>
        /// The response keeps BLEResponse's default result unless the device's command result code
        /// is Success. Other result codes are returned rather than thrown.
        /// </summary>
        private async Task<BLEResponse> SendWriteRequest(IDataPacket requestPacket, System.Threading.CancellationToken token)
        {
            var response = new BLEResponse();
            var responsePayload = await SendRequest(requestPacket, token, AppConfiguration.Network.DefaultWriteRequestTimeout); // 30-seconds for writes.
            var responseDeserializer = new CommandResponseDeserializer();
            var responseCommand = responseDeserializer.Deserialize(responsePayload);
            if (responseCommand.ResultCode == ResultCodeEnum.Success)
            {
                response.Result = ResultEnum.Success;
            }
            return response;
        }

        /// <summary>
        /// Every failure leaves as an ErrorResultException. A write failure carries its own
        /// ResultEnum, a non-successful response carries the response result, and any unexpected
        /// exception becomes Failure.
        /// </summary>
        private async Task<IDataPacket> SendRequest(IDataPacket requestPacket, System.Threading.CancellationToken token, int timeout = AppConfiguration.Network.DefaultReadRequestTimeout)
        {
            // Checked before any listening state changes, so a disconnected device fails at once.
            if (!Connected)
            {
                throw new ErrorResultException(ResultEnum.LostConnection);
            }

            // Disassemble the request packet into individual transport packets.
            var requestDisassembler = new DataPacketRequestDisassembler();
            // Listen below must run before the packets are written. OnReceiveResponse drops
            // notifications while _notifyRequestPacket is null, so a fast reply would otherwise be
            // lost.
            var packets = requestDisassembler.Disassemble(requestPacket);

            // Start listening for a response.
            Listen(requestPacket);

            // Send the request packet bytes.
            Trace.Message("+++ Sending Request: " + requestPacket.OperationCode.ToString());
            var result = await Write(packets, token);
            // A failed packet write aborts the request before any response is awaited.
            if (!result.IsSuccess())
            {
                Trace.Message("Write request failed.");
                throw new ErrorResultException(result);
            }

            Trace.Message("+++ Waiting for Response: " + requestPacket.OperationCode.ToString());
            try
            {
                // Asynchronously wait for the response.
                var response = await Read(token, timeout);


                // Stop listening for a response.
                Unlisten();

                // Check result.
                if (!response.IsSuccess)
                {
                    // Something has gone wrong with request response.
                    throw new ErrorResultException(response.Result);
                }

                // Reached only after Unlisten has stopped the timeout loop and cleared the
                // listening fields.
                return response.Payload;
            }
            catch (ErrorResultException resultException)
            {
                // Rethrown so that specific results (LostConnection, RequestCancelled, write
                // failures) are not turned into Failure by the general catch below.
                throw resultException;
            }
            catch (Exception e)
            {
                throw new ErrorResultException(ResultEnum.Failure);
            }
        }

        /// <summary>
        /// Every single write is preceded by the configured delay, so sending 10 packets costs at
        /// least 10 delays. Any exception from the characteristic becomes Failure instead of
        /// propagating.
        /// </summary>
        private async Task<ResultEnum> Write(byte[] data)
        {
            var result = ResultEnum.Failure;
            try
            {
                await Task.Delay(AppConfiguration.Network.DefaultWriteDelay); // Let the beacon settle.
                await _requestChannel.WriteAsync(data);
                result = ResultEnum.Success;
            }
            catch (Exception e)
            {
            }

            return result;
        }

        private async Task<ResultEnum> Write(IDataPacket packet)
        {
            return await Write(packet.GetRawBytes().ToArray());
        }

        /// <summary>
        /// Packets go out one at a time on a thread-pool task, each write awaited before the next.
        /// The first failed write stops the loop and becomes the result, and an empty sequence
        /// returns Success. The token only goes to Task.Run, so it can stop the work from starting
        /// but does not interrupt a loop already running.
        /// </summary>
        private async Task<ResultEnum> Write(IEnumerable<IDataPacket> packets, System.Threading.CancellationToken token)
        {
            var result = ResultEnum.Success;

            await Task.Run(async delegate
            {
                int packetCount = packets.Count();
                for (int index = 0; index < packetCount; index++)
                {
                    var packet = packets.ElementAt(index);
                    var r = await Write(packet);
                    if (!r.IsSuccess())
                    {
                        result = r;
                        break;
                    }
                }
            }, token);

            return result;
        }

        /// <summary>
        /// Must follow Listen, because it returns the task created there. The timeout callback
        /// completes that same task through FinishRequest, with a null packet and the timeout's
        /// result code.
        /// </summary>
        private Task<BLEPayloadResponse<IDataPacket>> Read(System.Threading.CancellationToken token, int timeout = AppConfiguration.Network.DefaultReadRequestTimeout)
        {
            _notifyTimeout.Timeout = timeout;
            _notifyTimeout.Start(token, (r) => { FinishRequest(null, r.Result); });
            return _notifyTask.Task;
        }

        /// <summary>
        /// Called for every notification on the response characteristic. In normal mode,
        /// notifications that arrive while no request packet is set are logged and ignored.
        /// </summary>
        private void OnReceiveResponse(object sender, CharacteristicUpdatedEventArgs args)
        {
            // Device sends nothing back, so all we can measure is send rating
            if (_statsOnly)
            {
                var rawBytes = args.Characteristic.Value;
                _bleStats.Batch++;

                // Every counted packet keeps the session alive before the limit checks below run.
                _notifyTimeout.Reset();
                _bleStats.Packets++;
                _bleStats.Bytes += rawBytes.Count();

                // Stats-only mode ends the request as Failure once the packet count reaches this
                // fixed limit.
                if (_bleStats.Packets >= 21347)
                {
                    FinishRequest(null, ResultEnum.Failure);
                    return;
                }

                // An ACK goes out after every NetworkPacketBatchCount packets, and the counter
                // restarts. With a batch count of 10, packets 10, 20 and 30 each trigger one.
                if (_bleStats.Batch >= DataPacketConstants.NetworkPacketBatchCount)
                {
                    _bleStats.Batch = 0;
                    // Not awaited, so the handler returns while the ACK is still being written.
                    WriteSuccessAck();
                }
            }
            else
            {
                // Convert raw bytes to request packet data structure
                var rawBytes = args.Characteristic.Value;

                LogIncomingPacket(rawBytes);

                if (_notifyRequestPacket == null)
                {
                    return;
                }

                // A notification carries only raw bytes, so the operation code and device type
                // used to parse it come from the pending request.
                IDataPacket notifyResponsePacket = new DataPacket(_notifyRequestPacket.OperationCode, rawBytes, _notifyRequestPacket.DeviceType);
                var responseInstanceID = notifyResponsePacket.InstanceID;
                var requestInstanceID = _notifyRequestPacket.InstanceID;

                // Any packet, accepted or not, resets the inactivity timer before the assembler
                // checks it.
                _notifyTimeout.Reset();

                try
                {
                    // If the assembler throws, the whole request ends as Failure, not just the
                    // current batch.
                    _notifyAssembler.AddDataPacket(notifyResponsePacket);
                }
                catch (Exception e)
                {
                    FinishRequest(null, ResultEnum.Failure);
                    return;
                }

                // Basic stats tracking
                _bleStats.Packets++;
                _bleStats.Bytes += rawBytes.Count();

                if (_notifyAssembler == null)
                {
                    FinishRequest(null, ResultEnum.LostConnection);
                    return;
                }

                // At a batch boundary the batch is either committed or abandoned. A committed
                // batch is followed by a success ACK while data remains, or by completion if it
                // was the last batch. An abandoned batch is followed by a failure ACK.
                if (_notifyAssembler.HasBatchLimitBeenReached())
                {
                    if (_notifyAssembler.CanCommitBatch())
                    {
                        _notifyAssembler.CommitBatch();
                        _bleStats.SuccessBatches++;
                        if (!_notifyAssembler.IsComplete())
                        {
                            WriteSuccessAck();
                        }
                        else
                        {
                            FinishRequest(_notifyAssembler.GetAssembledDataPacket(), ResultEnum.Success);
                        }
                    }
                    else
                    {
                        _notifyAssembler.AbandonBatch();
                        _bleStats.FailureBatches++;
                        WriteFailureAck();
                    }
                } else if (_notifyAssembler.IsComplete())
                {
                    // A final batch shorter than the batch limit never reaches the limit check, so
                    // its completion is detected here and no ACK is sent.
                    FinishRequest(_notifyAssembler.GetAssembledDataPacket(), ResultEnum.Success);
                }
            }
        }

        /// <summary>
        /// Sets up fresh per-request state: a new task for Read to return, an empty assembler, and
        /// a new stats counter. It also stores the request packet, which supplies the operation
        /// code for parsing notifications and the instance ID for ACKs.
        /// </summary>
        private void Listen(IDataPacket requestPacket)
        {
            _notifyTask = new TaskCompletionSource<BLEPayloadResponse<IDataPacket>>();
            _notifyAssembler = new DataPacketResponseAssembler();
            _notifyRequestPacket = requestPacket;

            // Stats tracking
            _bleStats = new BLECounter(requestPacket);
        }

        /// <summary>
        /// Clears the request fields and stops the timeout loop. _bleStats is kept, so the counter
        /// published by FinishRequest stays consistent.
        /// </summary>
        private void Unlisten()
        {
            _notifyTask = null;
            _notifyAssembler = null;
            _notifyRequestPacket = null;
            _notifyTimeout.Cancel();
        }

        /// <summary>
        /// Publishes the counter to the integration service and replaces it with a fresh one for
        /// the same request, so packets counted afterwards go into the new counter. TrySetResult
        /// ignores every completion after the first, so a late timeout after a successful response
        /// has no effect on the caller, and neither does a late response after a timeout.
        /// </summary>
        private void FinishRequest(IDataPacket responsePacket, ResultEnum result)
        {
            if (_bleStats != null)
            {
                _bleStats.Stopped = DateTime.Now;
                _bleIntegrationService.Stats = _bleStats;

                _bleStats = new BLECounter(_bleStats.Request); // We don't want private fields set to nulls when queued up
            }

            _notifyTask?.TrySetResult(new BLEPayloadResponse<IDataPacket>(result, responsePacket));
        }

        /// <summary>
        /// Used to decompress the data sent from the BLE device. This is only used for Reading Data.
        /// This method uses the <see cref="ICompressionService"/> to decompress the response data and then
        /// strips the raw data stream of the configured data packet header/footer bytes.
        /// </summary>
        /// <param name="packet">The compressed data packet.</param>
        /// <returns>A decompressed version of the data packet.</returns>
        private IDataPacket DecompressPacket(IDataPacket packet)
        {
            // When compression is off, the packet is returned unchanged.
            if (AppConfiguration.Network.CompressionEnabled)
            {
                var compressedData = packet.GetDataBytes(true).ToArray();
                var decompressedData = _compressionService.Decompress(compressedData);

                var rawData = packet.GetRawBytes().ToArray();
                var concatRaw = new List<byte>();
                // The rebuilt packet keeps the original sequence header bytes, then the
                // decompressed data, then a single 255 footer byte. For example, a 2-byte sequence
                // header and 500 decompressed bytes give a 503-byte raw packet.
                concatRaw.AddRange(rawData.Take(DataPacketConstants.SequenceByteCount));
                concatRaw.AddRange(decompressedData);
                concatRaw.Add(255);

                // Device type, operation code and instance ID are copied from the original, so the
                // deserializer sees the same metadata as for an uncompressed packet.
                return new DataPacket(concatRaw.ToArray())
                {
                    DeviceType = packet.DeviceType,
                    OperationCode = packet.OperationCode,
                    InstanceID = packet.InstanceID
                };
            }

            return packet;
        }

        private void LogIncomingPacket(byte[] rawBytes)
        {
            var manipulatableData = new byte[rawBytes.Count()];
            rawBytes.CopyTo(manipulatableData, 0);
            var sequenceBytes = SequenceConverter.FromNetworkOrderedBytes(manipulatableData);
            if (_bleStats != null)
            {
                var packets = _bleStats.Packets.ToString();
                var successBatches = _bleStats.SuccessBatches.ToString();
                var failureBatches = _bleStats.FailureBatches.ToString();
            }
        }
    }
}
