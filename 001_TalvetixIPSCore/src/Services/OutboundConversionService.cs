/*
 * Converts beacon data from its stored units into the unit system currently selected in the
 * conversion manager. Pressure, temperature and vibration values each pass through the matching
 * manager method, while ids, timestamps, presence and battery are copied as they are. Measured
 * vibration readings use the manager's current precision and then RemoveNoise. Thresholds and
 * snapshot statistics use a fixed precision of 2 and skip noise removal. The async methods run
 * their work inside Task.Run, and the overloads for view objects run synchronously.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Talvetix.IPS.Core.Utilities;
using Talvetix.IPS.Core.Models.Data;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.VO.Graphs;
 
namespace Talvetix.IPS.Core.Services
{
    public class OutboundConversionService : IOutboundConversionService
    {
        #region Private Fields

        /// <summary>
        /// This conversion manager holds the current unit system and precision, and every value
        /// conversion in this class goes through it.
        /// </summary>
        private IConversionManager _conversionService;

        #endregion

        #region Constructor

        public OutboundConversionService(IConversionManager conversionService)
        {
            _conversionService = conversionService;
        }

        #endregion

        #region Public Methods

        public async Task<Beacon> ConvertBeacon(Beacon source)
        {
            // The mapper fills in all fields first. The following steps overwrite only the
            // unit-dependent ones, and they read from source each time so that no value is
            // converted twice.
            Beacon target = ExpressMapper.Mapper.Map<Beacon, Beacon>(source);

            await Task.Run(() =>
            {
                target = ConvertThresholds(source, target);
                // If either the source or the target snapshot is null, this line throws inside the
                // task, so awaiting ConvertBeacon raises the NullReferenceException.
                target.BeaconSnapshot = ConvertSnapshot(source.BeaconSnapshot, target.BeaconSnapshot);
                // Stamps the result with the system it was converted into, so consumers can tell
                // which units its values are in.
                target.UnitOfMeasure = _conversionService.CurrentSystem;
            });

            return target;
        }

        public async Task<List<BeaconReading>> ConvertBeaconReadings(List<BeaconReading> source)
        {
            List<BeaconReading> target = new List<BeaconReading>();

            // Precision is read once, before the loop, so every reading in the batch is rounded
            // the same way even if the setting changes in the meantime.
            var precision = _conversionService.GetCurrentUnitPrecision();

            await Task.Run(() =>
            {
                // Also need to convert numeric values in the readings
                foreach (BeaconReading reading in source)
                {
                    BeaconReading convertedReading = new BeaconReading();
                    convertedReading.BeaconReadingId = reading.BeaconReadingId;
                    convertedReading.BeaconId = reading.BeaconId;
                    convertedReading.ReadingTimestamp = reading.ReadingTimestamp;
                    // Raw vibration is converted at the current precision first and then passed
                    // through RemoveNoise; the Y and Z axes follow the same order.
                    convertedReading.XAxisVibration = _conversionService.RemoveNoise(_conversionService.GetVibration(reading.XAxisVibration, precision));
                    convertedReading.YAxisVibration = _conversionService.RemoveNoise(_conversionService.GetVibration(reading.YAxisVibration, precision));
                    convertedReading.ZAxisVibration = _conversionService.RemoveNoise(_conversionService.GetVibration(reading.ZAxisVibration, precision));
                    convertedReading.PresenceDetected = reading.PresenceDetected;
                    convertedReading.Pressure = _conversionService.GetPressure(reading.Pressure);
                    // The converted temperature is cast to int, which truncates toward zero: 98.7
                    // becomes 98 and -3.6 becomes -3.
                    convertedReading.Temperature = (int)_conversionService.GetTemperature(reading.Temperature);
                    convertedReading.Battery = reading.Battery;
                    convertedReading.CreateDateTime = reading.CreateDateTime;
                    convertedReading.UpdateDateTime = reading.UpdateDateTime;

                    target.Add(convertedReading);
                }
            });

            return target;
        }

        /// <summary>
        /// This is the synchronous counterpart for chart view objects. An empty source gives an
        /// empty list, and a null source throws when the loop starts.
        /// </summary>
        public List<BeaconIIReadingVO> ConvertBeaconReadings(List<BeaconIIReadingVO> source)
        {
            var target = new List<BeaconIIReadingVO>();

            var precision = _conversionService.GetCurrentUnitPrecision();

            foreach (BeaconIIReadingVO r in source)
            {
                // Readings use the current precision plus noise removal, while the three vibration
                // thresholds use precision 2 without it, so a reading and its limit can be rounded
                // differently.
                var converted = new BeaconIIReadingVO()
                {
                    Date = r.Date,
                    BeaconId = r.BeaconId,
                    XAxisVibration = _conversionService.RemoveNoise(_conversionService.GetVibration(r.XAxisVibration, precision)),
                    YAxisVibration = _conversionService.RemoveNoise(_conversionService.GetVibration(r.YAxisVibration, precision)),
                    ZAxisVibration = _conversionService.RemoveNoise(_conversionService.GetVibration(r.ZAxisVibration, precision)),
                    XAxisVibrationThreshold = _conversionService.GetVibration(r.XAxisVibrationThreshold, 2),
                    YAxisVibrationThreshold = _conversionService.GetVibration(r.YAxisVibrationThreshold, 2),
                    ZAxisVibrationThreshold = _conversionService.GetVibration(r.ZAxisVibrationThreshold, 2),
                    Temperature = _conversionService.GetTemperature(r.Temperature),
                    HighTemperatureThreshold = _conversionService.GetTemperature(r.HighTemperatureThreshold)
                };

                target.Add(converted);
            }

            return target;
        }

        /// <summary>
        /// This variant is for seal beacons. It carries only the Y axis vibration, together with
        /// temperature and pressure readings and the high and low thresholds for both.
        /// </summary>
        public List<SealBeaconReadingVO> ConvertBeaconReadings(List<SealBeaconReadingVO> source)
        {
            var target = new List<SealBeaconReadingVO>();

            var precision = _conversionService.GetCurrentUnitPrecision();

            foreach (SealBeaconReadingVO r in source)
            {
                var converted = new SealBeaconReadingVO()
                {
                    Date = r.Date,
                    BeaconId = r.BeaconId,
                    YAxisVibration = _conversionService.RemoveNoise(_conversionService.GetVibration(r.YAxisVibration, precision)),
                    YAxisVibrationThreshold = _conversionService.GetVibration(r.YAxisVibrationThreshold, 2),
                    Temperature = _conversionService.GetTemperature(r.Temperature),
                    HighTemperatureThreshold = _conversionService.GetTemperature(r.HighTemperatureThreshold),
                    LowTemperatureThreshold = _conversionService.GetTemperature(r.LowTemperatureThreshold),
                    Pressure = _conversionService.GetPressure(r.Pressure),
                    HighPressureThreshold = _conversionService.GetPressure(r.HighPressureThreshold),
                    LowPressureThreshold = _conversionService.GetPressure(r.LowPressureThreshold)
                };

                target.Add(converted);
            }

            return target;
        }

        /// <summary>
        /// TrendLine and Count are copied unchanged. Average, Minimum and Maximum are converted
        /// with a function chosen by the trend line and then passed through RemoveNoise.
        /// </summary>
        public async Task<StatisticsVO> ConvertBeaconStatistics(StatisticsVO source)
        {
            StatisticsVO target = new StatisticsVO 
            { 
                TrendLine = source.TrendLine,
                Count = source.Count
            };

            await Task.Run(() =>
            {
                System.Func<double, double> convertFunction = null;

                switch (source.TrendLine)
                {
                    case TrendLineEnum.XAxis:
                    case TrendLineEnum.YAxis:
                    case TrendLineEnum.ZAxis:
                        {
                            // All three axes share GetTrendLineVibration, which takes no precision
                            // argument, unlike the per-reading GetVibration calls.
                            convertFunction = _conversionService.GetTrendLineVibration;
                            break;
                        }
                    case TrendLineEnum.Temperature:
                        {
                            convertFunction = _conversionService.GetTemperature;
                            break;
                        }
                    case TrendLineEnum.Pressure:
                        {
                            convertFunction = _conversionService.GetPressure;
                            break;
                        }
                }

                // A TrendLine value outside the five cases above leaves convertFunction null, so
                // this call throws NullReferenceException and the returned task faults.
                target.Average = _conversionService.RemoveNoise(convertFunction(source.Average));
                target.Minimum = _conversionService.RemoveNoise(convertFunction(source.Minimum));
                target.Maximum = _conversionService.RemoveNoise(convertFunction(source.Maximum));
            });

            return target;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Overwrites the eight threshold fields of target from source. The vibration thresholds,
        /// including the runtime one, are converted at precision 2 whatever the current unit
        /// precision is.
        /// </summary>
        private Beacon ConvertThresholds(Beacon source, Beacon target)
        {
            target.HighPressureThreshold = _conversionService.GetPressure(source.HighPressureThreshold);
            target.LowPressureThreshold = _conversionService.GetPressure(source.LowPressureThreshold);
            target.HighTemperatureThreshold = _conversionService.GetTemperature(source.HighTemperatureThreshold);
            target.LowTemperatureThreshold = _conversionService.GetTemperature(source.LowTemperatureThreshold);
            target.XAxisThreshold = _conversionService.GetVibration(source.XAxisThreshold, 2);
            target.YAxisThreshold = _conversionService.GetVibration(source.YAxisThreshold, 2);
            target.ZAxisThreshold = _conversionService.GetVibration(source.ZAxisThreshold, 2);
            target.RuntimeVibrationThreshold = _conversionService.GetVibration(source.RuntimeVibrationThreshold, 2);

            return target;
        }

        /// <summary>
        /// Converts the average, maximum and minimum of pressure, temperature and each vibration
        /// axis. The vibration figures use precision 2 and, unlike individual readings, skip
        /// RemoveNoise.
        /// </summary>
        private BeaconSnapshot ConvertSnapshot(BeaconSnapshot source, BeaconSnapshot target)
        {
            target.PressureAverage = _conversionService.GetPressure(source.PressureAverage);
            target.PressureMaximum = _conversionService.GetPressure(source.PressureMaximum);
            target.PressureMinimum = _conversionService.GetPressure(source.PressureMinimum);
            target.TemperatureAverage = _conversionService.GetTemperature(source.TemperatureAverage);
            target.TemperatureMaximum = _conversionService.GetTemperature(source.TemperatureMaximum);
            target.TemperatureMinimum = _conversionService.GetTemperature(source.TemperatureMinimum);
            target.XAxisVibrationAverage = _conversionService.GetVibration(source.XAxisVibrationAverage, 2);
            target.XAxisVibrationMaximum = _conversionService.GetVibration(source.XAxisVibrationMaximum, 2);
            target.XAxisVibrationMinimum = _conversionService.GetVibration(source.XAxisVibrationMinimum, 2);
            target.YAxisVibrationAverage = _conversionService.GetVibration(source.YAxisVibrationAverage, 2);
            target.YAxisVibrationMaximum = _conversionService.GetVibration(source.YAxisVibrationMaximum, 2);
            target.YAxisVibrationMinimum = _conversionService.GetVibration(source.YAxisVibrationMinimum, 2);
            target.ZAxisVibrationAverage = _conversionService.GetVibration(source.ZAxisVibrationAverage, 2);
            target.ZAxisVibrationMaximum = _conversionService.GetVibration(source.ZAxisVibrationMaximum, 2);
            target.ZAxisVibrationMinimum = _conversionService.GetVibration(source.ZAxisVibrationMinimum, 2);

            return target;
        }

        #endregion
    }
}
