/*
 * Renders a data tile, used for the GraphAxis type, by passing the data tile layout to the shared
 * tile renderer.
 */
using Android.Content;
using Android.Widget;
using Android.Views;
using Talvetix.IPS.Droid.Layout;
using Com.GrapeCity.Xuni.FlexChart;
using Java.Util;
using Talvetix.IPS.Core.Models.VO.Tiles;

namespace Talvetix.IPS.Droid
{
	public class SimpleDataTileRenderer : TileRenderer
	{
        public override void Render(ViewGroup root, TileVO tileVO)
		{
			base.Render(root, tileVO, Resource.Layout.ListItemTileData);
		}
	}
}
