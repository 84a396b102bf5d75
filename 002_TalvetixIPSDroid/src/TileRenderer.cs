/*
 * Fills a tile view from a TileVO: titles, labels and values as text, an optional icon bitmap, and
 * alarm or normal styling. Subclasses call the three-argument Render with their own layout. That
 * overload first removes the container left by an earlier render of the same recycled view and
 * frees its bitmap, then inflates the new layout into the root and fills it. The two-argument
 * Render fills whatever views already exist in the root. Every setter skips views that a layout
 * lacks, so one filling routine serves all tile layouts.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Com.GrapeCity.Xuni.ChartCore;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Models.VO.Tiles;
using Talvetix.IPS.Droid.Extensions;
using Talvetix.IPS.Droid.Layout;

namespace Talvetix.IPS.Droid
{
	public class TileRenderer : ITileRenderer
	{
        public TileRenderer() : base()
		{

		}
			
		/// <summary>
		/// Fills the root as it is, without inflating anything. Subclasses replace this with a call
		/// to the layout overload.
		/// </summary>
		public virtual void Render(ViewGroup root, TileVO tileVO)
		{
			RenderTile(root, tileVO);
		}

		public virtual void Render(ViewGroup root, TileVO tileVO, int layout)
		{
			//Image resources must be freed before reinflating the layout
			FreeResources(root);
			// Inflate with a non-null root attaches the layout to root and returns root itself, so
			// RenderTile searches the whole root for the tile views.
			var inflater = root.Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
			RenderTile(inflater.Inflate(layout, root), tileVO);
		}

		private void FreeResources(ViewGroup root)
		{
			// Without this removal, each re-render of a recycled view would add another copy of
			// the layout, and FindViewById would keep finding the first, stale one.
			var containerView = root.FindViewById<View>(Resource.Id.listItemTileRootLayout);
			if (containerView != null)
			{
				var imageview = containerView.FindViewById<ImageView>(Resource.Id.listItemTileIcon);
				if (imageview != null)
				{
					// Releases the bitmap that SetIcon set before the container is dropped.
					imageview.RemoveBitmapFromImage();
				}
				root.RemoveView(containerView);
			}
		}

		private void RenderTile(View root, TileVO tileVO)
		{
			SetText(root, Resource.Id.listItemTileTitle, tileVO.Title);
			SetText(root, Resource.Id.listItemTileLabel1, tileVO.Label1);
			SetText(root, Resource.Id.listItemTileLabel2, tileVO.Label2);
			SetText(root, Resource.Id.listItemTileLabel3, tileVO.Label3);
			SetText(root, Resource.Id.listItemTileValue1, tileVO.Value1);
			SetText(root, Resource.Id.listItemTileValue2, tileVO.Value2);
			SetText(root, Resource.Id.listItemTileValue3, tileVO.Value3);
			SetIcon(root, Resource.Id.listItemTileIcon, tileVO.Icon);
			SetStyles(root, tileVO.InAlarm);
		}

		private void SetText(View root, int id, string value)
		{
			// A null value leaves the view's current text unchanged instead of clearing it, and a
			// layout without this id is skipped.
			if (value != null)
			{
				var textView = root.FindViewById<TextView>(id);
				if (textView != null)
					textView.Text = value;
			}
		}

		private void SetStyles(View root, bool alarm)
		{			
			// In alarm, the root container gets the alarm border and the title and first value get
			// the alarm text style. Otherwise all three go back to the normal style, so a recycled
			// view always ends up in the right state.
			int drawable = alarm ? Resource.Drawable.border_tile_alarm: Resource.Drawable.border_tile_normal;
			var layoutRootContainer = root.FindViewById<RelativeLayout>(Resource.Id.listItemTileRootLayout);
			if ((layoutRootContainer != null))
				layoutRootContainer.SetBackgroundResource(drawable);
			
			drawable = alarm ? Resource.Style.RobotoSansSerif16ptLightMediumWhite : Resource.Style.RobotoMono16ptReadbackMedium;
			var labelTitle = root.FindViewById<TextView>(Resource.Id.listItemTileTitle);
			if ((labelTitle != null))
				labelTitle.SetTextAppearance(root.Context, drawable);
		
			drawable = alarm ? Resource.Style.RobotoSansSerif16ptLightMediumWhite : Resource.Style.RobotoMono16ptReadbackMedium;
			var labelValue1 = root.FindViewById<TextView>(Resource.Id.listItemTileValue1);
			if ((labelValue1 != null))
				labelValue1.SetTextAppearance(root.Context, drawable);
		}

		private void SetIcon(View root, int id, TileIconEnum icon)
		{
			// None, and any value without a case below, leave the image view untouched.
			if(icon != TileIconEnum.None)
			{
				var imageView = root.FindViewById<ImageView>(id);
				if (imageView == null)
					return;

			            switch (icon)
			{
                case TileIconEnum.Inc: 
                    // SetBitmapInImage is paired with RemoveBitmapFromImage in FreeResources.
                    // Every icon case passes the same arguments except the drawable.
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTileinc, 2);
                    break;
                case TileIconEnum.VibRms: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTilevibrms, 2);
                    break;
                case TileIconEnum.Amps: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTileamps, 2);
                    break;
                case TileIconEnum.Duty: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTileduty, 2);
                    break;
                case TileIconEnum.Flow: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTileflow, 2);
                    break;
                case TileIconEnum.Flush: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTileimpellr, 2);
                    break;
                case TileIconEnum.Lit: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTilelit, 2);
                    break;
                case TileIconEnum.Amb: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTileamb, 2);
                    break;
                case TileIconEnum.Rbd: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTilerbd, 2);
                    break;
                case TileIconEnum.Pressure: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTilepressure, 2);
                    break;
                case TileIconEnum.Temp: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTiletemp, 2);
                    break;
                case TileIconEnum.Pump: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTilepump, 2);
                    break;
                case TileIconEnum.Hydraulic: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTilehydrlc, 2);
                    break;
                case TileIconEnum.Talvetix: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTiletalvetix, 2);
                    break;
                case TileIconEnum.Unknown: 
                    imageView.SetBitmapInImage(root.Context, Resource.Drawable.icoTileunknwn, 2);
                        break;
			}
		}
	}
}
}
