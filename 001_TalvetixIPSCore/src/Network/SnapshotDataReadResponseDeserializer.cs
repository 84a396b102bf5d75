/*
 * Decodes a snapshot response: the beacon's serial number, its latest alarm values with their
 * times, LED states and 90-day average, minimum and maximum figures. DeserializeData picks the
 * layout from the device type already set on the message. Each layout is a fixed sequence of reads
 * straight into the payload's properties. No length is checked here, so the reader's own behaviour
 * decides what happens on a short packet. The order of reads is the wire format: moving, adding or
 * removing one line shifts every field after it.
 */
using System;

namespace Talvetix.IPS.Core.Network
{
    public class SnapshotDataReadResponseDeserializer : DataPacketDeserializer<SnapshotDataPayload>
    {
        protected override void DeserializeData(DataPacketReader reader, SnapshotDataPayload message)
        {
            // Only the two beacon types are decoded; any other type throws NotSupportedException
            // carrying the type name.
            switch (message.DeviceType)
            {
                case BeaconTypeEnum.BeaconII:
                    DeserializeBeacon2(reader, message);
                    break;

                case BeaconTypeEnum.SealBeacon:
                    DeserializeSealBeacon(reader, message);
                    break;

                default:
                    throw new NotSupportedException(message.DeviceType.ToString());
            }
        }

        /// <summary>
        /// Fixed size of 50 bytes: 4 serial, 3 × (1 value + 4 time) for vibration alarms, 2 + 4 for
        /// the temperature alarm, 2 + 2 runtime thresholds, 3 LEDs, then three 6-byte statistic
        /// blocks (2 temperature + 3 vibration + 1 battery). Pressure, liquid and asset tag fields
        /// are not read and keep whatever value the message already had.
        /// </summary>
        private void DeserializeBeacon2(DataPacketReader reader, SnapshotDataPayload message)
        {
            message.BeaconSerialNumber = reader.ReadUInt32();

            message.XAxisVibrationAlarmData = reader.ReadByte();
            message.XAxisVibrationAlarmTime = reader.ReadUInt32();

            message.YAxisVibrationAlarmData = reader.ReadByte();
            message.YAxisVibrationAlarmTime = reader.ReadUInt32();

            message.ZAxisVibrationAlarmData = reader.ReadByte();
            message.ZAxisVibrationAlarmTime = reader.ReadUInt32();

            message.TemperatureAlarmData = reader.ReadInt16();
            message.TemperatureAlarmTime = reader.ReadUInt32();

            // Two 16-bit thresholds read back to back, runtime first and the vibration threshold
            // second.
            message.RuntimeThreshold = reader.ReadUInt16();
            message.RuntimeVibrationAlarmThreshold = reader.ReadUInt16();

            message.RedLedStatus = reader.ReadByte();
            message.YellowLedStatus = reader.ReadByte();
            message.GreenLedStatus = reader.ReadByte();

            message.Temperature90DayAvg = reader.ReadInt16();
            message.XAxisVibration90DayAvg = reader.ReadByte();
            message.YAxisVibration90DayAvg = reader.ReadByte();
            message.ZAxisVibration90DayAvg = reader.ReadByte();
            message.BatteryVoltage90DayAvg = reader.ReadByte();

            message.Temperature90DayMin = reader.ReadInt16();
            message.XAxisVibration90DayMin = reader.ReadByte();
            message.YAxisVibration90DayMin = reader.ReadByte();
            message.ZAxisVibration90DayMin = reader.ReadByte();
            message.BatteryVoltage90DayMin = reader.ReadByte();

            message.Temperature90DayMax = reader.ReadInt16();
            message.XAxisVibration90DayMax = reader.ReadByte();
            message.YAxisVibration90DayMax = reader.ReadByte();
            message.ZAxisVibration90DayMax = reader.ReadByte();
            message.BatteryVoltage90DayMax = reader.ReadByte();
        }

        /// <summary>
        /// 52 bytes plus whatever ReadChars consumes for the asset tag: 4 serial, 5 vibration
        /// alarm, 6 pressure alarm, 6 liquid alarm, 6 temperature alarm, 3 LEDs, then statistic
        /// blocks of 6, 8 and 8 bytes.
        /// </summary>
        private void DeserializeSealBeacon(DataPacketReader reader, SnapshotDataPayload message)
        {
            message.BeaconSerialNumber = reader.ReadUInt32();

            message.YAxisVibrationAlarmData = reader.ReadByte();
            message.YAxisVibrationAlarmTime = reader.ReadUInt32();

            message.PressureAlarmData = reader.ReadUInt16();
            message.PressureAlarmTime = reader.ReadUInt32();

            message.PresenceOfLiquidAlarmData = reader.ReadUInt16();
            message.PresenceOfLiquidAlarmTime = reader.ReadUInt32();

            message.TemperatureAlarmData = reader.ReadInt16();
            message.TemperatureAlarmTime = reader.ReadUInt32();

            // Reads exactly AssetTagNameMaxLength characters, so a shorter tag still occupies the
            // full width in the packet.
            message.AssetTagInfo = reader.ReadChars(DataPacketConstants.AssetTagNameMaxLength);

            message.RedLedStatus = reader.ReadByte();
            message.YellowLedStatus = reader.ReadByte();
            message.GreenLedStatus = reader.ReadByte();

            // This average block has no presence-of-liquid value, unlike the minimum and maximum
            // blocks below, so it is two bytes shorter than them.
            message.Temperature90DayAvg = reader.ReadInt16();
            message.YAxisVibration90DayAvg = reader.ReadByte();
            message.Pressure90DayAvg = reader.ReadUInt16();
            message.BatteryVoltage90DayAvg = reader.ReadByte();

            message.Temperature90DayMin = reader.ReadInt16();
            message.YAxisVibration90DayMin = reader.ReadByte();
            message.Pressure90DayMin = reader.ReadUInt16();
            message.PresenceOfLiquid90DayMin = reader.ReadUInt16();
            message.BatteryVoltage90DayMin = reader.ReadByte();

            message.Temperature90DayMax = reader.ReadInt16();
            message.YAxisVibration90DayMax = reader.ReadByte();
            message.Pressure90DayMax = reader.ReadUInt16();
            message.PresenceOfLiquid90DayMax = reader.ReadUInt16();
            message.BatteryVoltage90DayMax = reader.ReadByte();
        }
    }
}
