/*
 * Base for vibration tiles. It marks the tile as Axis with the trend icon and a title looked up by
 * key, and formats a vibration as format-service text followed by the current vibration units.
 */
namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class AxisTileVO : TileVO
    {
        public AxisTileVO(string titleKey)
        {
            Type = TileTypeEnum.Axis;
            Icon = TileIconEnum.Trend;
            Title = TextSource.GetText(titleKey);
        }

        protected string GetFormattedVibration(double vibration)
        {
            var formattedVibration = string.Format(_formatService.VibrationFormat, vibration);
            return string.Format("{0} {1}", formattedVibration, _conversionManager.VibrationUnits);
        }
    }
}
