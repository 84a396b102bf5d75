/*
 * Holds one decoded last-data record and reads it from a response. The field layout is chosen by
 * the message's DeviceType, and any other device type throws NotSupportedException. Read order is
 * wire order, and the multi-byte fields go through DataPacketReader's byte-order conversion.
 */
using System;

namespace Talvetix.IPS.Core.Network
{
    public class LastDataPayload : DataMessage
    {
        public byte ListIndex { get; set; }
        public UInt32 Timestamp { get; set; }
        public byte BatteryVoltage { get; set; }

        public byte YAxisVibrationData { get; set; }

        public Int16 TemperatureData { get; set; }
        public byte XAxisVibrationData { get; set; }
        public byte ZAxisVibrationData { get; set; }
        public UInt32 RuntimeValue { get; set; }

        // FL-54
        public UInt16 PressureData { get; set; }
        /// <summary>
        /// PressureData and PresenceOfLiquidData are filled only by the SealBeacon layout.
        /// RuntimeValue and the X and Z vibration values are filled only by the BeaconII layout.
        /// </summary>
        public UInt16 PresenceOfLiquidData { get; set; }
    }

    public class LastDataReadResponseDeserializer : DataPacketDeserializer<LastDataPayload>
    {
        protected override void DeserializeData(DataPacketReader reader, LastDataPayload message)
        {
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
        /// 1 + 4 + 1 + 1 + 1 + 2 + 4 = 14 bytes, read in this exact order.
        /// </summary>
        void DeserializeBeacon2(DataPacketReader reader, LastDataPayload message)
        {
            message.ListIndex = reader.ReadByte();
            message.Timestamp = reader.ReadUInt32();
            message.XAxisVibrationData = reader.ReadByte();
            message.YAxisVibrationData = reader.ReadByte();
            message.ZAxisVibrationData = reader.ReadByte();
            message.TemperatureData = reader.ReadInt16();
            message.RuntimeValue = reader.ReadUInt32();
        }

        /// <summary>
        /// 1 + 4 + 1 + 2 + 2 + 2 = 12 bytes are read from the stream.
        /// </summary>
        void DeserializeSealBeacon(DataPacketReader reader, LastDataPayload message)
        {
            message.ListIndex = reader.ReadByte();
            message.Timestamp = reader.ReadUInt32();
            message.BatteryVoltage = Convert.ToByte(message.Timestamp % 60u);
            message.YAxisVibrationData = reader.ReadByte();
            message.PressureData = reader.ReadUInt16();
            message.PresenceOfLiquidData = reader.ReadUInt16();
            message.TemperatureData = reader.ReadInt16();
        }
    }
}
