/*
 * Builds the seal beacon presence tile, a SimpleData tile. Its title follows the beacon's presence
 * flag, and its alarm state and value text follow the snapshot's liquid-presence alarm time.
 */
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class PresenceTileVO : TileVO
    {
        /// <summary>
        /// The title says liquid only when the presence flag is PresenceOfLiquid; any other flag shows
        /// the gas title.
        /// </summary>
        public PresenceTileVO(SealBeacon beacon, MvxCommand command)
        {
            Type = TileTypeEnum.SimpleData;
            Icon = TileIconEnum.Presence;
            Command = command;
            if (beacon.PresenceAlarmFlag == PresenceAlarmEnum.PresenceOfLiquid)
                Title = TextSource.GetText("Tile.Presence.Liquid");
            else
                Title = TextSource.GetText("Tile.Presence.Gas");
            
            // InAlarm must be set before the value key is chosen, because the ternary below reads
            // it.
            InAlarm = beacon.BeaconSnapshot.PresenceOfLiquidAlarmTime.InAlarm();
            
            // True picks the liquid-present text and false picks the liquid-not-present text.
            var valueKey = InAlarm ? "SealBeaconPresenceViewModel.LiquidPresentLong" : "SealBeaconPresenceViewModel.LiquidNotPresentLong";
            Value1 = TextSource.GetText(valueKey);
        }
    }
}
