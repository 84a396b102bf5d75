using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class VersionTileVO : TileVO
    {
        /// <summary>
        /// Constructor for both BeaconII and SealBeacon.
        /// </summary>
        /// <param name="beacon"></param>
        public VersionTileVO(BaseDevice beacon)
        {
            Type = TileTypeEnum.SimpleData;
            Icon = TileIconEnum.Info;
            Title = TextSource.GetText("Tile.Firmware");
            Value1 = beacon.Firmware;
        }
    }
}
