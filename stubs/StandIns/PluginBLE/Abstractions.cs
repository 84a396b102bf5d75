// Stand-in for the Plugin.BLE 1.x abstractions (Plugin.BLE.Abstractions.*), which no registry
// serves: the interfaces, enums, event args, exception and Trace that the app names. The
// simulated radio that implements them lives beside this in stubs/.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// Only four advertisement data types exist in this stub; the plugin's enum defines many more,
    /// so records of any other type cannot be named with it here.
    /// </summary>
    public enum AdvertisementRecordType
    {
        UuidsIncomplete128Bit = 0x06,
        UuidsComplete128Bit = 0x07,
        CompleteLocalName = 0x09,
        ManufacturerSpecificData = 0xFF
    }

    /// <summary>
    /// One record of a device's advertisement.
    /// </summary>
    public class AdvertisementRecord
    {
        public AdvertisementRecord(AdvertisementRecordType type, byte[] data)
        {
            Type = type;
            Data = data;
        }

        public AdvertisementRecordType Type { get; private set; }
        public byte[] Data { get; private set; }
    }

    public enum CharacteristicWriteType
    {
        Default,
        WithResponse,
        WithoutResponse
    }

    public enum DeviceState
    {
        Disconnected,
        Connecting,
        Connected,
        Limited
    }

    public struct ConnectParameters
    {
    }

    /// <summary>
    /// The plugin's diagnostic output.
    /// </summary>
    public static class Trace
    {
        public static void Message(string format, params object[] args)
        {
            // This stub always writes the message to Debug output; the plugin instead passes it to
            // its settable Trace.TraceImplementation delegate and drops it while that delegate is
            // unset.
            System.Diagnostics.Debug.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    public enum BluetoothState
    {
        Unknown,
        Unavailable,
        Unauthorized,
        TurningOn,
        On,
        TurningOff,
        Off
    }

    public enum ScanMode
    {
        Passive,
        LowPower,
        Balanced,
        LowLatency
    }

    public interface IBluetoothLE
    {
        BluetoothState State { get; }
        bool IsOn { get; }
    }

    public interface IAdapter
    {
        event EventHandler<DeviceEventArgs> DeviceDiscovered;
        event EventHandler<DeviceEventArgs> DeviceConnected;
        event EventHandler<DeviceEventArgs> DeviceDisconnected;
        event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        bool IsScanning { get; }
        int ScanTimeout { get; set; }
        ScanMode ScanMode { get; set; }
        IList<IDevice> DiscoveredDevices { get; }

        Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default(CancellationToken));
        Task StopScanningForDevicesAsync();
        Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default(ConnectParameters), CancellationToken cancellationToken = default(CancellationToken));
        Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, ConnectParameters connectParameters = default(ConnectParameters), CancellationToken cancellationToken = default(CancellationToken));
        Task DisconnectDeviceAsync(IDevice device);
    }

    public interface IDevice
    {
        Guid Id { get; }
        string Name { get; }
        int Rssi { get; }
        object NativeDevice { get; }
        DeviceState State { get; }
        IList<AdvertisementRecord> AdvertisementRecords { get; }

        Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default(CancellationToken));
        Task<bool> UpdateRssiAsync();
    }

    public interface IService
    {
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        byte[] Value { get; }
        CharacteristicWriteType WriteType { get; set; }

        Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default(CancellationToken));
        Task StartUpdatesAsync();
        Task StopUpdatesAsync();
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    using Plugin.BLE.Abstractions.Contracts;

    public class DeviceEventArgs : System.EventArgs
    {
        public IDevice Device;
    }

    public class DeviceErrorEventArgs : DeviceEventArgs
    {
        public string ErrorMessage;
    }

    public class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        public CharacteristicUpdatedEventArgs(ICharacteristic characteristic)
        {
            Characteristic = characteristic;
        }

        public ICharacteristic Characteristic { get; set; }
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    /// <summary>
    /// A connection to a device failed.
    /// </summary>
    public class DeviceConnectionException : Exception
    {
        public DeviceConnectionException(Guid deviceId, string deviceName, string message) : base(message)
        {
            DeviceId = deviceId;
            DeviceName = deviceName;
        }

        public Guid DeviceId { get; private set; }
        public string DeviceName { get; private set; }
    }
}
