/*
 * Shows tiles in a grid. MvvmCross inflates and binds each cell, then the factory picks a renderer
 * by tile type, and that renderer fills the cell's views from the TileVO.
 */
using Android.Content;
using Android.Views;
using Talvetix.IPS.Core.Models.VO;
using Talvetix.IPS.Core.Models.VO.Tiles;
using Talvetix.IPS.Droid.Layout;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;



namespace Talvetix.IPS.Droid
{
	public class TileGridAdapter :  MvxAdapter<DeviceSummaryVO>
	{
		public TileGridAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
		{
		}
			
		public override long GetItemId(int position)
		{
			return position;
		}

		protected override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent, int templateId)
		{
			ViewGroup view = (ViewGroup)base.GetView(position, convertView, parent, templateId);

			// Items that are not a TileVO are returned just as the template bound them, with no
			// renderer applied.
			var tileVO = GetRawItem(position) as TileVO;
			if (tileVO != null)
			{
				var renderer = TileRendererFactory.GetRenderer(tileVO);
				renderer.Render(view, tileVO);
			}

			return view;
		}
	}
}
