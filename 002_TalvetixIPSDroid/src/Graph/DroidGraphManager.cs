/*
 * Applies a GraphConfiguration to an IPSGraph chart by mapping the core graph enums to FlexChart
 * settings. Setup casts the IGraph to IPSGraph, so any other IGraph throws. It then runs one
 * setter per aspect: x binding and date format, one series per configured y axis, y format and
 * constraints, zoom, scrolling, selection, animation, palette, legend and tooltip. Enum values
 * that have no case leave the chart's own setting as it was.
 */
using Android.App;
using Com.GrapeCity.Xuni.ChartCore;
using Com.GrapeCity.Xuni.FlexChart;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Contracts.Widgets;
using Talvetix.IPS.Core.Graph;
using Talvetix.IPS.Droid.Widgets;
using CoreGraph = Talvetix.IPS.Core.Graph;

namespace Talvetix.IPS.Droid.Graph
{
	public class DroidGraphManager : GraphManager
	{
		/// <summary>
		/// Series border widths used for the Small, Medium and Large line sizes.
		/// </summary>
		private const float LINE_SIZE_SMALL = 0.5f;
		private const float LINE_SIZE_MEDIUM = 1.0f;
		private const float LINE_SIZE_LARGE = 5.0f;

		private const bool EnableYAxisConstraints = false;
		private const bool EnableXAxisScrolling = false;

		public DroidGraphManager(GraphConfiguration graphConfiguration) : base(graphConfiguration)
		{
		}

		public override void Setup(IGraph baseGraph)
		{
			var graph = (IPSGraph)baseGraph;

			SetXAxisBinding(graph);
			SetXAxisDateFormat(graph);
			AddSeries(graph);
			// This format can later be replaced, because IPSGraph applies a data set's own
			// YAxisFormat on each load whenever one is present.
			SetYAxisFormat(graph);
			SetYAxisConstraints(graph);
			SetZoomMode(graph);
			SetXAxisScrolling(graph);
			SetSelectionMode(graph);
			SetAnimationMode(graph);
			SetPalette(graph);
			SetLegendPosition(graph);
			SetTooltipConfiguration(graph);
		}

		private void SetXAxisBinding(IPSGraph graph)
		{
			// Every series takes its x values from the item property named here, so all y axes
			// share one x property.
			graph.BindingX = _graphConfiguration.XAxis.Property;
		}

		private void SetXAxisDateFormat(IPSGraph graph)
		{
			//NOTE: This will respect the users language and time format (AM/PM or 24 hour) settings
			graph.AxisX.Format = "g";
		}

		private void SetTooltipConfiguration(IPSGraph graph)
		{
			//NOTE: Use graph.Tooltip.Content = SomeView to customize the tooltip view
			graph.Tooltip.Content = new TooltipConfiguration(graph, graph.Context);
		}

		private void AddSeries(IPSGraph graph)
		{
            foreach (var yAxis in _graphConfiguration.YAxis)
            {
                // Each y axis becomes one series named by its Label and reading its Property from
                // the same items.
                var series = new ChartSeries(graph, yAxis.Label, yAxis.Property);
                // SetLineType runs after SetChartType and always assigns ChartType, so the line
                // type decides the result: GraphType Line with LineType Line ends as a plain Line
                // series.
                SetChartType(series, _graphConfiguration.GraphType);
                SetLineSize(series, yAxis);
                SetLineType(series, yAxis);
                graph.Series.Add(series);
            }
		}

		private void SetYAxisFormat(IPSGraph graph)
		{
			graph.AxisY.Format = _graphConfiguration.YAxisFormat;
		}

		private void SetChartType(ChartSeries series, GraphTypeEnum type)
		{
			switch (type)
			{
				case GraphTypeEnum.Line:
					series.ChartType = ChartType.Linesymbols;
					break;
			}
		}

        private void SetLineSize(ChartSeries series, GraphAxis yAxis)
        {
            // A size without a case keeps the series' default border width.
            switch (yAxis.LineSize)
            {
                case GraphLineSizeEnum.Small:
                    series.BorderWidth = LINE_SIZE_SMALL;
                    break;
                case GraphLineSizeEnum.Medium:
                    series.BorderWidth = LINE_SIZE_MEDIUM;
                    break;
                case GraphLineSizeEnum.Large:
                    series.BorderWidth = LINE_SIZE_LARGE;
                    break;
            }
        }

        private void SetLineType(ChartSeries series, GraphAxis yAxis)
        {
            switch (yAxis.LineType)
            {
                case GraphLineTypeEnum.Line:
                    series.ChartType = ChartType.Line;
                    break;
                case GraphLineTypeEnum.LineWithMarker:
                    series.ChartType = ChartType.Linesymbols;
                    break;
                default://none selected we default to line with marker
                    series.ChartType = ChartType.Linesymbols;
                    break;
            }
        }

        private void SetZoomMode(IPSGraph graph)
		{
   			// Zoom values other than XAxis and XYAxis leave the chart's zoom mode unchanged.
   			switch(_graphConfiguration.ZoomMode)
			{
				case GraphZoomEnum.XAxis:
					graph.ZoomMode = ZoomMode.X;
					break;
				case GraphZoomEnum.XYAxis:
					graph.ZoomMode = ZoomMode.Xy;
					break;
			}
		}

		private void SetYAxisConstraints(IPSGraph graph)
		{
		}

		private void SetXAxisScrolling(IPSGraph graph)
		{
		}

		private void SetSelectionMode(IPSGraph graph)
		{
			// Only Series and Point selection are mapped; other values keep the chart's mode.
			switch (_graphConfiguration.SelectionMode)
			{
				case GraphSelectionEnum.Series:
					graph.SelectionMode = ChartSelectionModeType.Series;
					break;
				case GraphSelectionEnum.Point:
					graph.SelectionMode = ChartSelectionModeType.Point;
					break;
			}
		}

		private void SetAnimationMode(IPSGraph graph)
		{
			switch (_graphConfiguration.AnimationMode)
			{
				case GraphAnimationEnum.Point:
					graph.LoadAnimation.AnimationMode = AnimationMode.Point;
					break;
			}
		}

		private void SetPalette(IPSGraph graph)
		{
			// All three palette values choose the Cyborg palette; other values keep the current
			// one.
			switch (_graphConfiguration.Palette)
			{
				case GraphPaletteEnum.Standard:
					graph.SetPalette(Palettes.Cyborg);
					break;
				case GraphPaletteEnum.High_Contrast_1:
					graph.SetPalette(Palettes.Cyborg);
					break;
				case GraphPaletteEnum.High_Contrast_2:
					graph.SetPalette(Palettes.Cyborg);
					break;
			}
		}

		private void SetLegendPosition(IPSGraph graph)
		{
			// Only Bottom moves the legend; other positions keep the chart's default.
			switch (_graphConfiguration.LegendPosition)
			{
				case GraphLegendPositionEnum.Bottom:
					graph.Legend.Position = ChartPositionType.Bottom;
					break;
			}
		}
	}
}
