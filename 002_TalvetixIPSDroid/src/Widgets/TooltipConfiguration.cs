/*
 * Tooltip view for chart points: a gray vertical panel with two text lines, the series name and
 * then the x value followed by the y value to two decimals. Render fills both lines for the
 * touched point and requests a new layout.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Com.GrapeCity.Xuni.FlexChart;
using Java.Lang;
using System.Globalization;

namespace Talvetix.IPS.Droid.Widgets
{
	public class TooltipConfiguration : BaseChartTooltipView
	{
		private TextView txtLabelX;
		private TextView txtLabelY;
		private TextView txtLabelZ;

		public TooltipConfiguration(FlexChart chart, Context context) : base(chart)
		{
			txtLabelX = new TextView(context);
			txtLabelY = new TextView(context);
			txtLabelZ = new TextView(context);
            
            LinearLayout layout = new LinearLayout(context);
            layout.Orientation = Android.Widget.Orientation.Vertical;
            
            layout.SetBackgroundColor(Color.Gray);

            //X and Y padding
            layout.SetPadding(15, 15, 15, 15);

            layout.AddView(txtLabelX);
			layout.AddView(txtLabelY);

			this.AddView(layout);
		}

		public override void Render(SuperChartDataPoint point)
		{
			this.txtLabelX.SetText(string.Format("{0}", point.SeriesName), TextView.BufferType.Normal);
			// The y value is parsed from text with the invariant culture and then formatted with
			// the current culture, so 1234.5 shows as "1,234.50" under an English culture.
			this.txtLabelY.SetText(string.Format("{0} {1:N2}", point.XValue, double.Parse(point.YValue.ToString(), CultureInfo.InvariantCulture)), TextView.BufferType.Normal);
			this.RequestLayout();
		}
	}
}
