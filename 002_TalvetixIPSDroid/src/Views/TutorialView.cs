using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.Design.Widget;
using Talvetix.IPS.Core.ViewModels;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Transitions;
using Android.Views;

namespace Talvetix.IPS.Droid.Views
{
    /// <summary>
    /// NoHistory drops the tutorial from the back stack once the user leaves it.
    /// </summary>
    [Activity(Label = "TutorialView", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class TutorialView : BaseView
    {
        private ViewPager _viewPager;
        private Button _skipButton;
        TabLayout _tabLayout;

        /// <summary>
        /// Called when [view model set].
        /// </summary>
        protected override void OnViewModelSet()
        {
            SetContentView(Resource.Layout.Tutorial);
            SetupLogo();
        }

        /// <summary>
        /// Setups the tutorial view.
        /// </summary>
        void SetupTutorial()
        {
            _viewPager = FindViewById<ViewPager>(Resource.Id.tutorial_pager);
            // The pager and adapter are rebuilt on every OnResume, and the first page is then
            // forced through the selection handler after 500 ms.
            _viewPager.Adapter = new TutorialAdapter(this, TutorialViewModel.TutorialPages);
            _tabLayout = FindViewById<TabLayout>(Resource.Id.tutorial_pager_indicator);

            //a hack since the PageSelected event fires on tablets before everything is set up, resulting in no indicators on page 1
            _viewPager.PostDelayed(() => InvokeStartPageSelected(), 500);
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Unhooked on pause because OnResume builds a fresh setup and hooks it up again.
            RemoveEvents();
        }

        protected override void OnResume()
        {
            base.OnResume();

            SetupTutorial();
            HandleEvents();
        }

        /// <summary>
        /// Handles the events.
        /// </summary>
        void HandleEvents()
        {
            _viewPager.PageSelected += ViewPager_PageSelected;
        }

        /// <summary>
        /// Removes the events.
        /// </summary>
        void RemoveEvents()
        {
              _viewPager.PageSelected -= ViewPager_PageSelected;
        }

        /// <summary>
        /// Viewpager page selected event.
        /// </summary>
        void ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            TutorialViewModel.Position = e.Position;

            var visibility = ViewStates.Gone;
            var text = GetText("Common.Skip");

            // Skip and the page indicator show on every page except the last, where they are gone.
            if (e.Position < _viewPager.Adapter.Count - 1)
                visibility = ViewStates.Visible;

            SetupRightTextButton(text, TutorialViewModel.TutorialCompletedCommand).Visibility = visibility;
            _tabLayout.Visibility = visibility;

            // an imperfect attempt to figured out how to advance through tutorial via the 'SETUP PHONE' button.
            SetClickAction();
        }

        void SetClickAction()
        {
            var setupPhoneButton = FindViewById<Button>(Resource.Id.tutorial_begin_pairing);
            var position = TutorialViewModel.Position;

            if (setupPhoneButton != null)
            {
                // The begin-pairing button advances on pages 0 and 1 and finishes the tutorial on
                // the last page; on other pages the click handler is removed.
                if (position == 0 || position == 1 || position == _viewPager.Adapter.Count - 1)
                {
                    // This runs on every page selection, so any earlier Action_Click is removed
                    // first and the button holds it once.
                    setupPhoneButton.Click -= Action_Click;
                    setupPhoneButton.Click += Action_Click;
                }
                else
                {
                    setupPhoneButton.Click -= Action_Click;
                }
            }
        }

        void Action_Click(object sender, EventArgs e)
        {
            var position = TutorialViewModel.Position;

            if (position == 0)
            {
                _viewPager.SetCurrentItem(1, true);
            }
            else if (position == 1)
            {
                _viewPager.SetCurrentItem(2, true);
            }
            else if (position == _viewPager.Adapter.Count - 1)
            {
                TutorialViewModel.TutorialCompletedCommand.Execute();
            }
        }

        void InvokeStartPageSelected()
        {
            // A simulated selection of page 0, with null as the sender.
            ViewPager_PageSelected(null, new ViewPager.PageSelectedEventArgs(0));
        }

        /// <summary>
        /// Gets the tutorial view model.
        /// </summary>
        TutorialViewModel TutorialViewModel
        {
            get
            {
                return this.ViewModel as TutorialViewModel;
            }
        }
    }
}
