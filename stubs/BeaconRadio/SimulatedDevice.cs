// Stand-in: a simulated Bluetooth LE radio and beacons for running the app without hardware.
// The beacon as a Plugin.BLE device: its GATT service and its two characteristics.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace BeaconRadio
{
    /// <summary>
    /// A simulated beacon seen through the radio: Id, name "07"/"08", RSSI, the MAC as a
    /// ManufacturerSpecificData record, connection state and the beacon's GATT service.
    /// </summary>
    public sealed class SimulatedDevice : IDevice
    {
        public static readonly Guid ServiceId = new Guid("14839ac4-7d7e-415c-9a42-167340cf2339");
        public static readonly Guid RequestId = new Guid("ba04c4b2-892b-43be-b69c-5d13f2195392");
        public static readonly Guid ResponseId = new Guid("0734594a-a8e7-4b1a-a6b1-cd5243059a57");

        private readonly SimulatedService _service;

        public SimulatedDevice(SimulatedBeacon beacon)
        {
            Beacon = beacon;
            AdvertisementRecords = new List<AdvertisementRecord>
            {
                new AdvertisementRecord(AdvertisementRecordType.CompleteLocalName, System.Text.Encoding.ASCII.GetBytes(beacon.Name)),
                new AdvertisementRecord(AdvertisementRecordType.ManufacturerSpecificData, (byte[])beacon.Mac.Clone())
            };
            _service = new SimulatedService(this);
        }

        public SimulatedBeacon Beacon { get; private set; }

        public Guid Id
        {
            get { return Beacon.Id; }
        }

        public string Name
        {
            get { return Beacon.Name; }
        }

        public int Rssi
        {
            get { return Beacon.Rssi; }
        }

        /// <summary>The device itself; its ToString is the MAC, as Android's BluetoothDevice gives it.</summary>
        public object NativeDevice
        {
            get { return this; }
        }

        public DeviceState State { get; internal set; }

        public IList<AdvertisementRecord> AdvertisementRecords { get; private set; }

        internal SimulatedCharacteristic Response
        {
            get { return _service.Response; }
        }

        /// <summary>The beacon service while connected; null for any other id or when disconnected.</summary>
        public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult<IService>(State == DeviceState.Connected && id == ServiceId ? _service : null);
        }

        public Task<bool> UpdateRssiAsync()
        {
            return Task.FromResult(State == DeviceState.Connected);
        }

        /// <summary>The link is gone: updates stop, queued notifications and the beacon's pending reply are dropped.</summary>
        internal void OnDisconnected()
        {
            State = DeviceState.Disconnected;
            _service.Response.Reset();
            Beacon.OnDisconnected();
        }

        public override string ToString()
        {
            return BitConverter.ToString(Beacon.Mac).Replace("-", ":");
        }
    }

    /// <summary>
    /// The beacon's GATT service with its request and response characteristics.
    /// </summary>
    public sealed class SimulatedService : IService
    {
        private readonly SimulatedCharacteristic _request;

        internal SimulatedService(SimulatedDevice device)
        {
            _request = new SimulatedCharacteristic(device, true);
            Response = new SimulatedCharacteristic(device, false);
        }

        internal SimulatedCharacteristic Response { get; private set; }

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            ICharacteristic result = id == SimulatedDevice.RequestId ? _request : id == SimulatedDevice.ResponseId ? Response : null;
            return Task.FromResult(result);
        }
    }

    /// <summary>
    /// The request characteristic (written: each frame goes to the beacon) or the response
    /// characteristic (notifies: the beacon's replies, one at a time, in order, a few ms apart, on a
    /// background task, only after StartUpdatesAsync).
    /// </summary>
    public sealed class SimulatedCharacteristic : ICharacteristic
    {
        /// <summary>Milliseconds between two notifications.</summary>
        public static int NotificationGapMs = 5;

        private readonly SimulatedDevice _device;
        private readonly bool _isRequest;
        private readonly Channel<byte[]> _queue = Channel.CreateUnbounded<byte[]>();
        private readonly object _lock = new object();
        private Task _pump;
        private bool _notifying;

        internal SimulatedCharacteristic(SimulatedDevice device, bool isRequest)
        {
            _device = device;
            _isRequest = isRequest;
        }

        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        public byte[] Value { get; private set; }

        public CharacteristicWriteType WriteType { get; set; }

        public async Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!_isRequest)
            {
                throw new InvalidOperationException("Characteristic does not support write.");
            }

            if (_device.State != DeviceState.Connected)
            {
                throw new InvalidOperationException("Device is not connected.");
            }

            await Task.Delay(2, cancellationToken);
            var notifications = _device.Beacon.Receive(data);
            _device.Response.Enqueue(notifications);
            return true;
        }

        public Task StartUpdatesAsync()
        {
            if (_isRequest)
            {
                throw new InvalidOperationException("Characteristic does not support notify.");
            }

            _notifying = true;
            return Task.CompletedTask;
        }

        public Task StopUpdatesAsync()
        {
            _notifying = false;
            return Task.CompletedTask;
        }

        internal void Enqueue(IEnumerable<byte[]> notifications)
        {
            foreach (var notification in notifications)
            {
                _queue.Writer.TryWrite(notification);
            }

            lock (_lock)
            {
                _pump = _pump ?? Task.Run(PumpAsync);
            }
        }

        internal void Reset()
        {
            _notifying = false;
            while (_queue.Reader.TryRead(out _))
            {
            }
        }

        private async Task PumpAsync()
        {
            while (await _queue.Reader.WaitToReadAsync())
            {
                await Task.Delay(NotificationGapMs);
                byte[] notification;
                if (!_queue.Reader.TryRead(out notification) || !_notifying || _device.State != DeviceState.Connected)
                {
                    continue;
                }

                Value = notification;
                try
                {
                    ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
                }
                catch (Exception e)
                {
                    Trace.Message("ValueUpdated handler failed: {0}", e.Message);
                }
            }
        }
    }
}
