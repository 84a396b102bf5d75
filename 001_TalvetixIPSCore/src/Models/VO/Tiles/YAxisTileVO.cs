/*
 * Y-axis vibration tile for either device kind. A BeaconII reading gets the Y-axis title, and a
 * seal beacon reading gets the general vibration title, since a seal beacon reports vibration on
 * that single axis. Both paths keep the command on no-data tiles, and otherwise fill the value,
 * date and time with labels.
 */
using System.Globalization;
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class YAxisTileVO : AxisTileVO
    {
        public YAxisTileVO(BeaconIIReading reading, MvxCommand command)
            : base("Tile.YAxis")
        {
            Command = command;
            if (reading == null)
            {
                Value1 = TextSource.GetText("Tile.NoData");
                return;
            }
            // One local conversion feeds both the date and time strings.
            var localTime = reading.ReadingDateTime.ToLocalTime();
            Value1 = GetFormattedVibration(reading.YAxisVibration);
            Value2 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern);
            Value3 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern);
            SetLabelText();
        }

        /// <summary>
        /// Same steps as the BeaconII constructor; only the title key passed to the base differs.
        /// </summary>
        public YAxisTileVO(SealBeaconReading reading, MvxCommand command)
            : base("Tile.Vibration")
        {
            Command = command;
            if (reading == null)
            {
                Value1 = TextSource.GetText("Tile.NoData");
                return;
            }
            var localTime = reading.ReadingDateTime.ToLocalTime();
            Value1 = GetFormattedVibration(reading.YAxisVibration);
            Value2 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern);
            Value3 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern);
            SetLabelText();
        }
    }
}
