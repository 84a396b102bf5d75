using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    /// <summary>
    /// Both constructors build the same tile; the beacon argument is never read, so the overloads
    /// only fix which device types may ask for it.
    /// </summary>
    public class AdvancedConfigTileVO : TileVO
    {
        /// <summary>
        /// The beaconII constructor.
        /// </summary>
        /// <param name="beacon"></param>
        /// <param name="command"></param>
        public AdvancedConfigTileVO(BeaconII beacon, MvxCommand command)
        {
            SetupTile(command);
        }

        /// <summary>
        /// The sealbeacon constructor.
        /// </summary>
        /// <param name="beacon"></param>
        /// <param name="command"></param>
        public AdvancedConfigTileVO(SealBeacon beacon, MvxCommand command)
        {
            SetupTile(command);
        }

        private void SetupTile(MvxCommand command)
        {
            Icon = TileIconEnum.AdvancedConfig;
            Title = TextSource.GetText("Tile.AdvancedConfig");
            Command = command;
        }
    }
}
