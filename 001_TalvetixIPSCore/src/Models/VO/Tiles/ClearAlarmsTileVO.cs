/*
 * Clear-alarms tile usable for any device. SetupTile fixes the icon and localized title, then the
 * constructor stores the command; the type stays TileVO's default Simple.
 */
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class ClearAlarmsTileVO : TileVO
    {
        /// <summary>
        /// Constructor for both BeaconII and SealBeacon.
        /// </summary>
        /// <param name="beacon"></param>
        /// <param name="command"></param>
        public ClearAlarmsTileVO(BaseDevice beacon, MvxCommand command)
        {
            SetupTile();
            Command = command;
        }

        private void SetupTile()
        {
            Icon = TileIconEnum.ClearAlarms;
            Title = TextSource.GetText("Tile.ClearAlarms");
        }
    }
}
