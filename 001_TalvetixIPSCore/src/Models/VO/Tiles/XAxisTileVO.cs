/*
 * X-axis vibration tile for a BeaconII reading. The base fixes the type, icon and title, and the
 * command is stored before the null check so a no-data tile still carries it.
 */
using System.Globalization;
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class XAxisTileVO : AxisTileVO
    {
        public XAxisTileVO(BeaconIIReading reading, MvxCommand command)
            : base("Tile.XAxis")
        {
            Command = command;
            if (reading == null)
            {
                Value1 = TextSource.GetText("Tile.NoData");
                return;
            }
            // Otherwise the three values get the vibration with units and the local short date and
            // time.
            var localTime = reading.ReadingDateTime.ToLocalTime();
            Value1 = GetFormattedVibration(reading.XAxisVibration);
            Value2 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern);
            Value3 = localTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern);
            SetLabelText();
        }
    }
}
