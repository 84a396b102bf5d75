// Stand-in: a simulated Bluetooth LE radio and beacons for running the app without hardware.
// The radio's entry point, its JSON file and the simulated Bluetooth state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Plugin.BLE.Abstractions.Contracts;

namespace BeaconRadio
{
    /// <summary>
    /// The simulated radio: the <see cref="IBluetoothLE"/> and <see cref="IAdapter"/> pair a host
    /// registers in place of Plugin.BLE, hosting the beacons described in a JSON file.
    /// </summary>
    public sealed class SimulatedRadio
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        public SimulatedRadio(RadioFile file, bool forceBluetoothOff = false)
        {
            Bluetooth = new SimulatedBluetooth(file.BluetoothOn && !forceBluetoothOff);
            Beacons = file.Beacons.Select(spec => new SimulatedBeacon(spec)).ToList();
            Adapter = new SimulatedAdapter(Bluetooth, Beacons);
        }

        public SimulatedBluetooth Bluetooth { get; private set; }
        public SimulatedAdapter Adapter { get; private set; }
        public IReadOnlyList<SimulatedBeacon> Beacons { get; private set; }

        /// <summary>
        /// Reads the beacon file. The beacons keep their state in memory only; the file is not
        /// written back.
        /// </summary>
        public static SimulatedRadio Load(string path, bool forceBluetoothOff = false)
        {
            var file = JsonSerializer.Deserialize<RadioFile>(File.ReadAllText(path), JsonOptions);
            return new SimulatedRadio(file, forceBluetoothOff);
        }
    }

    /// <summary>
    /// The phone's Bluetooth: On or Off, from the file, and switchable at run time.
    /// </summary>
    public sealed class SimulatedBluetooth : IBluetoothLE
    {
        public SimulatedBluetooth(bool on)
        {
            State = on ? BluetoothState.On : BluetoothState.Off;
        }

        /// <summary>Raised after <see cref="SetOn"/> changed the state.</summary>
        public event EventHandler StateChanged;

        public BluetoothState State { get; private set; }

        public bool IsOn
        {
            get { return State == BluetoothState.On; }
        }

        /// <summary>Turning it off drops every connection (the adapter raises DeviceConnectionLost).</summary>
        public void SetOn(bool on)
        {
            var state = on ? BluetoothState.On : BluetoothState.Off;
            if (state != State)
            {
                State = state;
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The beacon file: <c>{ "BluetoothOn": true, "Beacons": [ … ] }</c>.
    /// </summary>
    public sealed class RadioFile
    {
        public bool BluetoothOn { get; set; } = true;
        public List<BeaconSpec> Beacons { get; set; } = new List<BeaconSpec>();
    }

    /// <summary>
    /// One beacon of the file. Config keys are the field names of beacon-protocol.md's config
    /// layouts (see <see cref="SimulatedBeacon"/>); Alarms keys are X, Y, Z, Temperature, Pressure,
    /// Liquid.
    /// </summary>
    public sealed class BeaconSpec
    {
        public Guid Id { get; set; }
        public string Type { get; set; } = "07";
        public string Mac { get; set; }
        public string PairingCode { get; set; }
        public uint Serial { get; set; }
        public int Rssi { get; set; } = -60;
        public bool InRange { get; set; } = true;
        public long ClockOffsetSeconds { get; set; }
        public ushort Firmware { get; set; }
        public ushort VelocityOption { get; set; }
        public double BatteryVolts { get; set; } = 3.0;
        public double RuntimeHours { get; set; }
        public int ReadingDays { get; set; } = 5;
        public int ReadingIntervalMinutes { get; set; } = 15;
        public Dictionary<string, JsonElement> Config { get; set; } = new Dictionary<string, JsonElement>();
        public Dictionary<string, AlarmSpec> Alarms { get; set; } = new Dictionary<string, AlarmSpec>();
    }

    /// <summary>
    /// A stored alarm: its raw value and how long before the load it happened.
    /// </summary>
    public sealed class AlarmSpec
    {
        public int Value { get; set; }
        public int MinutesAgo { get; set; }
    }
}
