using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class ConfigurationTileVO : TileVO
    {
        /// <summary>
        /// The beaconII constructor.
        /// </summary>
        /// <param name="beacon"></param>
        /// <param name="command"></param>
        public ConfigurationTileVO(BeaconII beacon, MvxCommand command)
        {
            SetupTile(command);
        }

        /// <summary>
        /// The sealbeacon constructor.
        /// </summary>
        /// <param name="beacon"></param>
        /// <param name="command"></param>
        public ConfigurationTileVO(SealBeacon beacon, MvxCommand command)
        {
            SetupTile(command);
        }

        private void SetupTile(MvxCommand command)
        {
            Icon = TileIconEnum.Config;
            Title = TextSource.GetText("Tile.Configuration");
            Command = command;
        }
    }
}
