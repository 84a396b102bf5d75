/*
 * Custom ExpressMapper mappers that move beacon settings and status between network payloads and
 * the BeaconII and SealBeacon domain models. The config mappers work in both directions and use
 * Transform helpers for flags, unit scaling and interval conversion; the SealBeacon pair also
 * folds separate low/high booleans into a single enabled value and encodes the presence alarm as
 * an enable level. Every mapper except the generic BeaconData one creates a destination when none
 * is given and otherwise fills the one passed in, so several payloads can update the same device
 * in turn. The BeaconData mapper finds the device's entry in the payload's beacon list and writes
 * back its index, firmware, serial number and VelocityType. Raw-to-unit conversions read the
 * destination's current VelocityType, so a device mapped from BeaconDataPayload first is scaled by
 * its reported type, while a freshly created one uses the property's default.
 */
using System;
using System.Linq;

using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Network;

using ExpressMapper;
using ExpressMapper.Extensions;

namespace Talvetix.IPS.Core.Models.Mapping
{
    /// <summary>
    /// All vibration thresholds, including the runtime one, are scaled by the source beacon's
    /// VelocityType and rounded to 2 decimals before they go into the payload.
    /// </summary>
    public class BeaconIIToConfigDataPayloadMapper : ICustomTypeMapper<BeaconII, ConfigDataPayload>
    {
        #region ICustomTypeMapper Members

        public ConfigDataPayload Map(IMappingContext<BeaconII, ConfigDataPayload> context)
        {
            if (context.Destination == null)
                context.Destination = new ConfigDataPayload();

            context.Destination.XAxisVibrationEnabled = Transform.FromBoolToRaw(context.Source.XAxisThresholdEnabled);
            context.Destination.XAxisVibrationAlarmThreshold = Transform.FromUnitToRaw(context.Source.VelocityType, context.Source.XAxisThreshold, 2);

            context.Destination.YAxisVibrationEnabled = Transform.FromBoolToRaw(context.Source.YAxisThresholdEnabled);
            context.Destination.YAxisVibrationAlarmThreshold = Transform.FromUnitToRaw(context.Source.VelocityType, context.Source.YAxisThreshold, 2);

            context.Destination.ZAxisVibrationEnabled = Transform.FromBoolToRaw(context.Source.ZAxisThresholdEnabled);
            context.Destination.ZAxisVibrationAlarmThreshold = Transform.FromUnitToRaw(context.Source.VelocityType, context.Source.ZAxisThreshold, 2);

            context.Destination.TemperatureEnabled = Transform.FromBoolToRaw(context.Source.HighTemperatureThresholdEnabled);
            // Convert.ToUInt16 rounds a fractional value to the nearest even integer (25.5 becomes
            // 26, 24.5 becomes 24) and throws OverflowException outside 0 to 65535.
            context.Destination.TemperatureAlarmThreshold = Convert.ToUInt16(context.Source.HighTemperatureThreshold);

            context.Destination.LedAlarmResetHour = Convert.ToUInt16(context.Source.AlarmResetInterval);
            // Both intervals come from ReadLogInterval: ReadRateInterval is that value converted
            // from minutes to seconds, while DataLoggingInterval keeps the unconverted number.
            context.Destination.ReadRateInterval = Transform.FromMinutesToSeconds(context.Source.ReadLogInterval);
            context.Destination.DataLoggingInterval = Convert.ToUInt16(context.Source.ReadLogInterval);
            context.Destination.DataAveraging = Convert.ToUInt16(context.Source.ReadingsPerAverage);

            context.Destination.RuntimeVibrationAlarmThreshold = Transform.FromUnitToRaw(context.Source.VelocityType, context.Source.RuntimeVibrationThreshold, 2);
            context.Destination.RuntimeThreshold = Convert.ToUInt16(context.Source.RuntimeThreshold);
            context.Destination.RuntimeThresholdEnabled = Transform.FromBoolToRaw(context.Source.RuntimeThresholdEnabled);

			// TagName must not be null here, because ToCharArray on null throws
			// NullReferenceException.
			context.Destination.AssetTagInfo = context.Source.TagName.ToCharArray();

			context.Destination.DataTriggerType = Convert.ToUInt16(context.Source.DataTriggerType);
			context.Destination.FFTInterval = Convert.ToUInt16(context.Source.FFTInterval);

            return context.Destination;
        }

        #endregion
    }

    /// <summary>
    /// This is the reverse of the mapper above, but ReadRateInterval is not read: ReadLogInterval
    /// comes from DataLoggingInterval alone.
    /// </summary>
    public class ConfigDataPayloadToBeaconIIMapper : ICustomTypeMapper<ConfigDataPayload, BeaconII>
    {
        #region ICustomTypeMapper Members

        public BeaconII Map(IMappingContext<ConfigDataPayload, BeaconII> context)
        {
            if (context.Destination == null)
                context.Destination = new BeaconII();

            context.Destination.XAxisThresholdEnabled = Transform.FromRawToBool(context.Source.XAxisVibrationEnabled);
            // Scaling uses the destination's VelocityType, not anything in this payload, so the
            // same raw threshold gives different values for a Velocity or an Acceleration device.
            context.Destination.XAxisThreshold = Transform.FromRawToUnit(context.Destination.VelocityType, context.Source.XAxisVibrationAlarmThreshold, 2);

            context.Destination.YAxisThresholdEnabled = Transform.FromRawToBool(context.Source.YAxisVibrationEnabled);
            context.Destination.YAxisThreshold = Transform.FromRawToUnit(context.Destination.VelocityType, context.Source.YAxisVibrationAlarmThreshold, 2);

            context.Destination.ZAxisThresholdEnabled = Transform.FromRawToBool(context.Source.ZAxisVibrationEnabled);
            context.Destination.ZAxisThreshold = Transform.FromRawToUnit(context.Destination.VelocityType, context.Source.ZAxisVibrationAlarmThreshold, 2);

            context.Destination.HighTemperatureThreshold = Convert.ToDouble(context.Source.TemperatureAlarmThreshold);
            context.Destination.HighTemperatureThresholdEnabled = Transform.FromRawToBool(context.Source.TemperatureEnabled);

            context.Destination.AlarmResetInterval = Convert.ToInt32(context.Source.LedAlarmResetHour);
            context.Destination.ReadLogInterval = Convert.ToInt32(context.Source.DataLoggingInterval);
            context.Destination.ReadingsPerAverage = Convert.ToInt32(context.Source.DataAveraging);

            context.Destination.RuntimeVibrationThreshold = Transform.FromRawToUnit(context.Destination.VelocityType, context.Source.RuntimeVibrationAlarmThreshold, 2);
            context.Destination.RuntimeThreshold = Convert.ToInt32(context.Source.RuntimeThreshold);
            context.Destination.RuntimeThresholdEnabled = Transform.FromRawToBool(context.Source.RuntimeThresholdEnabled);
			// MeasurementMethod is always set to RMS whatever the payload holds.
			context.Destination.MeasurementMethod = MeasurementMethodEnum.RMS;
			// new string copies every character of AssetTagInfo, so any padding characters in the
			// array remain part of TagName.
			context.Destination.TagName = new string(context.Source.AssetTagInfo);
			context.Destination.DataTriggerType = context.Source.DataTriggerType;
			context.Destination.FFTInterval = context.Source.FFTInterval;
            return context.Destination;
        }

        #endregion
    }

    /// <summary>
    /// SealBeacon configuration carries only the Y axis vibration setting; temperature and pressure
    /// each send one enabled value built from their low and high booleans by FromBoolsToEnabled.
    /// </summary>
    public class SealBeaconToConfigDataPayloadMapper : ICustomTypeMapper<SealBeacon, ConfigDataPayload>
    {
        #region ICustomTypeMapper Members

        public ConfigDataPayload Map(IMappingContext<SealBeacon, ConfigDataPayload> context)
        {
            if (context.Destination == null)
                context.Destination = new ConfigDataPayload();

            context.Destination.YAxisVibrationEnabled = Transform.FromBoolToRaw(context.Source.YAxisThresholdEnabled);
            context.Destination.YAxisVibrationAlarmThreshold = Transform.FromUnitToRaw(context.Source.VelocityType, context.Source.YAxisThreshold, 2);

            context.Destination.TemperatureEnabled = Transform.FromBoolsToEnabled(context.Source.LowTemperatureThresholdEnabled, context.Source.HighTemperatureThresholdEnabled);
            // Convert.ToUInt32 throws OverflowException for a threshold below -0.5, so a negative
            // low temperature cannot be sent this way.
            context.Destination.TemperatureLowAlarmThreshold = Convert.ToUInt32(context.Source.LowTemperatureThreshold);
            context.Destination.TemperatureHighAlarmThreshold = Convert.ToUInt32(context.Source.HighTemperatureThreshold);


            context.Destination.PressureAlarmEnabled = Transform.FromBoolsToEnabled(context.Source.LowPressureThresholdEnabled, context.Source.HighPressureThresholdEnabled);
            context.Destination.PressureLowAlarmThreshold = Convert.ToUInt16(context.Source.LowPressureThreshold);
            context.Destination.PressureHighAlarmThreshold = Convert.ToUInt16(context.Source.HighPressureThreshold);

            // different on the Domain vs Data object
            // Domain data uses bool for the PresenceAlarmEnabled and uses a PresenceAlarmFlag to indicate High or Low threshold
            // this means, on the front end, the alert goes off when the flag is triggered.  Lower level, uses PresenceAlarmEnabled
            // to store the state of the toggle switch either off/low/high.  This is for the SEAL-BEACON-II
            if (context.Source.PresenceAlarmEnabled)
            {
                // Presence of gas is encoded as ENABLE_LOW with both thresholds 0, and any other
                // flag as ENABLE_HIGH with a high threshold of 1;
                // ConfigDataPayloadToSealBeaconMapper reads these levels back.
                if (context.Source.PresenceAlarmFlag == PresenceAlarmEnum.PresenceOfGas)
                {
                    context.Destination.PresenceOfLiquidAlarmEnabled = Transform.ENABLE_LOW;
                    context.Destination.PresenceOfLiquidLowAlarmThreshold = 0;
                    context.Destination.PresenceOfLiquidHighAlarmThreshold = 0;
                }
                else
                {
                    context.Destination.PresenceOfLiquidAlarmEnabled = Transform.ENABLE_HIGH;
                    context.Destination.PresenceOfLiquidLowAlarmThreshold = 0;
                    context.Destination.PresenceOfLiquidHighAlarmThreshold = 1;
                }
            } 
            else
            {
                // A disabled presence alarm sends ENABLE_NONE and zero thresholds, whatever
                // PresenceAlarmFlag holds.
                context.Destination.PresenceOfLiquidAlarmEnabled = Transform.ENABLE_NONE;
                context.Destination.PresenceOfLiquidLowAlarmThreshold = 0;
                context.Destination.PresenceOfLiquidHighAlarmThreshold = 0;
            }
           
            // Unlike Convert.ToUInt16 in the BeaconII mapper, these casts do not throw in an
            // unchecked context; an int value of 65536 becomes 0.
            context.Destination.LedAlarmResetHour = (UInt16)context.Source.AlarmResetInterval;
            context.Destination.ReadRateInterval = Transform.FromMinutesToSeconds(context.Source.ReadLogInterval);
            context.Destination.DataLoggingInterval = (UInt16)context.Source.ReadLogInterval;
            context.Destination.DataAveraging = (UInt16)context.Source.ReadingsPerAverage;
            context.Destination.AssetTagInfo = context.Source.TagName.ToCharArray();
            context.Destination.DataTriggerType = (UInt16)context.Source.DataTriggerType;
            context.Destination.FFTInterval = (UInt16)context.Source.FFTInterval;

            return context.Destination;
        }

        #endregion
    }

    /// <summary>
    /// The single enabled value for temperature and for pressure is split back into low and high
    /// booleans by FromLowEnabledToBool and FromHighEnabledToBool.
    /// </summary>
    public class ConfigDataPayloadToSealBeaconMapper : ICustomTypeMapper<ConfigDataPayload, SealBeacon>
    {
        #region ICustomTypeMapper Members

		public SealBeacon Map(IMappingContext<ConfigDataPayload, SealBeacon> context)
        {
            if (context.Destination == null)
			    context.Destination = new SealBeacon();

            context.Destination.YAxisThresholdEnabled = Transform.FromRawToBool(context.Source.YAxisVibrationEnabled);
			// The Y axis threshold is scaled with the destination's current VelocityType, as in
			// the BeaconII reverse mapper.
			context.Destination.YAxisThreshold = Transform.FromRawToUnit(context.Destination.VelocityType, context.Source.YAxisVibrationAlarmThreshold, 2);

            context.Destination.LowTemperatureThreshold = Convert.ToDouble(context.Source.TemperatureLowAlarmThreshold);
            context.Destination.LowTemperatureThresholdEnabled = Transform.FromLowEnabledToBool(context.Source.TemperatureEnabled);

            context.Destination.HighTemperatureThreshold = Convert.ToDouble(context.Source.TemperatureHighAlarmThreshold);
            context.Destination.HighTemperatureThresholdEnabled = Transform.FromHighEnabledToBool(context.Source.TemperatureEnabled);

            context.Destination.LowPressureThreshold = Convert.ToDouble(context.Source.PressureLowAlarmThreshold);
            context.Destination.LowPressureThresholdEnabled = Transform.FromLowEnabledToBool(context.Source.PressureAlarmEnabled);

            context.Destination.HighPressureThreshold = Convert.ToDouble(context.Source.PressureHighAlarmThreshold);
            context.Destination.HighPressureThresholdEnabled = Transform.FromHighEnabledToBool(context.Source.PressureAlarmEnabled);

            // different on the Domain vs Data object
            // Domain data uses bool for the PresenceAlarmEnabled and uses a PresenceAlarmFlag to indicate High or Low threshold
            // this means, on the front end, the alert goes off when the flag is triggered.  Lower level, uses PresenceAlarmEnabled
            // to store the state of the toggle switch either off/low/high.  This is for the SEAL-BEACON-II
            if (context.Source.PresenceOfLiquidAlarmEnabled == Transform.ENABLE_LOW)
            {
                context.Destination.PresenceAlarmEnabled = true;
                context.Destination.PresenceAlarmFlag = PresenceAlarmEnum.PresenceOfGas;
            }
            else if (context.Source.PresenceOfLiquidAlarmEnabled == Transform.ENABLE_HIGH)
            {
                context.Destination.PresenceAlarmEnabled = true;
                context.Destination.PresenceAlarmFlag = PresenceAlarmEnum.PresenceOfLiquid;
            }
            else
            {
                // PresenceAlarmFlag is left untouched here, so a reused destination keeps its
                // previous flag while the alarm is disabled.
                context.Destination.PresenceAlarmEnabled = false;
            }
                
            context.Destination.AlarmResetInterval = Convert.ToInt32(context.Source.LedAlarmResetHour);
            // As with BeaconII, ReadLogInterval is taken from DataLoggingInterval and
            // ReadRateInterval is ignored.
            context.Destination.ReadLogInterval = Convert.ToInt32(context.Source.DataLoggingInterval);
            context.Destination.ReadingsPerAverage = Convert.ToInt32(context.Source.DataAveraging);
            context.Destination.TagName = new string(context.Source.AssetTagInfo);
            context.Destination.DataTriggerType = context.Source.DataTriggerType;
            context.Destination.FFTInterval = context.Source.FFTInterval;

            return context.Destination;
        }

        #endregion
    }

    /// <summary>
    /// Only BeaconSnapshot.BatteryStatus changes, through the
    /// BatteryVoltagePayload-to-BatteryStatusEnum map registered in MappingConfig; BeaconSnapshot
    /// must already be non-null on the destination.
    /// </summary>
    public class BatteryVoltagePayloadToBeaconIIMapper : ICustomTypeMapper<BatteryVoltagePayload, BeaconII>
    {
        #region ICustomTypeMapper Members

        public BeaconII Map(IMappingContext<BatteryVoltagePayload, BeaconII> context)
        {
            if (context.Destination == null)
                context.Destination = new BeaconII();

            context.Destination.BeaconSnapshot.BatteryStatus = context.Source.Map<BatteryVoltagePayload, BatteryStatusEnum>();

            return context.Destination;
        }

        #endregion
    }

    /// <summary>
    /// All behaviour comes from the generic ClockDataPayloadToBaseDeviceMapper, closed over
    /// BeaconII.
    /// </summary>
    public class ClockDataPayloadToBeaconIIMapper : ClockDataPayloadToBaseDeviceMapper<BeaconII> { }

    public class LastDataPayloadToBeaconIIMapper : ICustomTypeMapper<LastDataPayload, BeaconII>
    {
        #region ICustomTypeMapper Members

        public BeaconII Map(IMappingContext<LastDataPayload, BeaconII> context)
        {
            if (context.Destination == null)
                context.Destination = new BeaconII();

            // When ListIndex is 0 or less, the payload is ignored and the destination is returned
            // unchanged.
            if (context.Source.ListIndex > 0)
            {
                // in the sync service, we use the payload.ListIndex property to determine the current paginated index and use that as the new index
                // So when we sync the list of beacons, each time we get a LastDataPayload from the beacon, we update the TamIndex
                // this index value forces the pagination in the LastDataRequest to increment by it
                context.Destination.TamIndex = context.Source.ListIndex;

                // RuntimeValue arrives in seconds and is stored as hours; the vibration values use
                // the configured decimal length rather than the fixed 2 used for thresholds.
                context.Destination.BeaconSnapshot.RuntimeHours = Transform.FromSecondsToHours(context.Source.RuntimeValue);
                context.Destination.BeaconSnapshot.TemperatureData = context.Source.TemperatureData;
                context.Destination.BeaconSnapshot.XAxisVibrationData = Transform.FromRawToUnit(context.Destination.VelocityType, context.Source.XAxisVibrationData, AppConfiguration.Formats.VibrationDataDecimalMaxLength);
                context.Destination.BeaconSnapshot.YAxisVibrationData = Transform.FromRawToUnit(context.Destination.VelocityType, context.Source.YAxisVibrationData, AppConfiguration.Formats.VibrationDataDecimalMaxLength);
                context.Destination.BeaconSnapshot.ZAxisVibrationData = Transform.FromRawToUnit(context.Destination.VelocityType, context.Source.ZAxisVibrationData, AppConfiguration.Formats.VibrationDataDecimalMaxLength);
            }

            return context.Destination;
        }

        #endregion
    }

    /// <summary>
    /// The generic parameter lets one implementation serve any BaseDevice. This mapper requires a
    /// destination: it has no null check, and FindBeaconData reads the destination's TamIndex and
    /// SerialNumber.
    /// </summary>
    public class BeaconDataPayloadToBaseDeviceMapper<T> : ICustomTypeMapper<BeaconDataPayload, T> where T : BaseDevice
    {
        public T Map(IMappingContext<BeaconDataPayload, T> context)
        {
            // if they don't have any beacons they are not part of this group
            if (context.Source.Beacons.Count == 0)
                return context.Destination;

            // since there is no beacon serial number here, we have to try to find the beacon in the payload list by matching on the index
            // if the index doesn't match then we try to find the related beacon data by matching the serial number in the device
            // and we use that index to set the TamIndex in the device (indexes are only needed if the beacon does not send its serial number with its payloads)
            BeaconDataPayload.BeaconData data = FindBeaconData(context);
            // When no entry matches, the device is returned with its index, firmware, serial
            // number and velocity type unchanged.
            if (data != null)
            {
                // add 1 because index is based on 1 instead of 0
                var newIndex = context.Source.Beacons.IndexOf(data);
                // For example, an entry found at list position 2 gives TamIndex 3.
                context.Destination.TamIndex = newIndex + 1;
                context.Destination.Firmware = data.FirmwareVersion.ToString();
                context.Destination.SerialNumber = data.SerialNumber.ToString();

                // An AccelerationVelocityOption of 0 means Velocity, and any other value means
                // Acceleration.
                if (data.AccelerationVelocityOption == 0)
                    context.Destination.VelocityType = VelocityTypeEnum.Velocity;
                else
                    context.Destination.VelocityType = VelocityTypeEnum.Acceleration;
            }

            return context.Destination;
        }

        /// <summary>
        /// Uses a two-stage lookup. For example, with TamIndex 3 and five entries, entry 2 is used
        /// when the device has no serial number or entry 2 has the same one. Otherwise it searches
        /// by serial number, and it returns null when neither step matches. A TamIndex of 0 gives
        /// index -1, which skips straight to the serial search.
        /// </summary>
        private BeaconDataPayload.BeaconData FindBeaconData(IMappingContext<BeaconDataPayload, T> context)
        {
            // find the beacon by index if its there
            int index = context.Destination.TamIndex - 1;
            // A stored index within the list range is trusted when the device has no serial number
            // yet or the beacon at that position has the same one.
            if (index >= 0 && index < context.Source.Beacons.Count
                && (string.IsNullOrEmpty(context.Destination.SerialNumber) || context.Source.Beacons[index].SerialNumber.ToString() == context.Destination.SerialNumber))
            {
                return context.Source.Beacons[index];
            }

            if (!string.IsNullOrEmpty(context.Destination.SerialNumber))
            {
                // find the beacon by serial number otherwise
                var serialNumber = Convert.ToUInt32(context.Destination.SerialNumber);
                // If several entries share the serial number, the first wins; if none does, the
                // result is null.
                return
                    context.Source.Beacons.Where(x => x.SerialNumber == serialNumber)
                        .FirstOrDefault();
            }

            // Reached only when the index gave no match and the device has no serial number to
            // search by.
            return null;
        }
    }
}
