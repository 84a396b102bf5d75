// Stand-in: a simulated Bluetooth LE radio and beacons for running the app without hardware.
// The adapter: scanning, connecting and disconnecting the simulated beacons as Plugin.BLE 1.x does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace BeaconRadio
{
    /// <summary>
    /// The simulated adapter. A scan lasts <see cref="ScanDurationMs"/> (at most ScanTimeout) and
    /// ends normally when stopped or cancelled, as Plugin.BLE's does; with Bluetooth off it finds
    /// nothing and connections fail.
    /// </summary>
    public sealed class SimulatedAdapter : IAdapter
    {
        private readonly SimulatedBluetooth _bluetooth;
        private readonly List<SimulatedDevice> _devices;
        private readonly List<IDevice> _discovered = new List<IDevice>();
        private readonly object _lock = new object();
        private CancellationTokenSource _scan;

        public SimulatedAdapter(SimulatedBluetooth bluetooth, IEnumerable<SimulatedBeacon> beacons)
        {
            _bluetooth = bluetooth;
            _devices = beacons.Select(b => new SimulatedDevice(b)).ToList();
            _bluetooth.StateChanged += (s, e) =>
            {
                if (!_bluetooth.IsOn)
                {
                    _devices.ForEach(d => LoseLink(d, "Bluetooth turned off."));
                }
            };
        }

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;
        public event EventHandler<DeviceEventArgs> DeviceConnected;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        /// <summary>How long a scan runs, in ms (simulated time; the app's ScanTimeout is 10 s).</summary>
        public int ScanDurationMs { get; set; } = 1500;

        /// <summary>How long connecting takes, in ms, whether it succeeds or fails.</summary>
        public int ConnectDelayMs { get; set; } = 150;

        public bool IsScanning { get; private set; }
        public int ScanTimeout { get; set; } = 10000;
        public ScanMode ScanMode { get; set; }

        public IList<IDevice> DiscoveredDevices
        {
            get
            {
                lock (_lock)
                {
                    return _discovered.ToList();
                }
            }
        }

        /// <summary>Every simulated device, in range or not.</summary>
        public IReadOnlyList<SimulatedDevice> Devices
        {
            get { return _devices; }
        }

        public async Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (IsScanning)
            {
                Trace.Message("Adapter: Already scanning!");
                return;
            }

            IsScanning = true;
            var scan = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            lock (_lock)
            {
                _discovered.Clear();
                _scan = scan;
            }

            try
            {
                // serviceUuids, allowDuplicatesKey and ScanMode are never read here. Every
                // in-range device is reported once, while Plugin.BLE passes the service UUIDs and
                // scan mode to the platform scanner.
                var duration = Math.Min(ScanDurationMs, ScanTimeout);
                var inRange = _bluetooth.IsOn ? _devices.Where(d => d.Beacon.InRange).ToList() : new List<SimulatedDevice>();
                var step = duration / (inRange.Count + 1);
                foreach (var device in inRange)
                {
                    await Task.Delay(step, scan.Token);
                    if (deviceFilter == null || deviceFilter(device))
                    {
                        lock (_lock)
                        {
                            _discovered.Add(device);
                        }

                        DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = device });
                    }
                }

                await Task.Delay(duration - step * inRange.Count, scan.Token);
                Trace.Message("Adapter: Scan timeout has elapsed.");
            }
            catch (OperationCanceledException)
            {
                Trace.Message("Adapter: Scan was cancelled.");
            }
            finally
            {
                lock (_lock)
                {
                    _scan = null;
                }

                IsScanning = false;
                scan.Dispose();
            }
        }

        public Task StopScanningForDevicesAsync()
        {
            CancellationTokenSource scan;
            lock (_lock)
            {
                scan = _scan;
            }

            try
            {
                scan?.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }

            return Task.CompletedTask;
        }

        /// <summary>Connects and raises DeviceConnected; an out-of-range device throws DeviceConnectionException.</summary>
        public async Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default(ConnectParameters), CancellationToken cancellationToken = default(CancellationToken))
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // connectParameters is ignored in this stub, while Plugin.BLE passes it on to the
            // platform's connect call.
            await Connect(Find(device.Id), device.Id, cancellationToken);
        }

        /// <summary>Finds the device by Id (no scan needed) and connects it.</summary>
        public async Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default(ConnectParameters), CancellationToken cancellationToken = default(CancellationToken))
        {
            var device = Find(deviceGuid);
            // connectParameters is ignored here too, unlike Plugin.BLE, which uses it when
            // connecting.
            await Connect(device, deviceGuid, cancellationToken);
            return device;
        }

        /// <summary>Disconnects; DeviceDisconnected is raised with the device before the task completes.</summary>
        public async Task DisconnectDeviceAsync(IDevice device)
        {
            var simulated = device == null ? null : Find(device.Id);
            if (simulated == null || simulated.State != DeviceState.Connected)
            {
                Trace.Message("Disconnect async: device {0} not in the list of connected devices.", device?.Name);
                return;
            }

            await Task.Delay(20);
            simulated.OnDisconnected();
            DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = simulated });
        }

        private SimulatedDevice Find(Guid id)
        {
            return _devices.FirstOrDefault(d => d.Id == id);
        }

        private async Task Connect(SimulatedDevice device, Guid id, CancellationToken token)
        {
            if (device != null && device.State == DeviceState.Connected)
            {
                return;
            }

            if (device != null)
            {
                device.State = DeviceState.Connecting;
            }

            var cancelled = false;
            try
            {
                await Task.Delay(ConnectDelayMs, token);
            }
            catch (OperationCanceledException)
            {
                cancelled = true;
            }

            if (cancelled || device == null || !device.Beacon.InRange || !_bluetooth.IsOn)
            {
                if (device != null)
                {
                    device.State = DeviceState.Disconnected;
                }

                token.ThrowIfCancellationRequested();
                throw new DeviceConnectionException(id, device?.Name, _bluetooth.IsOn ? "GATT error 133: device not reachable." : "Bluetooth is off.");
            }

            device.State = DeviceState.Connected;
            DeviceConnected?.Invoke(this, new DeviceEventArgs { Device = device });
        }

        private void LoseLink(SimulatedDevice device, string message)
        {
            if (device.State == DeviceState.Connected)
            {
                device.OnDisconnected();
                DeviceConnectionLost?.Invoke(this, new DeviceErrorEventArgs { Device = device, ErrorMessage = message });
            }
        }
    }
}
