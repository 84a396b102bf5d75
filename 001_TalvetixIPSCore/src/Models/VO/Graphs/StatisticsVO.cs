/*
 * Builds an average, minimum and maximum summary for one trend line from a device snapshot. Each
 * overload copies the three snapshot fields that match the requested trend line. For any trend
 * line that device kind does not record, it throws NotSupportedException carrying the enum
 * member's name. Neither factory sets Count, so it stays 0 unless the caller assigns it.
 */
using System;
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Models.VO.Graphs
{
    public class StatisticsVO
    {
        /// <summary>
        /// A BeaconII snapshot supports XAxis, YAxis, ZAxis and Temperature. For example,
        /// TrendLineEnum.Pressure falls to the default branch and throws
        /// NotSupportedException("Pressure").
        /// </summary>
        public static StatisticsVO FromSnapshot(TrendLineEnum trendLine, BeaconIISnapshot snapshot)
        {
            var statistics = new StatisticsVO
            {
                TrendLine = trendLine
            };
            switch (trendLine)
            {
                case TrendLineEnum.XAxis:
                    statistics.Average = snapshot.XAxisVibrationAverage;
                    statistics.Minimum = snapshot.XAxisVibrationMinimum;
                    statistics.Maximum = snapshot.XAxisVibrationMaximum;
                    break;
                case TrendLineEnum.YAxis:
                    statistics.Average = snapshot.YAxisVibrationAverage;
                    statistics.Minimum = snapshot.YAxisVibrationMinimum;
                    statistics.Maximum = snapshot.YAxisVibrationMaximum;
                    break;
                case TrendLineEnum.ZAxis:
                    statistics.Average = snapshot.ZAxisVibrationAverage;
                    statistics.Minimum = snapshot.ZAxisVibrationMinimum;
                    statistics.Maximum = snapshot.ZAxisVibrationMaximum;
                    break;
                case TrendLineEnum.Temperature:
                    statistics.Average = snapshot.TemperatureAverage;
                    statistics.Minimum = snapshot.TemperatureMinimum;
                    statistics.Maximum = snapshot.TemperatureMaximum;
                    break;
                default:
                    // For a numeric value outside the enum, Enum.GetName returns null and the
                    // exception falls back to its default message.
                    throw new NotSupportedException(Enum.GetName(trendLine.GetType(), trendLine));
            }
            return statistics;
        }

        /// <summary>
        /// A seal beacon snapshot supports YAxis, Temperature and Pressure. XAxis or ZAxis throws,
        /// so callers must pick trend lines by device kind.
        /// </summary>
        public static StatisticsVO FromSnapshot(TrendLineEnum trendLine, SealBeaconSnapshot snapshot)
        {
            var statistics = new StatisticsVO
            {
                TrendLine = trendLine
            };
            switch (trendLine)
            {
                // Seal beacon vibration is only summarised for the Y axis.
                case TrendLineEnum.YAxis:
                    statistics.Average = snapshot.YAxisVibrationAverage;
                    statistics.Minimum = snapshot.YAxisVibrationMinimum;
                    statistics.Maximum = snapshot.YAxisVibrationMaximum;
                    break;
                case TrendLineEnum.Temperature:
                    statistics.Average = snapshot.TemperatureAverage;
                    statistics.Minimum = snapshot.TemperatureMinimum;
                    statistics.Maximum = snapshot.TemperatureMaximum;
                    break;
                case TrendLineEnum.Pressure:
                    statistics.Average = snapshot.PressureAverage;
                    statistics.Minimum = snapshot.PressureMinimum;
                    statistics.Maximum = snapshot.PressureMaximum;
                    break;
                default:
                    throw new NotSupportedException(Enum.GetName(trendLine.GetType(), trendLine));
            }
            return statistics;
        }

        /// <summary>
        /// Echoes the trend line the values were taken from.
        /// </summary>
        public TrendLineEnum TrendLine { get; set; }

        public double Average { get; set; }

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public int Count { get; set; }
    }
}
