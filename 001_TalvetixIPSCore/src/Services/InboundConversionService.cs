/*
 * Converts a beacon's thresholds from the user's metric units back into US customary units. When
 * the current system is already US, the same instance comes back untouched. Otherwise the beacon
 * is mapped with ExpressMapper, its thresholds are converted through the conversion manager's Set
 * methods, and the result is marked as US. ConvertThresholds reads the entered values from source
 * and writes the converted ones to target.
 */
using System;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.Domain;
using ExpressMapper;
using ExpressMapper.Extensions;

namespace Talvetix.IPS.Core.Services
{
    public class InboundConversionService : IInboundConversionService
    {
        IConversionManager _conversionService;

        public InboundConversionService(IConversionManager conversionService)
        {
            _conversionService = conversionService;
        }

        #region IInboundConversionService implementation

        public BeaconII ConvertBeacon(BeaconII source)
        {
            // In US mode the returned object is source itself, and its UnitOfMeasure is left as it
            // was.
            if (_conversionService.CurrentSystem == UnitsOfMeasureEnum.US)
                return source;

            var targetBeacon = source.Map<BeaconII, BeaconII>();

            // Convert thresholds
            targetBeacon = ConvertThresholds(source, targetBeacon);

            // Marks the result as US because every converted threshold now holds a US value.
            targetBeacon.UnitOfMeasure = UnitsOfMeasureEnum.US;

            return targetBeacon;
        }

        public SealBeacon ConvertBeacon(SealBeacon source)
        {
            if (_conversionService.CurrentSystem == UnitsOfMeasureEnum.US)
                return source;

            var targetBeacon = source.Map<SealBeacon, SealBeacon>();

            // Convert thresholds
            targetBeacon = ConvertThresholds(source, targetBeacon);

            targetBeacon.UnitOfMeasure = UnitsOfMeasureEnum.US;

            return targetBeacon;
        }

        /// <summary>
        /// Only these five thresholds are converted, and every other field keeps what the mapping
        /// produced. Following SetVibration, the vibration thresholds change only in metric
        /// velocity mode.
        /// </summary>
        private BeaconII ConvertThresholds(BeaconII source, BeaconII target)
        {
            target.HighTemperatureThreshold = _conversionService.SetTemperature(source.HighTemperatureThreshold);
            target.XAxisThreshold = _conversionService.SetVibration(source.XAxisThreshold);
            target.YAxisThreshold = _conversionService.SetVibration(source.YAxisThreshold);
            target.ZAxisThreshold = _conversionService.SetVibration(source.ZAxisThreshold);
            target.RuntimeVibrationThreshold = _conversionService.SetVibration(source.RuntimeVibrationThreshold);

            return target;
        }

        /// <summary>
        /// Pressure and temperature thresholds convert whenever the system is metric, while the
        /// Y-axis vibration threshold converts only in velocity mode.
        /// </summary>
        private SealBeacon ConvertThresholds(SealBeacon source, SealBeacon target)
        {
            target.HighPressureThreshold = _conversionService.SetPressure(source.HighPressureThreshold);
            target.LowPressureThreshold = _conversionService.SetPressure(source.LowPressureThreshold);
            target.HighTemperatureThreshold = _conversionService.SetTemperature(source.HighTemperatureThreshold);
            target.LowTemperatureThreshold = _conversionService.SetTemperature(source.LowTemperatureThreshold);
            target.YAxisThreshold = _conversionService.SetVibration(source.YAxisThreshold);

            return target;
        }

        #endregion
    }
}
