/*
 * FlexChart that shows a GraphDataSet one page at a time. Assigning GraphDataSet always reloads
 * page 0. NextPage and PreviousPage move by one, clamp to the valid range and reload only when the
 * page changes. Each load copies that page's slice of readings into ItemsSource and reapplies the
 * data set's axis settings.
 */
using Android.Content;
using Android.Util;
using Com.GrapeCity.Xuni.ChartCore;
using Com.GrapeCity.Xuni.FlexChart;
using Talvetix.IPS.Core.Contracts.Widgets;
using Talvetix.IPS.Core.Graph;
using Java.Lang;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talvetix.IPS.Droid.Widgets
{
	public class IPSGraph : FlexChart, IGraph
	{
		private int _page;
		public int Page
		{
			get { return _page; }
			set { _page = value; }
		}

		private GraphDataSet _graphDataSet;
		public GraphDataSet GraphDataSet
		{
			get { return _graphDataSet; }
			set
			{
				_graphDataSet = value;
				SetDataSet(0, true);
			}
		}

		public IPSGraph(Context context) : base(context)
		{
		}

		public IPSGraph(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public IPSGraph(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		public void NextPage()
		{
			this.SetDataSet(this.Page + 1, false);
		}

		public void PreviousPage()
		{
			this.SetDataSet(this.Page - 1, false);
		}

		private void ConfigureGraphForDataSet()
		{
			if (this.GraphDataSet.YAxisFormat != null)
			{
				this.AxisY.Format = this.GraphDataSet.YAxisFormat;
			}

			// Equal minimum and maximum, such as both 0, leave the y range to the chart.
			if (!this.GraphDataSet.YAxisMin.Equals(this.GraphDataSet.YAxisMax))
			{
				this.AxisY.Min = new Java.Lang.Double(this.GraphDataSet.YAxisMin);
				this.AxisY.Max = new Java.Lang.Double(this.GraphDataSet.YAxisMax);
			}

			this.AxisX.MajorUnit = new Java.Lang.Double(this.GraphDataSet.XAxisDisplayInterval);
			this.AxisX.MinorUnit = new Java.Lang.Double(1);
		}

		private void SetDataSet(int page, bool forceReload = false)
		{
			// A DisplayedRange of 0 puts the whole data set on one page.
			int itemsPerPage = this.GraphDataSet.DisplayedRange;

			List<Core.Models.VO.Graphs.BaseReadingVO> fullDataSet = new List<Talvetix.IPS.Core.Models.VO.Graphs.BaseReadingVO>(this.GraphDataSet.DataSet);
			int totalItems = fullDataSet.Count;

			// set itemsPerPage to totalItems if not set
			if (itemsPerPage == 0)
			{
				itemsPerPage = totalItems;
			}

			// figure out how many pages there are
			int pages = (int)System.Math.Ceiling((float)totalItems / (float)itemsPerPage);

			// make sure page is in range
			if (page >= pages)
			{
				// With an empty data set and a non-zero page size, pages is 0, so page drops to -1
				// here and is then clamped to 0.
				page = pages - 1;
			}

			if (page < 0)
			{
				page = 0;
			}

			// no need to reload page
			if (page == this.Page && !forceReload)
			{
				return;
			}

			Page = page;

			// copy range into new list
			List<Core.Models.VO.Graphs.BaseReadingVO> page_data = new List<Core.Models.VO.Graphs.BaseReadingVO>();
			// 10 readings at 4 per page give 3 pages; page 2 covers items 8 and 9, since end is
			// capped at the count.
			int start = page * itemsPerPage;
			int end = System.Math.Min(start + itemsPerPage, fullDataSet.Count);

			for (int i = start; i < end; i++)
			{
				page_data.Add(fullDataSet[i]);
			}

			var list = page_data.OfType<object>().ToList();
			ConfigureGraphForDataSet();
			this.ItemsSource = list;
		}
	}
}
