/*
 * Stored-alarms tile for any device. SetupTile fixes the alarms icon and localized title, then the
 * constructor stores the command.
 */
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class StoredAlarmsTileVO : TileVO
    {
        public StoredAlarmsTileVO(BaseDevice beacon, MvxCommand command)
        {
            SetupTile();
            Command = command;
        }

        private void SetupTile()
        {
            Icon = TileIconEnum.Alarms;
            Title = TextSource.GetText("Tile.StoredAlarms");
        }
    }
}
