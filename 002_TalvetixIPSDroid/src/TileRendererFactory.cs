/*
 * Chooses a renderer by tile type and creates a new one on each call. Axis gets the axis layout,
 * GraphAxis the data layout, Text the text layout, and every other type the plain tile layout.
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
	public class TileRendererFactory
	{
		public static ITileRenderer GetRenderer(TileVO tileVO)
		{
			switch (tileVO.Type)
			{
				case TileTypeEnum.Axis:
				return new AxisTileRenderer();
				case TileTypeEnum.GraphAxis:
				return new SimpleDataTileRenderer();
				case TileTypeEnum.Text:
				return new SimpleTextTileRenderer();
				default:
				return new SimpleTileRenderer();
			}
		}
	}
}
