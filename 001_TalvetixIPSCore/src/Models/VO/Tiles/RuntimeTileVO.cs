/*
 * Runtime tile for a BeaconII. Value1 shows the snapshot's runtime hours as a whole number, a
 * space and the localized hours word, so 1250 becomes "1250 " followed by that word.
 */
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class RuntimeTileVO : TileVO
    {
        public RuntimeTileVO(BeaconII beacon, MvxCommand command)
        {
            Type = TileTypeEnum.SimpleData;
            Icon = TileIconEnum.Runtime;
            Title = TextSource.GetText("Tile.Runtime");
            Value1 = GetFormattedRuntimeHours(beacon.BeaconSnapshot.RuntimeHours);
            Command = command;
        }

        private string GetFormattedRuntimeHours(int hours)
        {
            return string.Format("{0} {1}", hours, TextSource.GetText("Common.Hours"));
        }
    }
}
