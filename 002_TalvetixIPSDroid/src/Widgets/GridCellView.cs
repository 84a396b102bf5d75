/*
 * Layout cell that keeps itself square: measurement and size-change handling both reuse the width
 * as the height, so a cell as wide as its column is equally tall.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Talvetix.IPS.Droid.Widgets
{
	public class GridCellView : RelativeLayout
	{
		public GridCellView(Context context) : base(context)
		{
		}

		public GridCellView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public GridCellView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure(widthMeasureSpec, widthMeasureSpec);
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, w, oldw, oldh);
		}
	}
}
