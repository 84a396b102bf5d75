/*
 * Export tile for either beacon kind. Both constructors go through SetupTile, which sets the
 * Simple type explicitly, the export icon, the localized title and the command, leaving all labels
 * and values null.
 */
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class ExportTileVO : TileVO
    {
        public ExportTileVO(BeaconII beacon, MvxCommand command)
        {
            SetupTile(command);
        }

        public ExportTileVO(SealBeacon beacon, MvxCommand command)
        {
            SetupTile(command);
        }

        private void SetupTile(MvxCommand command)
        {
            Type = TileTypeEnum.Simple;
            Icon = TileIconEnum.Export;
            Title = TextSource.GetText("Tile.Export");
            Command = command;
        }
    }
}
