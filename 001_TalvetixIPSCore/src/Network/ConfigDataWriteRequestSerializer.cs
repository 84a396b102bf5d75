/*
 * Encodes a configuration write request from ConfigDataPayload: a header of length byte,
 * WriteConfigData operation code and instance ID, then the device-specific fields. Each layout
 * mirrors ConfigDataReadResponseDeserializer field for field, including where the asset tag sits
 * and the firmware-gated RuntimeThresholdEnabled, so a payload read from a device can be written
 * back in the same form.
 */
using System;
using System.Linq;

namespace Talvetix.IPS.Core.Network
{
    public class ConfigDataWriteRequestSerializer : DataPacketSerializer<ConfigDataPayload>
    {
        protected override void SerializeHeader(DataPacketWriter writer, ConfigDataPayload message)
        {
            byte messageLength = 19;
            writer.Write(messageLength);
            writer.Write((ushort)OperationCodeEnum.WriteConfigData);
            writer.Write(message.InstanceID);
        }

        protected override void SerializeData(DataPacketWriter writer, ConfigDataPayload message)
        {
            // Any other DeviceType throws NotSupportedException naming the type.
            switch (message.DeviceType)
            {
                case BeaconTypeEnum.BeaconII:
                    SerializeBeacon2(writer, message);
                    break;
                case BeaconTypeEnum.SealBeacon:
                    SerializeSealBeacon(writer, message);
                    break;
                default:
                    throw new NotSupportedException(message.DeviceType.ToString());
            }
        }

        private void SerializeBeacon2(DataPacketWriter writer, ConfigDataPayload message)
        {
            writer.Write(message.XAxisVibrationEnabled);
            writer.Write(message.XAxisVibrationAlarmThreshold);
            writer.Write(message.YAxisVibrationEnabled);
            writer.Write(message.YAxisVibrationAlarmThreshold);
            writer.Write(message.ZAxisVibrationEnabled);
            writer.Write(message.ZAxisVibrationAlarmThreshold);
            writer.Write(message.LedAlarmResetHour);
            writer.Write(message.TemperatureAlarmThreshold);
            writer.Write(message.ReadRateInterval);
            writer.Write(message.DataAveraging);
            writer.Write(message.DataLoggingInterval);
            writer.Write(message.RuntimeVibrationAlarmThreshold);
            writer.Write(message.RuntimeThreshold);
            // This must match the reader's gate: when it passes, two extra bytes go out before
            // TemperatureEnabled.
            if (DataPacketExtensions.AndAbove(Beacon2FirmwareEnum.B2_1_13R3))
            {
                writer.Write(message.RuntimeThresholdEnabled);
            }
            writer.Write(message.TemperatureEnabled);
            writer.Write(message.DataTriggerType);
            writer.Write(message.FFTInterval);
            WriteAssetTagInfo(writer, message);
        }

        private void SerializeSealBeacon(DataPacketWriter writer, ConfigDataPayload message)
        {
            writer.Write(message.YAxisVibrationEnabled);
            writer.Write(message.YAxisVibrationAlarmThreshold);
            writer.Write(message.PressureAlarmEnabled);
            writer.Write(message.PressureLowAlarmThreshold);
            writer.Write(message.TemperatureEnabled);
            writer.Write(message.PressureHighAlarmThreshold);
            writer.Write(message.LedAlarmResetHour);
            writer.Write(message.PresenceOfLiquidAlarmEnabled);
            writer.Write(message.PresenceOfLiquidHighAlarmThreshold);
            writer.Write(message.ReadRateInterval);
            writer.Write(message.PresenceOfLiquidLowAlarmThreshold);
            writer.Write(message.DataAveraging);
            writer.Write(message.DataLoggingInterval);
            // The uint thresholds travel as 4-byte floats; the reader casts them back to uint.
            writer.Write((float)message.TemperatureLowAlarmThreshold);
            writer.Write((float)message.TemperatureHighAlarmThreshold);
            // For SealBeacon the tag comes before DataTriggerType and FFTInterval, matching the
            // reader's order.
            WriteAssetTagInfo(writer, message);
            writer.Write(message.DataTriggerType);
            writer.Write(message.FFTInterval);
        }

        /// <summary>
        /// Builds the fixed 16-byte tag field. Every even byte is null, and odd byte i carries
        /// character i/2, with nulls once the tag runs out; characters past the eighth are dropped.
        /// For example, "PUMP" becomes 0,'P',0,'U',0,'M',0,'P' followed by eight zeros.
        /// </summary>
        private void WriteAssetTagInfo(DataPacketWriter writer, ConfigDataPayload message)
        {
            var index = 0;
            var assetTagNamePadding = new byte[DataPacketConstants.AssetTagNameMaxLength];
            for (var i = 0; i < DataPacketConstants.AssetTagNameMaxLength; i++)
            {
                if (i % 2 == 0)
                {
                    assetTagNamePadding[i] = Convert.ToByte(DataPacketConstants.NullCharacter);
                }
                else
                {
                    // AssetTagInfo must not be null, because Count() throws ArgumentNullException
                    // on a null array. Convert.ToByte throws OverflowException for characters
                    // above 255.
                    var value = index < message.AssetTagInfo.Count() ? message.AssetTagInfo[index] : DataPacketConstants.NullCharacter;
                    assetTagNamePadding[i] = Convert.ToByte(value);
                    index++;
                }
            }

            writer.Write(assetTagNamePadding);
        }
    }
}
