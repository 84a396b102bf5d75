/*
 * Renders the default tile by passing the plain tile layout to the shared tile renderer.
 */
using Android.Views;
using Talvetix.IPS.Core.Models.VO.Tiles;

namespace Talvetix.IPS.Droid
{
	public class SimpleTileRenderer : TileRenderer
	{
        public override void Render(ViewGroup root, TileVO tileVO)
		{
			base.Render(root, tileVO, Resource.Layout.ListItemTile);
		}
	}
}
