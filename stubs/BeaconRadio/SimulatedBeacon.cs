// Stand-in: a simulated Bluetooth LE radio and beacons for running the app without hardware.
// One beacon's state and its answers, byte for byte per ../shared/beacon-protocol.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin.BLE.Abstractions;

namespace BeaconRadio
{
    /// <summary>
    /// A simulated BeaconII ("07") or SealBeacon ("08"): config, clock, alarms and readings, and the
    /// protocol: request frames in (<see cref="Receive"/>), notifications out.
    /// </summary>
    public sealed class SimulatedBeacon
    {
        private const int FrameDataMax = 15;
        private const int PacketDataMax = 17;
        private const int BatchSize = 60;
        private const int Day = 86400;
        private const byte Success = 0xAA;
        private const byte Failure = 0xDD;
        private static readonly byte[] EndPattern = { 0xAA, 0x55, 0xAA, 0x55, 0xAA, 0x55, 0xAA };

        // Config layouts: u16 fields in order, then the f32 / asset-tag fields at their offsets.
        private static readonly string[] BeaconIIFields =
        {
            "XEnabled", "XThreshold", "YEnabled", "YThreshold", "ZEnabled", "ZThreshold", "LedAlarmResetHour",
            "TemperatureAlarmThreshold", "ReadRateInterval", "DataAveraging", "DataLoggingInterval",
            "RuntimeVibrationAlarmThreshold", "RuntimeThreshold", "RuntimeThresholdEnabled", "TemperatureEnabled",
            "DataTriggerType", "FFTInterval"
        };
        private static readonly string[] SealFields =
        {
            "YEnabled", "YThreshold", "PressureEnabled", "PressureLow", "TemperatureEnabled", "PressureHigh",
            "LedAlarmResetHour", "PresenceOfLiquidEnabled", "PresenceOfLiquidHigh", "ReadRate",
            "PresenceOfLiquidLow", "Averaging", "Logging"
        };
        private static readonly Dictionary<string, int> SealExtraFields = new Dictionary<string, int>
        {
            { "TemperatureLow", 26 }, { "TemperatureHigh", 30 }, { "DataTriggerType", 50 }, { "FFTInterval", 52 }
        };
        private const int AssetTagOffset = 34;

        private readonly object _lock = new object();
        private readonly BeaconSpec _spec;
        private readonly Random _random;
        private readonly List<Reading> _readings = new List<Reading>();
        private readonly Dictionary<string, int[]> _alarms = new Dictionary<string, int[]>();
        private readonly byte _batteryCode;
        private byte[] _config;
        private long _clockOffset;
        private long _nextSlot;
        private uint _runtime;
        private List<byte> _request;
        private List<byte[]> _reply;
        private int _batchStart;

        public SimulatedBeacon(BeaconSpec spec)
        {
            _spec = spec;
            if (spec.Type != "07" && spec.Type != "08")
            {
                throw new InvalidDataException("Beacon type must be \"07\" or \"08\": " + spec.Type);
            }

            Mac = spec.Mac.Split(':').Select(h => Convert.ToByte(h, 16)).ToArray();
            if (Mac.Length != 6)
            {
                throw new InvalidDataException("Beacon MAC must have 6 bytes: " + spec.Mac);
            }

            InRange = spec.InRange;
            _random = new Random((int)spec.Serial);
            _clockOffset = spec.ClockOffsetSeconds;
            _runtime = (uint)(spec.RuntimeHours * 3600);
            _batteryCode = (byte)Math.Clamp(Math.Round((spec.BatteryVolts - 2.2) * 59 / 1.8), 0, 59);
            _config = BuildConfig(spec);
            foreach (var alarm in spec.Alarms)
            {
                if (!(IsSeal ? new[] { "Y", "Pressure", "Liquid", "Temperature" } : new[] { "X", "Y", "Z", "Temperature" }).Contains(alarm.Key))
                {
                    throw new InvalidDataException("Unknown alarm for type " + spec.Type + ": " + alarm.Key);
                }

                _alarms[alarm.Key] = new[] { alarm.Value.Value, (int)(Clock - alarm.Value.MinutesAgo * 60L) };
            }

            var interval = Math.Max(1, spec.ReadingIntervalMinutes) * 60L;
            _nextSlot = (Clock - spec.ReadingDays * (long)Day) / interval * interval;
            CatchUp(interval);
        }

        public Guid Id
        {
            get { return _spec.Id; }
        }

        /// <summary>The advertised name: "07" BeaconII, "08" SealBeacon.</summary>
        public string Name
        {
            get { return _spec.Type; }
        }

        public bool IsSeal
        {
            get { return _spec.Type == "08"; }
        }

        public byte[] Mac { get; private set; }

        public int Rssi
        {
            get { return _spec.Rssi; }
        }

        /// <summary>Out of range: not found by scans, connections fail.</summary>
        public bool InRange { get; set; }

        /// <summary>The beacon's clock: real UTC now plus its offset, in Unix seconds.</summary>
        public long Clock
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + _clockOffset; }
        }

        /// <summary>A copy of the stored readings, oldest first.</summary>
        public List<Reading> GetReadings()
        {
            lock (_lock)
            {
                CatchUp(LoggingInterval);
                return _readings.ToList();
            }
        }

        /// <summary>The wire form of a reading (14 bytes BeaconII, 12 bytes SealBeacon).</summary>
        public byte[] Encode(Reading r)
        {
            var b = new List<byte> { 1 };
            Put32(b, r.Timestamp);
            if (IsSeal)
            {
                b.Add(r.Y);
                Put16(b, r.Pressure);
                Put16(b, r.Liquid);
                Put16(b, (ushort)r.Temperature);
            }
            else
            {
                b.Add(r.X);
                b.Add(r.Y);
                b.Add(r.Z);
                Put16(b, (ushort)r.Temperature);
                Put32(b, r.Runtime);
            }

            return b.ToArray();
        }

        /// <summary>
        /// Raised for each frame written to the beacon, so a host can tell that the app is talking
        /// to it.
        /// </summary>
        public event Action FrameReceived;

        /// <summary>
        /// Takes one frame written to the request characteristic; returns the notifications to send,
        /// in order (none while a split request is incomplete, and none for an acknowledgement that
        /// ends a reply).
        /// </summary>
        public IList<byte[]> Receive(byte[] frame)
        {
            FrameReceived?.Invoke();
            lock (_lock)
            {
                if (frame.Length < 5)
                {
                    return new byte[0][];
                }

                if (frame[0] != frame.Length - 1 || Crc(frame, frame.Length - 1) != frame[frame.Length - 1])
                {
                    Trace.Message("Beacon {0}: bad frame {1}", Name, BitConverter.ToString(frame));
                    _request = null;
                    return Command(frame, Failure);
                }

                if (_request != null && (_request[1] != frame[1] || _request[2] != frame[2] || _request[3] != frame[3]))
                {
                    _request = null;
                }

                _request = _request ?? frame.Take(4).ToList();
                _request.AddRange(frame.Skip(4).Take(frame.Length - 5));
                if (frame.Length - 5 >= FrameDataMax)
                {
                    return new byte[0][];
                }

                var request = _request.ToArray();
                _request = null;
                return Answer(request);
            }
        }

        /// <summary>The link dropped: a half-received request and an unfinished reply are forgotten.</summary>
        public void OnDisconnected()
        {
            lock (_lock)
            {
                _request = null;
                _reply = null;
            }
        }

        private IList<byte[]> Answer(byte[] request)
        {
            var op = (request[1] << 8) | request[2];
            var inst = request[3];
            var p = request.Skip(4).ToArray();

            // Acknowledgement of a full batch: 0x0304 with params 00 00 00 00 AA|DD.
            if (op == 0x0304 && p.Length == 5 && p.Take(4).All(b => b == 0))
            {
                if (_reply == null)
                {
                    return new byte[0][];
                }

                _batchStart += p[4] == Success ? BatchSize : 0;
                return NextBatch();
            }

            _reply = null;
            CatchUp(LoggingInterval);
            switch (op)
            {
                case 0x0301: return Read(inst, Snapshot());
                case 0x0304: return Read(inst, Lzss.Compress(Records(p.Length >= 2 ? Get16(p, 0) : p.Length == 1 ? p[0] : 0, false)));
                case 0x030F: return Read(inst, Records(1, true));
                case 0x0305: return Read(inst, _config);
                case 0x0306: return Read(inst, Bytes(b => Put32(b, (uint)Clock)));
                case 0x0308: return Read(inst, new[] { (byte)Math.Clamp(Math.Round((_spec.BatteryVolts - 2.2) * 256 / 1.8), 0, 255) });
                case 0x030D: return Read(inst, Bytes(b => { Put32(b, _spec.Serial); Put32(b, (uint)Clock); Put16(b, _spec.Firmware); Put16(b, _spec.VelocityOption); }));
                case 0x030E: return Read(inst, Encode(_readings.Count > 0 ? _readings[_readings.Count - 1] : Measure(Clock, 0)));
                case 0x10F1: return Command(request, Do(p.Length == _config.Length, () => _config = p));
                case 0x10F2: return Command(request, Do(true, () => _readings.Clear()));
                case 0x10F3: return Command(request, Do(true, () => _alarms.Clear()));
                case 0x10F4: return Command(request, Do(p.Length == 4, () => _clockOffset = Get32(p, 0) - DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
                case 0x10F5: return Command(request, Do(!IsSeal && IsOne(p), () => _runtime = 0));
                case 0x10F7: return Command(request, Do(IsSeal && IsOne(p), () => _alarms.Remove("Liquid")));
                case 0x10F8: return Command(request, Do(p.Length == 10 && p.Take(6).SequenceEqual(Mac) && uint.TryParse(_spec.PairingCode, out var code) && Get32(p, 6) == code, () => { }));
                default: return Command(request, Failure);
            }
        }

        private static byte Do(bool ok, Action action)
        {
            if (ok)
            {
                action();
            }

            return ok ? Success : Failure;
        }

        private static bool IsOne(byte[] p)
        {
            return p.Length == 2 && Get16(p, 0) == 1;
        }

        /// <summary>Command reply: <c>05 opHi opLo inst result crc</c> (opHi is 0x10 for every write).</summary>
        private static byte[][] Command(byte[] request, byte result)
        {
            var reply = new byte[] { 5, request[1], request[2], request[3], result, 0 };
            reply[5] = Crc(reply, 5);
            return new[] { reply };
        }

        /// <summary>
        /// Read reply: payload + end pattern cut into packets <c>[seqWord][≤17 data][crc]</c>, seqId
        /// 1..60 per batch, 0x8000 on the last packet; sends the first batch.
        /// </summary>
        private IList<byte[]> Read(byte inst, byte[] payload)
        {
            var bytes = payload.Concat(EndPattern).ToArray();
            var count = (bytes.Length + PacketDataMax - 1) / PacketDataMax;
            _reply = new List<byte[]>();
            for (var i = 0; i < count; i++)
            {
                var word = ((i % BatchSize + 1) << 4) | (inst & 0x0F) | (i == count - 1 ? 0x8000 : 0);
                var packet = new List<byte> { (byte)(word >> 8), (byte)word };
                packet.AddRange(bytes.Skip(i * PacketDataMax).Take(PacketDataMax));
                packet.Add(Crc(packet, packet.Count));
                _reply.Add(packet.ToArray());
            }

            _batchStart = 0;
            return NextBatch();
        }

        private IList<byte[]> NextBatch()
        {
            var batch = _reply.Skip(_batchStart).Take(BatchSize).ToList();
            if (_batchStart + BatchSize >= _reply.Count)
            {
                _reply = null;
            }

            return batch;
        }

        /// <summary>
        /// Plain records. recent: the current day's (since the beacon clock's midnight), as 0x030F
        /// gives them; else those of the last <paramref name="days"/> days before it, as 0x0304 does.
        /// </summary>
        private byte[] Records(int days, bool recent)
        {
            var now = Clock;
            var midnight = now / Day * Day;
            return _readings
                .Where(r => recent ? r.Timestamp >= midnight : r.Timestamp < midnight && r.Timestamp >= now - (long)days * Day)
                .SelectMany(Encode).ToArray();
        }

        private byte[] Snapshot()
        {
            var b = new List<byte>();
            Put32(b, _spec.Serial);
            var recent = _readings.Where(r => r.Timestamp >= Clock - 90L * Day).ToList();
            if (IsSeal)
            {
                Alarm(b, "Y", 1);
                Alarm(b, "Pressure", 2);
                Alarm(b, "Liquid", 2);
                Alarm(b, "Temperature", 2);
                b.AddRange(_config.Skip(AssetTagOffset).Take(16));
                Leds(b);
                Stats(b, recent, -1, (r => r.Temperature, 2), (r => r.Y, 1), (r => r.Pressure, 2), (r => _batteryCode, 1));
                for (var pick = 0; pick < 2; pick++)
                {
                    Stats(b, recent, pick, (r => r.Temperature, 2), (r => r.Y, 1), (r => r.Pressure, 2), (r => r.Liquid, 2), (r => _batteryCode, 1));
                }
            }
            else
            {
                Alarm(b, "X", 1);
                Alarm(b, "Y", 1);
                Alarm(b, "Z", 1);
                Alarm(b, "Temperature", 2);
                Put16(b, ConfigField("RuntimeThreshold"));
                Put16(b, ConfigField("RuntimeVibrationAlarmThreshold"));
                Leds(b);
                for (var pick = -1; pick < 2; pick++)
                {
                    Stats(b, recent, pick, (r => r.Temperature, 2), (r => r.X, 1), (r => r.Y, 1), (r => r.Z, 1), (r => _batteryCode, 1));
                }
            }

            return b.ToArray();
        }

        private void Alarm(List<byte> b, string name, int size)
        {
            int[] alarm;
            _alarms.TryGetValue(name, out alarm);
            var value = alarm == null ? 0 : alarm[0];
            if (size == 1)
            {
                b.Add((byte)value);
            }
            else
            {
                Put16(b, (ushort)value);
            }

            Put32(b, alarm == null ? 0u : (uint)alarm[1]);
        }

        /// <summary>
        /// Red: an alarm is stored; green: none is newer than LedAlarmResetHour hours; yellow: the
        /// BeaconII's enabled runtime threshold (hours) is reached.
        /// </summary>
        private void Leds(List<byte> b)
        {
            var resetHours = ConfigField("LedAlarmResetHour");
            var current = _alarms.Values.Any(a => resetHours == 0 || a[1] >= Clock - resetHours * 3600L);
            var runtime = !IsSeal && ConfigField("RuntimeThresholdEnabled") != 0 && _runtime / 3600 >= ConfigField("RuntimeThreshold");
            b.Add((byte)(_alarms.Count > 0 ? 1 : 0));
            b.Add((byte)(runtime ? 1 : 0));
            b.Add((byte)(current ? 0 : 1));
        }

        /// <summary>
        /// Writes each field's average (pick -1), minimum (0) or maximum (1) over the readings, as a
        /// u8 or u16; zeros when there are none.
        /// </summary>
        private static void Stats(List<byte> b, List<Reading> readings, int pick, params (Func<Reading, int> Get, int Size)[] fields)
        {
            foreach (var field in fields)
            {
                var values = readings.Select(field.Get).ToList();
                var value = values.Count == 0 ? 0 : pick < 0 ? (int)Math.Round(values.Average()) : pick == 0 ? values.Min() : values.Max();
                if (field.Size == 1)
                {
                    b.Add((byte)value);
                }
                else
                {
                    Put16(b, (ushort)value);
                }
            }
        }

        /// <summary>Adds the readings due up to the beacon clock, one per logging interval.</summary>
        private void CatchUp(long interval)
        {
            for (; _nextSlot + _batteryCode <= Clock; _nextSlot += interval)
            {
                _readings.Add(Measure(_nextSlot, interval));
            }
        }

        private long LoggingInterval
        {
            get { return Math.Max((ushort)1, ConfigField(IsSeal ? "Logging" : "DataLoggingInterval")) * 60L; }
        }

        /// <summary>A plausible reading at a slot: the machine runs 06:00–22:00; stamped minute + battery code.</summary>
        private Reading Measure(long slot, long interval)
        {
            var hour = slot / 3600 % 24;
            var running = hour >= 6 && hour < 22;
            if (running && !IsSeal)
            {
                _runtime += (uint)interval;
            }

            // Values come from a Random seeded with the beacon's serial, not from sensors. The
            // same spec therefore always draws the same sequence of random offsets.
            Func<int, int, int> around = (value, spread) => value + _random.Next(-spread, spread + 1);
            return new Reading
            {
                Timestamp = (uint)(slot / 60 * 60 + _batteryCode),
                X = (byte)(running ? around(40, 8) : around(3, 2)),
                Y = (byte)(running ? around(IsSeal ? 28 : 34, 6) : around(3, 2)),
                Z = (byte)(running ? around(22, 6) : around(2, 1)),
                Temperature = (short)(running ? around(IsSeal ? 96 : 104, 3) : around(78, 2)),
                Runtime = _runtime,
                Pressure = (ushort)(running ? around(38, 3) : around(31, 1)),
                Liquid = 0
            };
        }

        private ushort ConfigField(string name)
        {
            var index = Array.IndexOf(IsSeal ? SealFields : BeaconIIFields, name);
            return index < 0 ? (ushort)0 : Get16(_config, index * 2);
        }

        private static byte[] BuildConfig(BeaconSpec spec)
        {
            var seal = spec.Type == "08";
            var config = new byte[seal ? 54 : 50];
            var fields = seal ? SealFields : BeaconIIFields;
            foreach (var pair in spec.Config)
            {
                var index = Array.IndexOf(fields, pair.Key);
                int offset;
                if (pair.Key == "AssetTag")
                {
                    var tag = pair.Value.GetString() ?? "";
                    for (var i = 0; i < 8 && i < tag.Length; i++)
                    {
                        config[AssetTagOffset + 2 * i + 1] = (byte)tag[i];
                    }
                }
                else if (index >= 0)
                {
                    Set(config, index * 2, Bytes(b => Put16(b, (ushort)pair.Value.GetInt32())));
                }
                else if (seal && SealExtraFields.TryGetValue(pair.Key, out offset))
                {
                    Set(config, offset, Bytes(b =>
                    {
                        if (offset < AssetTagOffset)
                        {
                            Put32(b, BitConverter.SingleToUInt32Bits(pair.Value.GetSingle()));
                        }
                        else
                        {
                            Put16(b, (ushort)pair.Value.GetInt32());
                        }
                    }));
                }
                else
                {
                    throw new InvalidDataException("Unknown config field for type " + spec.Type + ": " + pair.Key);
                }
            }

            return config;
        }

        private static void Set(byte[] target, int offset, byte[] bytes)
        {
            Array.Copy(bytes, 0, target, offset, bytes.Length);
        }

        private static byte[] Bytes(Action<List<byte>> write)
        {
            var b = new List<byte>();
            write(b);
            return b.ToArray();
        }

        /// <summary>u16 big-endian.</summary>
        private static void Put16(List<byte> b, ushort value)
        {
            b.Add((byte)(value >> 8));
            b.Add((byte)value);
        }

        /// <summary>u32: low 16-bit word first, each word big-endian (0x11223344 → 33 44 11 22).</summary>
        private static void Put32(List<byte> b, uint value)
        {
            Put16(b, (ushort)value);
            Put16(b, (ushort)(value >> 16));
        }

        private static ushort Get16(IList<byte> b, int offset)
        {
            return (ushort)((b[offset] << 8) | b[offset + 1]);
        }

        private static uint Get32(IList<byte> b, int offset)
        {
            return Get16(b, offset) | ((uint)Get16(b, offset + 2) << 16);
        }

        /// <summary>The frame checksum over the first <paramref name="count"/> bytes.</summary>
        public static byte Crc(IList<byte> bytes, int count)
        {
            byte crc = 0;
            for (var i = 0; i < count; i++)
            {
                crc ^= bytes[i];
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (byte)((crc & 1) != 0 ? (crc ^ 0x91) >> 1 : crc >> 1);
                }
            }

            return crc;
        }
    }

    /// <summary>
    /// One stored reading (BeaconII: X, Y, Z, Temperature, Runtime; SealBeacon: Y, Pressure, Liquid,
    /// Temperature). Timestamp % 60 is the battery code.
    /// </summary>
    public sealed class Reading
    {
        public uint Timestamp;
        public byte X;
        public byte Y;
        public byte Z;
        public short Temperature;
        public uint Runtime;
        public ushort Pressure;
        public ushort Liquid;
    }
}
