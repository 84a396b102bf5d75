/*
 * Intervals tile for either beacon kind, with a fixed icon and localized title. No command is
 * assigned, so Command stays null.
 */
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class IntervalsTileVO : TileVO
    {
        public IntervalsTileVO(BeaconII beacon)
        {
            SetupTile();
        }

        public IntervalsTileVO(SealBeacon beacon)
        {
            SetupTile();
        }

        private void SetupTile()
        {
            Icon = TileIconEnum.Interval;
            Title = TextSource.GetText("Tile.Intervals");
        }
    }
}
