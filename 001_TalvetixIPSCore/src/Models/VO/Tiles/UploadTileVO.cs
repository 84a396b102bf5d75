/*
 * Upload tile for either beacon kind. SetupTile sets the Simple type, the upload icon, the
 * localized title, the Common.Insight text as Label1 and the command, leaving every value null.
 */
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class UploadTileVO : TileVO
    {
        public UploadTileVO(BeaconII beacon, MvxCommand command)
        {
            SetupTile(command);
        }

        public UploadTileVO(SealBeacon beacon, MvxCommand command)
        {
            SetupTile(command);
        }

        private void SetupTile(MvxCommand command)
        {
            Type = TileTypeEnum.Simple;
            Icon = TileIconEnum.Upload;
            Title = TextSource.GetText("Tile.Upload");
            Label1 = TextSource.GetText("Common.Insight");
            Command = command;
        }
    }
}
