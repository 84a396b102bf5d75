/*
 * Builds the temperature tile from either a BeaconII or a seal beacon reading; both constructors
 * run the same steps on the shared Temperature and ReadingDateTime fields. SetupTile runs first,
 * so the type, icon, title and command are present even when the reading is null. In that case
 * only the no-data text is shown.
 */
using System;
using System.Globalization;
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class TemperatureTileVO : TileVO
    {
        public TemperatureTileVO(BeaconIIReading reading, MvxCommand command)
        {
            SetupTile(command);
            if (reading == null)
            {
                Value1 = TextSource.GetText("Tile.NoData");
                return;
            }
            // Converting once keeps the date and time strings on the same local instant. Value2
            // and Value3 use the current UI culture's short patterns.
            var localTime = reading.ReadingDateTime.ToLocalTime();
            Value1 = GetFormattedTemperature(reading.Temperature);
            Value2 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern);
            Value3 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern);
            SetLabelText();
        }

        public TemperatureTileVO(SealBeaconReading reading, MvxCommand command)
        {
            SetupTile(command);
            if (reading == null)
            {
                Value1 = TextSource.GetText("Tile.NoData");
                return;
            }
            var localTime = reading.ReadingDateTime.ToLocalTime();
            Value1 = GetFormattedTemperature(reading.Temperature);
            Value2 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern);
            Value3 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern);
            SetLabelText();
        }

        private void SetupTile(MvxCommand command)
        {
            Type = TileTypeEnum.Axis;
            Icon = TileIconEnum.Temperature;
            Title = TextSource.GetText("Tile.Temperature");
            Command = command;
        }

        /// <summary>
        /// Formats the temperature.
        /// </summary>
        /// <param name="temperature">The temperature.</param>
        /// <returns></returns>
        private string GetFormattedTemperature(double temperature)
        {
            // The value is formatted as given, with no unit conversion here, and then a space and
            // the current temperature units are appended.
            var formattedTemperature = string.Format(_formatService.TemperatureFormat, temperature);
            return string.Format("{0} {1}", formattedTemperature, _conversionManager.TemperatureUnits);
        }
    }
}
