/*
 * Fills a SealBeacon's serial number and snapshot statistics from a snapshot payload, creating the
 * beacon when none is given. Temperature, pressure and presence-of-liquid values are copied
 * without conversion. Only Y-axis vibration goes through FromRawToUnit. Latest-data fields,
 * runtime and battery are not touched.
 */
using ExpressMapper;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Network;

namespace Talvetix.IPS.Core.Models.Mapping
{
    public class SnapshotDataPayloadToSealBeaconMapper : ICustomTypeMapper<SnapshotDataPayload, SealBeacon>
    {
        public SnapshotDataPayloadToSealBeaconMapper()
        {
        }

        public SealBeacon Map(IMappingContext<SnapshotDataPayload, SealBeacon> context)
        {

            // A new SealBeacon creates its SealBeaconSnapshot, so the writes below have a target.
            // VelocityType is then the enum's default.
            if (context.Destination == null)
            {
                context.Destination = new SealBeacon();
            }
            
            // The payload serial number is stored in its ToString form.
            context.Destination.SerialNumber = context.Source.BeaconSerialNumber.ToString();

            // The red, yellow and green LED statuses are combined into one AlarmStatusEnum, as in
            // the BeaconII mapper.
            context.Destination.BeaconSnapshot.AlarmStatus = context.Source.RedLedStatus
                    .FromRawToAlarmEnum(context.Source.YellowLedStatus, context.Source.GreenLedStatus);
            context.Destination.BeaconSnapshot.TemperatureAverage = context.Source.Temperature90DayAvg;
            context.Destination.BeaconSnapshot.TemperatureMinimum = context.Source.Temperature90DayMin;
            context.Destination.BeaconSnapshot.TemperatureMaximum = context.Source.Temperature90DayMax;
            context.Destination.BeaconSnapshot.TemperatureAlarmData = context.Source.TemperatureAlarmData;
            context.Destination.BeaconSnapshot.TemperatureAlarmTime = context.Source.TemperatureAlarmTime;
           
            // Converted in the destination's current velocity units, without the decimal-length
            // argument the reading mappers pass. VelocityType must therefore be set before
            // mapping.
            context.Destination.BeaconSnapshot.YAxisVibrationAverage = context.Destination.VelocityType.FromRawToUnit(context.Source.YAxisVibration90DayAvg);
            context.Destination.BeaconSnapshot.YAxisVibrationMinimum = context.Destination.VelocityType.FromRawToUnit(context.Source.YAxisVibration90DayMin);
            context.Destination.BeaconSnapshot.YAxisVibrationMaximum = context.Destination.VelocityType.FromRawToUnit(context.Source.YAxisVibration90DayMax);
            context.Destination.BeaconSnapshot.YAxisVibrationAlarmData = context.Destination.VelocityType.FromRawToUnit(context.Source.YAxisVibrationAlarmData);
            context.Destination.BeaconSnapshot.YAxisVibrationAlarmTime = context.Source.YAxisVibrationAlarmTime;
           
            // Pressure statistics are copied unconverted, in the payload's own scale.
            context.Destination.BeaconSnapshot.PressureAverage = context.Source.Pressure90DayAvg;
            context.Destination.BeaconSnapshot.PressureMinimum = context.Source.Pressure90DayMin;
            context.Destination.BeaconSnapshot.PressureMaximum = context.Source.Pressure90DayMax;
            context.Destination.BeaconSnapshot.PressureAlarmData = context.Source.PressureAlarmData;
            context.Destination.BeaconSnapshot.PressureAlarmTime = context.Source.PressureAlarmTime;

            // Only the minimum, maximum, alarm value and alarm time are set for presence. The
            // snapshot has no presence average, and this mapper does not set PresenceOfLiquidData.
            context.Destination.BeaconSnapshot.PresenceOfLiquid90DayMin = context.Source.PresenceOfLiquid90DayMin;
            context.Destination.BeaconSnapshot.PresenceOfLiquid90DayMax = context.Source.PresenceOfLiquid90DayMax;
            context.Destination.BeaconSnapshot.PresenceOfLiquidAlarmData = context.Source.PresenceOfLiquidAlarmData;
            context.Destination.BeaconSnapshot.PresenceOfLiquidAlarmTime = context.Source.PresenceOfLiquidAlarmTime;

            return context.Destination;
        }
    }
}
