/*
 * Shows a trend graph with a share button for a view model that implements IBaseGraphViewModel.
 * While the activity is resumed, it listens for the view model's LoadingComplete event. Each time
 * that event fires, a new DroidGraphManager is built from the view model's Configuration and set
 * up on the layout's IPSGraph. The subscription added on resume is removed on pause, so repeated
 * resume cycles do not stack handlers.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Graph;
using Talvetix.IPS.Core.Contracts.Widgets;
using Talvetix.IPS.Droid.Graph;
using Talvetix.IPS.Droid.Widgets;

namespace Talvetix.IPS.Droid.Views
{
    public class BeaconTrendGraphView : BaseView, IGraphView
    {
        GraphManager _graphManager;
        const string MyGraphName = "TrendGraph";

        public IGraph GetGraph(string graphName)
        {
            // Searches from the root of the content view for a view tagged with graphName. The
            // cast fails if that view is not an IGraph.
            return (IGraph)FindViewById(Android.Resource.Id.Content).RootView.FindViewWithTag(graphName);
        }
        
        IBaseGraphViewModel MyViewModel
        {
            get
            {
                return this.ViewModel as IBaseGraphViewModel;
            }
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            
            this.SetContentView(Resource.Layout.BeaconTrendGraphView);
            SetupSecondaryScreen("BeaconTrendGraphViewModel.Title", BaseViewModel.CloseCommand);

            
            SetupShareButton();
        }

        /// <summary>
        /// Called when [pause].
        /// </summary>
        protected override void OnPause()
        {
            // The unsubscribe below, like the subscribe in OnResume, casts the view model to
            // BaseViewModel, so the bound view model must derive from it.
            base.OnPause();

            ((Talvetix.IPS.Core.ViewModels.BaseViewModel)this.MyViewModel).LoadingComplete -= BeaconTrendGraphView_LoadingComplete;
        }

        /// <summary>
        /// Called when [resume].
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            ((Talvetix.IPS.Core.ViewModels.BaseViewModel)this.MyViewModel).LoadingComplete += BeaconTrendGraphView_LoadingComplete;
        }

        void BeaconTrendGraphView_LoadingComplete(object sender, EventArgs e)
        {
            IPSGraph graph = FindViewById<IPSGraph>(Resource.Id.trend_graph); 
			// A fresh manager replaces the previous one on every LoadingComplete.
			_graphManager = new DroidGraphManager(MyViewModel.Configuration);
            _graphManager.Setup(graph);
        }
        
        /// <summary>
        /// Setups the share button.
        /// </summary>
        void SetupShareButton()
        {
            ImageView shareImage = SetupRightMenuButton(Resource.Drawable.share);
            shareImage.Click += (e, h) =>
            {
                // The share command receives the fixed name "TrendGraph".
                MyViewModel.ShareGraphCommand.Execute(MyGraphName);
            };
        }
    }
}
