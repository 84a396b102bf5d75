/*
 * Renders a text tile by passing the text tile layout to the shared tile renderer.
 */
using Android.Views;
using Talvetix.IPS.Core.Models.VO.Tiles;

namespace Talvetix.IPS.Droid
{
	public class SimpleTextTileRenderer : TileRenderer
	{
		public override void Render(ViewGroup root, TileVO tileVO)
		{
			base.Render(root, tileVO, Resource.Layout.listItemTileText);
		}
	}
}
