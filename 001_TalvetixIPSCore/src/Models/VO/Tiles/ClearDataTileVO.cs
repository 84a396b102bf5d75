using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class ClearDataTileVO : TileVO
    {
        /// <summary>
        /// The beaconII constructor.
        /// </summary>
        /// <param name="beacon"></param>
        /// <param name="command"></param>
        public ClearDataTileVO(BeaconII beacon, MvxCommand command)
        {
            SetupTile();
            Command = command;
        }

        /// <summary>
        /// The sealbeacon constructor.
        /// </summary>
        /// <param name="beacon"></param>
        /// <param name="command"></param>
        public ClearDataTileVO(SealBeacon beacon, MvxCommand command)
        {
            SetupTile();
            Command = command;
        }

        private void SetupTile()
        {
            Icon = TileIconEnum.Clear;
            Title = TextSource.GetText("Tile.ClearData");
        }
    }
}
