/*
 * Fills a BeaconII's serial number and snapshot statistics from a snapshot payload, creating the
 * beacon when none is given. The three LED statuses are combined into one alarm status. The
 * temperature 90-day average, minimum, maximum and alarm value are copied as they are. Each
 * vibration value on the X, Y and Z axes goes through FromRawToUnit in the beacon's velocity
 * units, and every alarm time is copied raw. The latest-data fields, runtime and battery are not
 * touched, so they keep whatever the destination already held.
 */
using ExpressMapper;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Network;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core.Models.Mapping
{
    public class SnapshotDataPayloadToBeaconIIMapper : ICustomTypeMapper<SnapshotDataPayload, BeaconII>
    {
        public SnapshotDataPayloadToBeaconIIMapper()
        {
        }

        public BeaconII Map(IMappingContext<SnapshotDataPayload, BeaconII> context)
        {
            if (context.Destination == null)
            {
                // A new BeaconII creates its own BeaconIISnapshot, so the snapshot writes below
                // have a target. VelocityType is then the enum's default, which decides the
                // vibration units.
                context.Destination = new BeaconII();
            }
        
            // The payload serial number is stored in its ToString form.
            context.Destination.SerialNumber = context.Source.BeaconSerialNumber.ToString();
            // The red LED status is the receiver and yellow and green are passed in. The extension
            // reduces the three to one AlarmStatusEnum.
            context.Destination.BeaconSnapshot.AlarmStatus = context.Source.RedLedStatus.FromRawToAlarmEnum(context.Source.YellowLedStatus, context.Source.GreenLedStatus);
                    
            context.Destination.BeaconSnapshot.TemperatureAverage = context.Source.Temperature90DayAvg;
            context.Destination.BeaconSnapshot.TemperatureMinimum = context.Source.Temperature90DayMin;
            context.Destination.BeaconSnapshot.TemperatureMaximum = context.Source.Temperature90DayMax;
            context.Destination.BeaconSnapshot.TemperatureAlarmData = context.Source.TemperatureAlarmData;
            context.Destination.BeaconSnapshot.TemperatureAlarmTime = context.Source.TemperatureAlarmTime;

            // VelocityType is read from the destination on every call, so it must be set before
            // mapping. These calls omit the decimal-length argument that the reading mappers pass.
            context.Destination.BeaconSnapshot.XAxisVibrationAverage = context.Destination.VelocityType.FromRawToUnit(context.Source.XAxisVibration90DayAvg);
            context.Destination.BeaconSnapshot.XAxisVibrationMinimum = context.Destination.VelocityType.FromRawToUnit(context.Source.XAxisVibration90DayMin);
            context.Destination.BeaconSnapshot.XAxisVibrationMaximum = context.Destination.VelocityType.FromRawToUnit(context.Source.XAxisVibration90DayMax);
            context.Destination.BeaconSnapshot.XAxisVibrationAlarmData = context.Destination.VelocityType.FromRawToUnit(context.Source.XAxisVibrationAlarmData);
            // Alarm times are copied without conversion and stay as the raw long.
            context.Destination.BeaconSnapshot.XAxisVibrationAlarmTime = context.Source.XAxisVibrationAlarmTime;
           
            // The Y axis repeats the X axis pattern, with four converted values and one raw alarm
            // time.
            context.Destination.BeaconSnapshot.YAxisVibrationAverage = context.Destination.VelocityType.FromRawToUnit(context.Source.YAxisVibration90DayAvg);
            context.Destination.BeaconSnapshot.YAxisVibrationMinimum = context.Destination.VelocityType.FromRawToUnit(context.Source.YAxisVibration90DayMin);
            context.Destination.BeaconSnapshot.YAxisVibrationMaximum = context.Destination.VelocityType.FromRawToUnit(context.Source.YAxisVibration90DayMax);
            context.Destination.BeaconSnapshot.YAxisVibrationAlarmData = context.Destination.VelocityType.FromRawToUnit(context.Source.YAxisVibrationAlarmData);
            context.Destination.BeaconSnapshot.YAxisVibrationAlarmTime = context.Source.YAxisVibrationAlarmTime;
      
            // The Z axis follows the same pattern, and it closes the block of fields found only on
            // BeaconII.
            context.Destination.BeaconSnapshot.ZAxisVibrationAverage = context.Destination.VelocityType.FromRawToUnit(context.Source.ZAxisVibration90DayAvg);
            context.Destination.BeaconSnapshot.ZAxisVibrationMinimum = context.Destination.VelocityType.FromRawToUnit(context.Source.ZAxisVibration90DayMin);
            context.Destination.BeaconSnapshot.ZAxisVibrationMaximum = context.Destination.VelocityType.FromRawToUnit(context.Source.ZAxisVibration90DayMax);
            context.Destination.BeaconSnapshot.ZAxisVibrationAlarmData = context.Destination.VelocityType.FromRawToUnit(context.Source.ZAxisVibrationAlarmData);
            context.Destination.BeaconSnapshot.ZAxisVibrationAlarmTime = context.Source.ZAxisVibrationAlarmTime;
            
            return context.Destination;
        }
    }
}
