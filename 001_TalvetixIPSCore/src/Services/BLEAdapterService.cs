/*
 * Wraps a Plugin.BLE adapter to scan for, look up, connect to and disconnect from devices, and
 * hands back IBLEDevice wrappers made by the injected factory. GetDevice first reads the adapter's
 * DiscoveredDevices list and falls back to DiscoverDevices, whose scan keeps only devices accepted
 * by FilterDevice. The connect and disconnect paths attach a short-lived adapter event handler to
 * capture the native device reported for that call, then call Prepare or Release on the wrapper.
 * Callers can attach their own connection event handlers through BindEventListener and detach them
 * with UnBindEventListener.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Contracts.Factories;
using Talvetix.IPS.Core.Network.Response;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core.Services
{
	public class BLEAdapterService : IBLEAdapterService
	{
        private IAdapter _bleAdapter;

        private IBLEDeviceFactory _bleDeviceFactory;

        public BLEAdapterService(IAdapter bleAdapter, IBLEDeviceFactory bleDeviceFactory)
        {
            _bleAdapter = bleAdapter;
            // The awaited scan in DiscoverDevices ends when this timeout elapses or its token is
            // cancelled, so this value sets how long each discovery call takes.
            _bleAdapter.ScanTimeout = AppConfiguration.Network.ScanTime;
			_bleAdapter.ScanMode = ScanMode.LowLatency;
            _bleDeviceFactory = bleDeviceFactory;
			_bleAdapter.DeviceDiscovered += (s, a) => { };
        }

        public async Task<IBLEDevice> GetDevice(Guid radioId, bool discover = true, CancellationToken token = default(CancellationToken))
        {
            // Only devices already in the adapter's discovered list are found here; a device no
            // scan has seen takes the discover path below.
            var device = _bleAdapter.DiscoveredDevices.Where(d => d.Id.Equals(radioId)).FirstOrDefault();

            if(device != null)
            {
                return _bleDeviceFactory.GetBLEDevice(device);
            }
            else if(discover)
            {
                await DiscoverDevices(token);
                // The recursive call passes discover as false, so at most one scan runs per
                // lookup; if the device is still not listed, that inner call throws
                // UnableToConnect.
                var refreshedDevice = await GetDevice(radioId, false, token);

				if(refreshedDevice != null)
                {
                    return refreshedDevice;
                }
            }

            throw new ErrorResultException(ResultEnum.UnableToConnect);
        }

		public async Task<BLEPayloadResponse<List<IBLEDevice>>> DiscoverDevices(CancellationToken token)
        {
			var discoveredDevices = new List<IBLEDevice>();
            
			// No service filter is passed, so devices are selected only by FilterDevice; the await
			// returns once the scan stops.
			await _bleAdapter.StartScanningForDevicesAsync(null, FilterDevice, false, token);

            foreach(var device in _bleAdapter.DiscoveredDevices)
            {
                discoveredDevices.Add(_bleDeviceFactory.GetBLEDevice(device));
			}

			return new BLEPayloadResponse<List<IBLEDevice>>(ResultEnum.Success, discoveredDevices);
        }

		/// <summary>
		/// Accepts a device only when at least one advertisement record passes IsMacAddress and its
		/// lowercased name contains any entry of NamesToScanFor. Entries are compared as stored, so
		/// an entry with capitals never matches; for example, the entry "ab" matches the name
		/// "AB-12". A device with a null name is rejected.
		/// </summary>
		private bool FilterDevice(IDevice device)
		{
			var isTam = false;
			var hasMacAddress = false;

			device.AdvertisementRecords.ForEach(record =>
			{
				if(record.IsMacAddress())
				{
					hasMacAddress = true;
				}
			});

			if(device.Name != null)
			{
				AppConfiguration.Network.NamesToScanFor.ForEach(n =>
				{
					if (device.Name.ToLower().Contains(n))
					{
						isTam = true;
					}
				});
			}

			return isTam && hasMacAddress;
		}

        public async Task<BLEResponse> UpdateSignalStatus(IBLEDevice bleDevice, CancellationToken token)
        {
            // The value returned by UpdateRssiAsync is passed straight to the BLEResponse
            // constructor.
            var rssi = await bleDevice.Device.UpdateRssiAsync();
            return new BLEResponse(rssi);
        }

		/// <summary>
		/// Adds each non-null handler of the listener to the matching adapter event. Binding the
		/// same listener twice adds its handlers twice, and UnBindEventListener removes them only
		/// when given equal delegates.
		/// </summary>
		public void BindEventListener(IBLEEventListener listener)
		{
			if(listener.OnDeviceConnected != null)
			{
				_bleAdapter.DeviceConnected += listener.OnDeviceConnected;
			}
			if(listener.OnDeviceDisconnected != null)
			{
				_bleAdapter.DeviceDisconnected += listener.OnDeviceDisconnected;
			}
			if(listener.OnDeviceConnectionLost != null)
			{
				_bleAdapter.DeviceConnectionLost += listener.OnDeviceConnectionLost;
			}
		}

		public void UnBindEventListener(IBLEEventListener listener)
		{
			if(listener.OnDeviceConnected != null)
			{
				_bleAdapter.DeviceConnected -= listener.OnDeviceConnected;
			}
			if(listener.OnDeviceDisconnected != null)
			{
				_bleAdapter.DeviceDisconnected -= listener.OnDeviceDisconnected;
			}
			if(listener.OnDeviceConnectionLost != null)
			{
				_bleAdapter.DeviceConnectionLost -= listener.OnDeviceConnectionLost;
			}
		}

        public async Task<BLEResponse> ConnectToDevice(IBLEDevice bleDevice, CancellationToken token)
        {
			// An already connected device is reported as success without reconnecting or calling
			// Prepare again.
			if(bleDevice.Connected)
			{
				return new BLEResponse(ResultEnum.Success);
			}

            var nativeDev = await ConnectToNativeDevice(bleDevice.Device, token);
            // Prepare receives the device captured from the DeviceConnected event, which is null
            // if that event did not fire during the connect.
            await bleDevice.Prepare(nativeDev);

			return new BLEResponse(ResultEnum.Success);
        }

        public async Task<BLEPayloadResponse<IBLEDevice>> ConnectToDevice(Guid RadioId, CancellationToken token)
        {
            var parameters = new ConnectParameters();

            try
            {
				if(_bleAdapter.IsScanning)
				{
					await _bleAdapter.StopScanningForDevicesAsync();
				}

                // Connects by id through ConnectToKnownDeviceAsync after any running scan has been
                // stopped; a null result is turned into a DeviceConnectionException.
                var device = await Task.Run(() => _bleAdapter.ConnectToKnownDeviceAsync(RadioId, parameters, token));

                if (device == null)
                {
                    throw new DeviceConnectionException(RadioId, "tam", "Unable to connect by radio id.");
                }

                var bleDevice = _bleDeviceFactory.GetBLEDevice(device);
				// Unlike the other overload, Prepare gets the wrapper's own Device rather than one
				// captured from an adapter event.
				await bleDevice.Prepare(bleDevice.Device);
                return new BLEPayloadResponse<IBLEDevice>(bleDevice);
            }
            catch (DeviceConnectionException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private async Task<IDevice> ConnectToNativeDevice(IDevice device, CancellationToken token)
        {
            var parameters = new ConnectParameters();
            IDevice connectedDevice = null;

            // Records whichever device the adapter reports as connected while the await below
            // runs. It does not compare that device with the argument, and connectedDevice stays
            // null if no event arrives.
            EventHandler<DeviceEventArgs> eventHandler = (sender, args) =>
            {
                connectedDevice = args.Device;
            };

            _bleAdapter.DeviceConnected += eventHandler;
            try
            {
                await _bleAdapter.ConnectToDeviceAsync(device, parameters, token);
            }
            finally
            {
                // Removed also when ConnectToDeviceAsync throws.
                _bleAdapter.DeviceConnected -= eventHandler;
            }

            return connectedDevice;
		}

		public async Task<BLEResponse> DisconnectFromDevice(IBLEDevice bleDevice)
        {
			if(!bleDevice.Connected)
			{
				return new BLEResponse(ResultEnum.Success);
			}

			// Release runs before the native disconnect, while the link is still up.
			await bleDevice.Release();
			// The wrapper's Device is replaced by the device reported in DeviceDisconnected, or by
			// null if that event did not fire during the call.
			bleDevice.Device = await DisconnectFromNativeDevice(bleDevice.Device);
			return new BLEResponse(ResultEnum.Success);
        }

        private async Task<IDevice> DisconnectFromNativeDevice(IDevice device)
        {
            IDevice disconnectedDevice = null;

            EventHandler<DeviceEventArgs> eventHandler = (sender, args) =>
            {
				disconnectedDevice = args.Device;
			};

            _bleAdapter.DeviceDisconnected += eventHandler;
            try
            {
                await _bleAdapter.DisconnectDeviceAsync(device);
            }
            finally
            {
                _bleAdapter.DeviceDisconnected -= eventHandler;
            }

            return disconnectedDevice;
        }
	}
}
