/*
 * Holds the settings for one graph as plain mutable properties, seeded by the constructor with
 * defaults: a Line graph with XY zoom, point selection and point animation, the legend at the
 * bottom, Y-axis constraints on and X-axis scrolling off. The X axis is pre-built as a Date axis,
 * but the Y-axis list starts empty, so no series is configured until a GraphAxis is added to
 * YAxis.
 */
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Graph
{
    public class GraphConfiguration
    {
        private const string Y_AXIS_FORMAT = "F2";
        private const int DISPLAY_RANGE = 5;
        private IList<GraphAxis> _yAxis;

        public GraphConfiguration()
        {
            _yAxis = new List<GraphAxis>();
            XAxis = new GraphAxis("Date", "Date");
            // This is a standard .NET numeric format string, so Y values show three decimal
            // places, for example 1.5 as 1.500.
            YAxisFormat = "F3";
            YAxisMin = 0;
            YAxisMax = 0;
            GraphType = GraphTypeEnum.Line;
            ZoomMode = GraphZoomEnum.XY;
            SelectionMode = GraphSelectionEnum.Point;
            AnimationMode = GraphAnimationEnum.Point;
            Palette = GraphPaletteEnum.TrendOne;
            EnableYAxisConstraints = true;
            EnableXAxisScrolling = false;
            DisplayedRange = DISPLAY_RANGE;
            LegendPosition = GraphLegendPositionEnum.Bottom;
        }

        public IList<GraphAxis> YAxis
        {
            get => _yAxis;
            set => _yAxis = value;
        }

        public int DisplayedRange { get; set; }

        public bool EnableXAxisScrolling { get; set; }

        public bool EnableYAxisConstraints { get; set; }

        public string YAxisFormat { get; set; }

        public double YAxisMin { get; set; }

        public double YAxisMax { get; set; }

        public GraphAxis XAxis { get; set; }

        public GraphTypeEnum GraphType { get; set; }

        public GraphZoomEnum ZoomMode { get; set; }

        public GraphSelectionEnum SelectionMode { get; set; }

        public GraphAnimationEnum AnimationMode { get; set; }

        public GraphPaletteEnum Palette { get; set; }

        public GraphLegendPositionEnum LegendPosition { get; set; }
    }
}
