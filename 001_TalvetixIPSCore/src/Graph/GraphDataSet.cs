/*
 * Bundles a sequence of readings with the display settings used to plot them: how many items are
 * shown, the Y-axis number format and bounds, and an X-axis display interval.
 */
using System.Collections.Generic;
using Talvetix.IPS.Core.Models.VO.Graphs;

namespace Talvetix.IPS.Core.Graph
{
    public class GraphDataSet
    {
        /// <summary>
        /// Every parameter is optional. Omitted ones leave DataSet and YAxisFormat null and the
        /// numeric settings 0, so named arguments let a caller set only what it needs.
        /// </summary>
        public GraphDataSet(IEnumerable<BaseReadingVO> dataSet = null, int displayedRange = default(int), string yAxisFormat = null,
            double yAxisMin = 0, double yAxisMax = 0, int xAxisDisplayInterval = default(int))
        {
            DataSet = dataSet;
            YAxisFormat = yAxisFormat;
            YAxisMin = yAxisMin;
            YAxisMax = yAxisMax;
            DisplayedRange = displayedRange;
            XAxisDisplayInterval = xAxisDisplayInterval;
        }

        public IEnumerable<BaseReadingVO> DataSet { get; set; }

        public int DisplayedRange { get; set; }

        public string YAxisFormat { get; set; }

        public double YAxisMin { get; set; }

        public double YAxisMax { get; set; }

        public int XAxisDisplayInterval { get; set; }
    }
}
