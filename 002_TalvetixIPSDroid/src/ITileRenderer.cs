/*
 * Contract for rendering a TileVO into a ViewGroup root, with an overload that also takes an int
 * layout.
 */
using Android.Content.Res;
using Android.Views;
using Talvetix.IPS.Core.Models.VO.Tiles;

namespace Talvetix.IPS.Droid
{
	public interface ITileRenderer
	{		
		void Render (ViewGroup root, TileVO tileVO);
		void Render (ViewGroup root, TileVO tileVO, int layout);
	}
}
