/*
 * Holds one Bluetooth LE connection to a beacon identified by a radio GUID and exposes the
 * beacon's read, write and reset commands through it. BeginSession must run first: it checks that
 * Bluetooth is on, registers this object as the adapter's event listener and, when given an ID,
 * connects. Every command goes through GetConnectedDevice, which reuses a live device or
 * reconnects with retries, optionally checks pairing and records the signal status. The command is
 * then forwarded to the device, and the response is stamped with that recorded status. Disconnect
 * events for the same radio are passed on to the device. EndSession or Dispose unregisters the
 * listener and drops the link.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Network.Response;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Talvetix.IPS.Core.Network.Session
{
    public class BLESession : IBLESession, IDisposable, IBLEEventListener
    {
        /// <summary>
        /// True until BeginSession completes. A failed connect before then reports UnableToConnect,
        /// and afterwards LostConnection.
        /// </summary>
        private bool _newSession = true;

        private IBluetoothLE _bluetoothLE;
        private IBLEAdapterService _adapterService;
        /// <summary>
        /// The connected device, cached between calls. It is set to null whenever a connect attempt
        /// fails or pairing is rejected, so the next call reconnects.
        /// </summary>
        private IBLEDevice _session;
        private Guid _radioId;
        private EventHandler<DeviceErrorEventArgs> _onConnectionLost;
        private EventHandler<DeviceEventArgs> _onDisconnect;

        /// <summary>
        /// Refreshed only after a connect and any pairing check succeed. Most command responses
        /// copy it into SignalStatus.
        /// </summary>
        private SignalStatusEnum _lastSignalStatus;
        private BeaconTypeEnum _deviceType;
        private string _macAddress;
        private string _pairingCode;

        public BLESession(IBluetoothLE bluetoothLE, IBLEAdapterService adapterService)
        {
            _bluetoothLE = bluetoothLE;
            _adapterService = adapterService;
            _lastSignalStatus = SignalStatusEnum.None;
            _deviceType = BeaconTypeEnum.Unknown;

            // Both handlers are built once here, so the event properties return the same delegate
            // instance every time they are read.
            _onConnectionLost = (sender, args) =>
            {
                HandleDisconnection(args.Device);
            };

            _onDisconnect = (sender, args) =>
            {
                HandleDisconnection(args.Device);
            };
        }

        /// <summary>
        /// If the connect fails, the exception propagates and _newSession stays true. The listener
        /// remains bound in that case.
        /// </summary>
        public async Task BeginSession(string radioId, CancellationToken token)
        {
            //preexistance check
            if (!_bluetoothLE.IsOn)
            {
                throw new ErrorResultException(ResultEnum.BluetoothDisabled);
            }

            _adapterService.BindEventListener(this);

            if (!String.IsNullOrEmpty(radioId))
            {
                // new Guid throws FormatException for text that is not a valid GUID. With an empty
                // radioId nothing connects here and _radioId keeps its previous value.
                _radioId = new Guid(radioId);
                _session = await GetConnectedDevice(token);
            }

            _newSession = false;
        }

        public async Task EndSession()
        {
            _adapterService.UnBindEventListener(this);

            if (_session != null)
            {
                await _adapterService.DisconnectFromDevice(_session);
            }
        }

        /// <summary>
        /// Called on its own and also from GetConnectedDevice. In the nested case,
        /// GetConnectedDevice returns the cached device at once because _session is already set and
        /// connected, so the two methods do not loop.
        /// </summary>
        public async Task<BLEResponse> VerifyConnection(string macAddress, string pairingCode, CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = new BLEResponse(ResultEnum.Success);
            response.SignalStatus = session.SignalStatus;

            if (AppConfiguration.Network.PairingEnabled)
            {
                // Only these two types run the device's own check. Any other type keeps the
                // Success response carrying the device's signal status.
                switch (session.DeviceType)
                {
                    case BeaconTypeEnum.BeaconII:
                    case BeaconTypeEnum.SealBeacon:
                        response = await session.VerifyConnection(macAddress,pairingCode,token);

                        if (response.IsSuccess)
                        {
                            response.SignalStatus = _lastSignalStatus;
                        }
                        else if (AppConfiguration.Environment.AllowLoosePairing)
                        {
                            // A rejected pairing is turned into a plain Success when loose pairing
                            // is allowed.
                            response = new BLEResponse(ResultEnum.Success);
                        }
                        break;
                }
            }

            return response;
        }

        public async Task<BLEResponse> WriteConfigData(ConfigDataPayload payload, CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.WriteConfigData(payload, token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        public async Task<BLEPayloadResponse<ConfigDataPayload>> ReadConfigData(CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.ReadConfigData(token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        public async Task<BLEPayloadResponse<ClockDataPayload>> ReadClockData(CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.ReadClockData(token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        public async Task<BLEPayloadResponse<BeaconDataPayload>> ReadBeaconData(CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.ReadBeaconData(token);
            return response;
        }

        public async Task<BLEPayloadResponse<LastDataPayload>> ReadLastData(CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.ReadLastData(token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        public async Task<BLEPayloadResponse<BatteryVoltagePayload>> ReadBatteryStatus(CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.ReadBatteryVoltage(token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        public async Task<BLEPayloadResponse<ReadingDataPayload>> ReadReadingData(int days, CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.ReadReadingData(days, token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        /// <summary>
        /// Writes the device's settings as a config payload, then reads them back so the caller
        /// sees what the beacon stored. If the write fails, the read is skipped and the empty
        /// response returned reports Failure with no payload.
        /// </summary>
        public async Task<BLEPayloadResponse<ConfigDataPayload>> SaveBeaconConfiguration(BaseDevice device, CancellationToken token)
        {
            var payload = device.ToPayload<ConfigDataPayload>();
            var writeResponse = await WriteConfigData(payload, token);
            var readResponse = new BLEPayloadResponse<ConfigDataPayload>();

            if (writeResponse.IsSuccess)
            {
                readResponse = await ReadConfigData(token);
            }

            readResponse.SignalStatus = _lastSignalStatus;

            return readResponse;
        }

        public async Task<BLEPayloadResponse<ClockDataPayload>> SyncDeviceClock(CancellationToken token)
        {
            var payload = new ClockDataPayload()
            {
                ClockTimeInSeconds = (UInt32)DateTime.UtcNow.Subtract(AppConfiguration.EPOCH_UTC).TotalSeconds
            };
            var writeResponse = await WriteClockData(payload, token);
            var readResponse = new BLEPayloadResponse<ClockDataPayload>();

            if (writeResponse.IsSuccess)
            {
                readResponse = await ReadClockData(token);
            }
            readResponse.SignalStatus = _lastSignalStatus;

            return readResponse;
        }

        public async Task<BLEResponse> ClearBeaconData(CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.WriteClearData(token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        public async Task<BLEResponse> ClearLastAlarms(CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.WriteClearAlarms(token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        public async Task<BLEResponse> ResetBeaconRuntime(CancellationToken token)
        {
            // A value of 1 in RuntimeReset is what this request sends to ask for the runtime
            // reset.
            var payload = new RuntimeResetPayload() { RuntimeReset = 1 };
            var session = await GetConnectedDevice(token);
            var response = await session.WriteRuntimeReset(payload, token);
            response.SignalStatus = _lastSignalStatus;

            return response;
        }

        public async Task<BLEResponse> WriteClockData(ClockDataPayload payload, CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.WriteClockData(payload, token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        public async Task<BLEPayloadResponse<SnapshotDataPayload>> ReadSnapshot(CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.ReadSnapshotData(token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        public async Task<BLEResponse> ResetLiquidPresenceAlarm(CancellationToken token)
        {
            var session = await GetConnectedDevice(token);
            var response = await session.WritePresenceOfLiquidReset(token);
            response.SignalStatus = _lastSignalStatus;
            return response;
        }

        /// <summary>
        /// Returns an empty list when the adapter returns no response object, rather than null.
        /// </summary>
        public async Task<List<Tam>> DiscoverDevices(CancellationToken token)
        {
            var tams = new List<Tam>();
            var devices = await DiscoverDevicesInternal(token);

            if(devices != null)
            {
                tams = await DeviceToTam(devices, token);
            }

            return tams;
        }

        public string MacAddress
        {
            get { return _macAddress; }
            set { _macAddress = value; }
        }

        public string PairingCode
        {
            get { return _pairingCode; }
            set { _pairingCode = value; }
        }

        public BeaconTypeEnum DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; }
        }

        public SignalStatusEnum SignalStatus
        {
            get { return _lastSignalStatus; }
        }

        public EventHandler<DeviceEventArgs> OnDeviceConnected
        {
            // This listener supplies no handler for connection events.
            get { return null; }
        }

        public EventHandler<DeviceEventArgs> OnDeviceDisconnected
        {
            get { return _onDisconnect; }
        }

        public EventHandler<DeviceErrorEventArgs> OnDeviceConnectionLost
        {
            get { return _onConnectionLost; }
        }

        #region IDisposable Support

        /// <summary>
        /// Makes a second Dispose call do nothing.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// async void: EndSession is not awaited by Dispose, so disconnection may still be running
        /// when Dispose returns; a failed disconnect is ignored, as the caller cannot catch it.
        /// A session without a device still unbinds its listener.
        /// </summary>
        protected virtual async void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // EndSession unbinds the listener, and disconnects only when there is a device.
                    try
                    {
                        await EndSession();
                    }
                    catch (Exception)
                    {
                    }
                    _session = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        private async Task<BLEPayloadResponse<List<IBLEDevice>>> DiscoverDevicesInternal(CancellationToken token)
        {
            // Throws OperationCanceledException before the adapter is asked to scan if the token
            // is already cancelled.
            if (token.IsCancellationRequested)
            {
                token.ThrowIfCancellationRequested();
            }

            return await _adapterService.DiscoverDevices(token);
        }

        private async Task<List<Tam>> DeviceToTam(BLEPayloadResponse<List<IBLEDevice>> devices, CancellationToken token)
        {
            // The conversion to domain objects runs on the thread pool.
            return await Task.Run(() => devices.Payload.ToDomain());
        }

        /// <summary>
        /// Resolves the device for every command. It returns the cached one if it is still
        /// connected; otherwise it tries up to 1 + retries times, so retries = 2 means three
        /// attempts.
        /// </summary>
        private async Task<IBLEDevice> GetConnectedDevice(CancellationToken token, int retries = AppConfiguration.Network.DefaultRetries, int retryDelay = AppConfiguration.Network.DefaultRetryDelay)
        {
            if (token.IsCancellationRequested)
            {
                token.ThrowIfCancellationRequested();
            }

            if (_session != null && _session.Connected)
            {
                return _session;
            }

            _session = null;
            // Every failed attempt, including the last, is followed by a wait of retryDelay
            // milliseconds. A successful attempt breaks out without waiting.
            var attempts = 1 + retries;

            for (int i = 0; i < attempts; i += 1)
            {
                if (token.IsCancellationRequested)
                {
                    token.ThrowIfCancellationRequested();
                }

                try
                {
                    var deviceResponse = await _adapterService.ConnectToDevice(_radioId, token);

                    if (deviceResponse.IsSuccess)
                    {
                        _session = deviceResponse.Payload;

                        // A type set on this session overrides whatever type the adapter gave the
                        // device, because the payload deserializers choose their layout from it.
                        if(DeviceType != BeaconTypeEnum.Unknown)
                        {
                            _session.DeviceType = DeviceType;
                        }

                        await _adapterService.UpdateSignalStatus(_session, token);

                        break;
                    }
                }
                catch (Exception)
                {
                    // Any exception from an attempt, including one from the signal-status update,
                    // clears _session and counts as a failed attempt.
                    _session = null;
                }

                await Task.Delay(retryDelay);
            }

            if (_session == null || !_session.Connected)
            {
                if (_newSession)
                {
                    throw new ErrorResultException(ResultEnum.UnableToConnect);
                }
                else
                {
                    throw new ErrorResultException(ResultEnum.LostConnection);
                }
            }

            // Pairing is checked only when it is enabled and a code is set. A rejected device is
            // detached from _session before it is disconnected, so later calls start a fresh
            // connect. The thrown error carries the pairing result.
            if (AppConfiguration.Network.PairingEnabled && !String.IsNullOrEmpty(PairingCode))
            {
                var pairingResponse = await VerifyConnection(MacAddress, PairingCode, token);

                if (!pairingResponse.IsSuccess)
                {
                    var unpairedDevice = _session;
                    _session = null;
                    await _adapterService.DisconnectFromDevice(unpairedDevice);
                    throw new ErrorResultException(pairingResponse.Result);
                }
            }

            _lastSignalStatus = _session.SignalStatus;

            return _session;
        }

        private void HandleDisconnection(IDevice device)
        {
            // Events arriving with no active session, or for any device other than _radioId, are
            // ignored.
            if(_session != null && device != null)
            {
                if(device.Id.Equals(_radioId))
                {
                    var session = _session;
                    // Hands the device instance from the event to the session before it is told of
                    // the disconnect.
                    session.Device = device;
                    // Fire-and-forget, so the event callback is not blocked; exceptions here are
                    // not observed. The task keeps this session even if the field is cleared.
                    Task.Run(async () =>
                    {
                        await session.OnDisconnected();
                    });
                }
            }
            
        }
    }
}
