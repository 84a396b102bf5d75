/*
 * Decodes a reading-data response into a list of fixed-size records, with one record layout per
 * supported beacon type. DeserializeData picks the layout from the device type already held by the
 * message. The chosen private method then reads records from the packet reader until too few bytes
 * remain for another one.
 */
using System;

namespace Talvetix.IPS.Core.Network
{
    public class ReadingDataReadResponseDeserializer : DataPacketDeserializer<ReadingDataPayload>
    {
        protected override void DeserializeData(DataPacketReader reader, ReadingDataPayload message)
        {
            // message.DeviceType must be set before this runs. Any type other than the two below
            // throws NotSupportedException carrying the type name.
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

        private void DeserializeBeacon2(DataPacketReader reader, ReadingDataPayload message)
        {
            // 1 (index) + 4 (timestamp) + 1 + 1 + 1 (X, Y, Z vibration) + 2 (temperature) + 4
            // (runtime) = 14 bytes, in the order read below.
            const int readingSize = 14;

            // Stops as soon as fewer than 14 bytes remain, so a trailing partial record is left
            // unread and an empty body gives an empty list.
            while (reader.CanReadBytes(readingSize))
            {
                var reading = new ReadingDataPayload.ReadingData();
                reading.ListIndex = reader.ReadByte();
                reading.Timestamp = reader.ReadUInt32();
                reading.BatteryVoltage = Convert.ToByte(reading.Timestamp % 60);
                reading.XAxisVibrationData = reader.ReadByte();
                reading.YAxisVibrationData = reader.ReadByte();
                reading.ZAxisVibrationData = reader.ReadByte();
                reading.TemperatureData = reader.ReadInt16();
                reading.RuntimeValue = reader.ReadUInt32();
                message.Readings.Add(reading);
            }
        }

        private void DeserializeSealBeacon(DataPacketReader reader, ReadingDataPayload message)
        {
            // 1 (index) + 4 (timestamp) + 1 (Y vibration) + 2 (pressure) + 2 (liquid presence) + 2
            // (temperature) = 12 bytes. X/Z vibration and runtime stay zero for this type.
            const int readingSize = 12;

            while (reader.CanReadBytes(readingSize))
            {
                var reading = new ReadingDataPayload.ReadingData();
                reading.ListIndex = reader.ReadByte();
                reading.Timestamp = reader.ReadUInt32();
                reading.BatteryVoltage = Convert.ToByte(reading.Timestamp % 60);
                reading.YAxisVibrationData = reader.ReadByte();
                reading.PressureData = reader.ReadUInt16();
                reading.PresenceOfLiquidData = reader.ReadUInt16();
                reading.TemperatureData = reader.ReadInt16();
                message.Readings.Add(reading);
            }
        }
    }
}
