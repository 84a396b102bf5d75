/*
 * About tile for either beacon kind, with the info icon and localized title. It sets no command or
 * values, and it sits in a nested Tiles namespace.
 */
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Models.VO.Tiles.Tiles
{
    public class AboutTileVO : TileVO
    {
        /// <summary>
        /// The beaconII constructor.
        /// </summary>
        /// <param name="beacon"></param>
        public AboutTileVO(BeaconII beacon)
        {
            SetupTile();
        }

        public AboutTileVO(SealBeacon beacon)
        {
            SetupTile();
        }

        private void SetupTile()
        {
            Icon = TileIconEnum.Info;
            Title = TextSource.GetText("Tile.About");
        }
    }
}
