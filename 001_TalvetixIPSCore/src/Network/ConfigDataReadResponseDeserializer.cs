/*
 * Decodes a configuration read response into ConfigDataPayload, choosing the field layout by the
 * DeviceType copied from the packet. Each private reader consumes fields in its device's exact
 * wire order, and ConfigDataWriteRequestSerializer writes them in the same order, so the two
 * classes must change together. Each ushort takes two bytes and the asset tag takes 16.
 */
using System;
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Network
{
    public class ConfigDataReadResponseDeserializer : DataPacketDeserializer<ConfigDataPayload>
    {
        protected override void DeserializeData(DataPacketReader reader, ConfigDataPayload message)
        {
            // Device types other than BeaconII and SealBeacon throw NotSupportedException carrying
            // the type name before any data byte is read.
            switch(message.DeviceType)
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
        /// Reads 16 ushorts, plus RuntimeThresholdEnabled when the firmware check passes, then the
        /// 16-byte tag: 48 or 50 bytes in all. Pressure and liquid fields stay 0.
        /// </summary>
        private void DeserializeBeacon2(DataPacketReader reader, ConfigDataPayload message)
        {
            message.XAxisVibrationEnabled = reader.ReadUInt16();
            message.XAxisVibrationAlarmThreshold = reader.ReadUInt16();
            message.YAxisVibrationEnabled = reader.ReadUInt16();
            message.YAxisVibrationAlarmThreshold = reader.ReadUInt16();
            message.ZAxisVibrationEnabled = reader.ReadUInt16();
            message.ZAxisVibrationAlarmThreshold = reader.ReadUInt16();
            message.LedAlarmResetHour = reader.ReadUInt16();
            message.TemperatureAlarmThreshold = reader.ReadUInt16();
            message.ReadRateInterval = reader.ReadUInt16();
            message.DataAveraging = reader.ReadUInt16();
            message.DataLoggingInterval = reader.ReadUInt16();
            message.RuntimeVibrationAlarmThreshold = reader.ReadUInt16();
            message.RuntimeThreshold = reader.ReadUInt16();
            // The check is given only a firmware value, not this message. The writer applies the
            // same check at the same point; if they disagreed, every later field would shift by
            // two bytes.
            if (DataPacketExtensions.AndAbove(Beacon2FirmwareEnum.B2_1_13R3))
            {
                message.RuntimeThresholdEnabled = reader.ReadUInt16();
            }
            message.TemperatureEnabled = reader.ReadUInt16();
            message.DataTriggerType = reader.ReadUInt16();
            message.FFTInterval = reader.ReadUInt16();
            message.AssetTagInfo = ReadAssetTagInfo(reader);
        }

        /// <summary>
        /// The wire order interleaves settings (PressureHighAlarmThreshold follows
        /// TemperatureEnabled) and puts the tag before DataTriggerType and FFTInterval. 13 ushorts,
        /// two 4-byte floats, 16 tag bytes and 2 ushorts make 54 bytes.
        /// </summary>
        private void DeserializeSealBeacon(DataPacketReader reader, ConfigDataPayload message)
        {
            message.YAxisVibrationEnabled = reader.ReadUInt16();
            message.YAxisVibrationAlarmThreshold = reader.ReadUInt16();
            message.PressureAlarmEnabled = reader.ReadUInt16();
            message.PressureLowAlarmThreshold = reader.ReadUInt16();
            message.TemperatureEnabled = reader.ReadUInt16();
            message.PressureHighAlarmThreshold = reader.ReadUInt16();
            message.LedAlarmResetHour = reader.ReadUInt16();
            message.PresenceOfLiquidAlarmEnabled = reader.ReadUInt16();
            message.PresenceOfLiquidHighAlarmThreshold = reader.ReadUInt16();
            message.ReadRateInterval = reader.ReadUInt16();
            message.PresenceOfLiquidLowAlarmThreshold = reader.ReadUInt16();
            message.DataAveraging = reader.ReadUInt16();
            message.DataLoggingInterval = reader.ReadUInt16();
            message.TemperatureLowAlarmThreshold = (uint)reader.ReadSingle();
            message.TemperatureHighAlarmThreshold = (uint)reader.ReadSingle();
            message.AssetTagInfo = ReadAssetTagInfo(reader);
            message.DataTriggerType = reader.ReadUInt16();
            message.FFTInterval = reader.ReadUInt16();
        }

        /// <summary>
        /// Reads the 16-position tag field and keeps only the odd positions, stopping at the first
        /// null found there; even positions are ignored, and a null array gives an empty result.
        /// For example, 0,'P',0,'U',0,'M',0,'P',0,0... yields "PUMP", and at most 8 characters come
        /// back.
        /// </summary>
        private char[] ReadAssetTagInfo(DataPacketReader reader) 
        {
            var assetInfoBytes = reader.ReadChars(DataPacketConstants.AssetTagNameMaxLength);
            var assetTagInfo = new List<char>();

            var byteCount = assetInfoBytes?.Length ?? 0;
            for (var i = 0; i < byteCount; ++i)
            {
                if (i % 2 != 0)
                {
                    if (assetInfoBytes[i] == 0)
                    {
                        break;
                    }

                    assetTagInfo.Add(assetInfoBytes[i]);
                }
            }

            return assetTagInfo.ToArray();
        }
    }
}
