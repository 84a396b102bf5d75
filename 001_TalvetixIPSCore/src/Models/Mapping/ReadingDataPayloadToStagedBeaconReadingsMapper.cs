/*
 * Expands a reading-data payload into staged readings, appending one StagedBeaconReading per
 * payload reading to the destination's list. Every vibration conversion uses the velocity type
 * read from the destination. A payload with no readings leaves the list as it was. Readings are
 * appended, so entries already in the list stay.
 */
using System;
using ExpressMapper;
using Talvetix.IPS.Core.Models.Data;
using Talvetix.IPS.Core.Network;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core.Models.Mapping
{
    public class ReadingDataPayloadToStagedBeaconReadingsMapper : ICustomTypeMapper<ReadingDataPayload, StagedBeaconReadingList>
    {
        public ReadingDataPayloadToStagedBeaconReadingsMapper()
        {
        }

        public StagedBeaconReadingList Map(IMappingContext<ReadingDataPayload, StagedBeaconReadingList> context)
        {
            // The destination supplies both the velocity type and the list to append to, so it is
            // required here rather than created as in the other mappers.
            if (context.Destination == null)
            {
                throw new ArgumentNullException("Destination");
            }

            var velocityType = context.Destination.VelocityType;
            var beaconReadings = context.Destination.StagedBeaconReadings;

            foreach (var reading in context.Source.Readings)
            {
                beaconReadings.Add(Map(velocityType, reading));
            }

            return context.Destination;
        }

        /// <summary>
        /// Builds one staged reading. The battery value goes through ToBatteryVoltage and runtime
        /// is cast to int. All three vibration axes are converted to the given units with the
        /// configured decimal limit. Index, timestamp, temperature, pressure and presence are
        /// copied as they are.
        /// </summary>
        private static StagedBeaconReading Map(VelocityTypeEnum velocityType, ReadingDataPayload.ReadingData source)
        {
            return new StagedBeaconReading()
            {
                TamIndex = source.ListIndex,
                Battery = source.BatteryVoltage.ToBatteryVoltage(),
                ReadingTimestamp = source.Timestamp,
                Runtime = (int)source.RuntimeValue,
                Temperature = source.TemperatureData,
                XAxisVibration = velocityType.FromRawToUnit(source.XAxisVibrationData, AppConfiguration.Formats.VibrationDataDecimalMaxLength),
                YAxisVibration = velocityType.FromRawToUnit(source.YAxisVibrationData, AppConfiguration.Formats.VibrationDataDecimalMaxLength),
                ZAxisVibration = velocityType.FromRawToUnit(source.ZAxisVibrationData, AppConfiguration.Formats.VibrationDataDecimalMaxLength),
                Pressure = source.PressureData,
                PresenceDetected = source.PresenceOfLiquidData
            };
        }
    }
}
