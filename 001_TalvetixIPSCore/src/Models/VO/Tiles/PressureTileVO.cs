/*
 * Builds the pressure tile for a seal beacon reading. A null reading yields only the no-data text
 * in Value1, with no labels, date or time. Otherwise Value1 holds the pressure with units, and
 * Value2 and Value3 hold the local date and time in the current UI culture's short patterns.
 */
using System;
using System.Globalization;
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class PressureTileVO : TileVO
    {
        public PressureTileVO(SealBeaconReading reading, MvxCommand command)
        {
            Type = TileTypeEnum.Axis;
            Icon = TileIconEnum.Pressure;
            Title = TextSource.GetText("Tile.Pressure");
            Command = command;
            // Command is assigned before this check, so a no-data tile still carries the command.
            if (reading == null)
            {
                Value1 = TextSource.GetText("Tile.NoData");
                return;
            }
            // The reading time is converted once, so the date and time come from the same local
            // instant.
            var localTime = reading.ReadingDateTime.ToLocalTime();
            Value1 = GetFormattedPressure(reading.Pressure);
            Value2 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern);
            Value3 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern);
            SetLabelText();
        }

        /// <summary>
        /// Formats the pressure.
        /// </summary>
        /// <param name="pressure">The pressure.</param>
        /// <returns></returns>
        private string GetFormattedPressure(double pressure)
        {
            // Like temperature and vibration, the reading is already in the displayed units.
            var formattedPressure = string.Format(_formatService.PressureFormat, pressure);
            return string.Format("{0} {1}", formattedPressure, _conversionManager.PressureUnits);
        }
    }
}
