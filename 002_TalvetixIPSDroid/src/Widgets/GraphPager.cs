/*
 * View kept in the same parent as an IPSGraph that turns horizontal swipes into page changes. Its
 * Tag sets its role: "next" pages forward on a swipe to the left and "previous" pages back on a
 * swipe to the right. The graph is looked up on each access as the parent's first child of exactly
 * type IPSGraph.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace Talvetix.IPS.Droid.Widgets
{
	public class GraphPager : View
	{
		private const string NEXT = "next";
		private const string PREVIOUS = "previous";
		private const int MIN_DISTANCE = 150;

		private IPSGraph Graph
		{
			get
			{
				var parent = (ViewGroup) this.Parent;
				for (int i = 0; i < parent.ChildCount; i++)
				{
					View v = parent.GetChildAt(i);
					if (v.GetType() == typeof(IPSGraph))
					{
						return (IPSGraph)v;
					}
				}
				return null;
			}
		}

		private bool IsNextPager
		{
			get
			{
				return NEXT.Equals((string)this.Tag);
			}
		}

		private bool IsPreviousPager
		{
			get
			{
				return PREVIOUS.Equals((string)this.Tag);
			}
		}

		public GraphPager(Context context) : base(context)
		{
		}

		public GraphPager(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public GraphPager(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		float x1;
		float x2;

		public override bool OnTouchEvent(MotionEvent e)
		{
			switch (e.ActionMasked)
			{
				case MotionEventActions.Down:
					x1 = e.GetX();
					// Consuming Down is what makes Android deliver the matching Up to this view.
					return true;
				case MotionEventActions.Up:
					x2 = e.GetX();
					// Down at 400 and Up at 200 give 200, a leftward swipe beyond the 150-pixel
					// minimum.
					float deltaX = x1 - x2;
					if (Math.Abs(deltaX) > MIN_DISTANCE)
					{
						if (HandleSwipe(deltaX))
							return false;
					}
					break;
				default:
					break;
			}

			return base.OnTouchEvent(e);
		}

		bool HandleSwipe(float swipeDistance)
		{
			if ((IsNextPager && swipeDistance > 0) || (IsPreviousPager && swipeDistance < 0))
			{
				if (IsNextPager)
				{
					this.Graph.NextPage();
				}
				else if (IsPreviousPager)
				{
					this.Graph.PreviousPage();
				}

				return true;
			}

			return false;
		}
	}
}
