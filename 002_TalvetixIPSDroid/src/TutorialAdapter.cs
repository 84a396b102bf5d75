/*
 * Supplies tutorial pages to a ViewPager, one for each TutorialVO in the list. Each page gets a
 * full or content layout by its content type, is filled by a renderer from
 * TutorialRendererFactory, and has its image bitmap cleared when destroyed.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Models.VO.Tutorial;
using Talvetix.IPS.Droid.Extensions;
using Talvetix.IPS.Droid.Factories;

namespace Talvetix.IPS.Droid
{
	public class TutorialAdapter : PagerAdapter
	{
		private Context _context;
		private IList<TutorialVO> _items;
		private LayoutInflater _layoutInflater;

		public TutorialAdapter (Context context, IList<TutorialVO> items)
		{
			_context = context;
			_items = items;
			_layoutInflater = LayoutInflater.From (_context);
		}

		public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			TutorialVO item = _items [position];
			var renderer = TutorialRendererFactory.GetRenderer (item);

			View view = null;
			if (item.ContentType == TutorialContentType.Feature) {
				view = _layoutInflater.Inflate (Resource.Layout.View_TourItemFull, container, false);
			} else {
				view = _layoutInflater.Inflate (Resource.Layout.View_TourItemContent, container, false);
			}

			renderer.Render (view, item);

			// The pager expects the adapter to attach each page itself, and the view is also
			// returned as that page's key.
			container.JavaCast<ViewPager> ().AddView (view);

			return view;
		}

		public override void DestroyItem (View container, int position, Java.Lang.Object obj)
		{
			ViewPager viewPager = container.JavaCast<ViewPager> ();
			View view = (View)obj;

			var img = view.FindViewById<ImageView> (Resource.Id.TourImage);
            // The page's image bitmap is released before its view leaves the pager.
            img.RemoveBitmapFromImage ();

			viewPager.RemoveView (view);

			// Collects generations 0 and 1 so memory from the discarded page can be reclaimed
			// sooner.
			System.GC.Collect (1);
		}

		public override bool IsViewFromObject (View view, Java.Lang.Object obj)
		{
			// This matches because InstantiateItem returns the page view itself as the key.
			return view == (View)obj;
		}

		public override int Count {
			get {
				return _items.Count;
			}
		}


	}
}
