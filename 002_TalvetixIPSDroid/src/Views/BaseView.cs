/*
 * Shared base activity for the app's screens. It builds a custom action bar with a title, logo and
 * left and right buttons, an optional navigation drawer menu, and a busy HUD driven by view-model
 * messages. Subclasses call SetupMainScreen, SetupSecondaryScreen or SetupLogo after
 * SetContentView, because the drawer is looked up in the content layout. HUD messages arrive over
 * the MvvmCross messenger and are queued in a HUDMessageQueue, whose HUDChangeEvent shows or hides
 * the HUDManager; the subscription and the HUD exist only between OnResume and OnPause. Starting
 * and finishing activities also plays slide transitions.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.OS;
using Android.Content.Res;
using Android.Support.V4.Widget;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views.InputMethods;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Views;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Plugins.Messenger;
using Talvetix.IPS.Core.Messages;
using MvvmCross.Droid.Support.V7.AppCompat;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Core;
using MvvmCross.Core.ViewModels;
using PCLStorage;
using Talvetix.IPS.Droid.Extensions;
using Android.Text;
using MvvmCross.Platform;
using Talvetix.IPS.Core.Utilities;
using MvvmCross.Localization;

namespace Talvetix.IPS.Droid.Views
{
    public class BaseView : MvxAppCompatActivity, AdapterView.IOnItemClickListener
    {
        /// <summary>
        /// Null after OnPause until the next OnResume creates a new one.
        /// </summary>
        public HUDManager MyHUDManager
        {
            get { return _hudManager; }
        }

        /// <summary>
        /// Layout inflated as the action bar's custom view. A subclass must set it before any
        /// Setup...Screen or SetupLogo call, because SetupActionBar reads it at that moment.
        /// </summary>
        protected int ActionBarLayout { get { return _actionBarLayout; } set { _actionBarLayout = value; } }

        private int _actionBarLayout = Resource.Layout.ActionBarView;

        /// <summary>
        /// Casts ViewModel, so it throws if the view model is not a BaseViewModel and returns null
        /// before a view model is set.
        /// </summary>
        protected Talvetix.IPS.Core.ViewModels.BaseViewModel BaseViewModel
        {
            get { return (Talvetix.IPS.Core.ViewModels.BaseViewModel)this.ViewModel; }
        }

        /// <summary>
        /// Replaces the standard action bar content with the custom layout. The custom view's
        /// parent is cast to the Toolbar, and its insets and padding are zeroed so the layout spans
        /// the full bar width. A long press on the toolbar runs the view model's StatsCommand.
        /// </summary>
        private void SetupActionBar()
        {
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(false);
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(_actionBarLayout);
            var actionBarView = (Android.Support.V7.Widget.Toolbar)SupportActionBar.CustomView.Parent;
            actionBarView.SetContentInsetsAbsolute(0, 0);
            actionBarView.SetPadding(0, 0, 0, 0);
            actionBarView.LongClick += (object sender, View.LongClickEventArgs e) => 
            {
                BaseViewModel.StatsCommand.Execute();
            };
        }
        /// <summary>
        /// Fills the drawer list with three localized entries. Their order (Settings, Tutorial,
        /// About) is the position order that OnItemClick maps to commands, so both must change
        /// together.
        /// </summary>
        private void SetupMainMenu ()
		{
            _mainMenuLayout = FindViewById<DrawerLayout>(Resource.Id.mainMenuLayout);

            // Screens whose layout has no drawer skip the menu; the menu button then does nothing.
            if (_mainMenuLayout == null)
                return;
            
            _mainMenuList = FindViewById<ListView>(Resource.Id.mainMenuList);
            var actionBarView = (Android.Support.V7.Widget.Toolbar)SupportActionBar.CustomView.Parent;

            var menuArray = new string[] { GetText("Common.Settings"), GetText("Common.Tutorial"), GetText("Common.About")};
            _mainMenuList.Adapter = new ArrayAdapter<string>(this, Resource.Layout.MainMenuView, Resource.Id.mainMenuListItem, menuArray);
            _mainMenuList.OnItemClickListener = this;
        }

        /// <summary>
        /// Shows the left action bar image button with the given drawable and returns it so the
        /// caller can attach a click handler.
        /// </summary>
        protected ImageButton SetupLeftMenuButton(int drawable)
        {
            ImageButton leftMenuButton = SupportActionBar.CustomView.FindViewById<ImageButton>(Resource.Id.actionBarLeftMenuButton);
            leftMenuButton.SetImageResource(drawable);
            leftMenuButton.Visibility = ViewStates.Visible;
            return leftMenuButton;
        }

        protected ImageButton SetupRightMenuButton(int drawable)
        {
            ImageButton rightMenuButton = SupportActionBar.CustomView.FindViewById<ImageButton>(Resource.Id.actionBarRightMenuButton);
            rightMenuButton.SetImageResource(drawable);
            rightMenuButton.Visibility = ViewStates.Visible;
            return rightMenuButton;
        }

        /// <summary>
        /// Shows the right text button with the given text. When command is null the text is set,
        /// but any earlier click handler stays attached.
        /// </summary>
        protected TextView SetupRightTextButton(string text, MvvmCross.Core.ViewModels.MvxCommand command)
        {
            TextView rightTextButton = SupportActionBar.CustomView.FindViewById<TextView>(Resource.Id.actionBarRightTextButton);
            rightTextButton.Text = text;
            rightTextButton.Visibility = ViewStates.Visible;
            if ( command != null )
            {
                // A later call replaces the earlier click handler, so one tap runs the command once.
                rightTextButton.Click -= _rightTextButtonClick;
                _rightTextButtonClick = (e, ea) => {
                    command.Execute();
                };
                rightTextButton.Click += _rightTextButtonClick;
            }
            return rightTextButton;
        }

        /// <summary>
        /// Back arrow on the left that runs the given command, such as a view model's CloseCommand.
        /// </summary>
        private void SetupBackButton(MvvmCross.Core.ViewModels.MvxCommand command)
        {
            var backButton = SetupLeftMenuButton(Resource.Drawable.arrow_left);
            backButton.Click += (e, ea) => {
                command.Execute();
            };
        }

        /// <summary>
        /// Uses the same left button slot as the back arrow, so a screen shows either the menu icon
        /// or the back arrow.
        /// </summary>
        private void SetupMainMenuButton()
        {
            var menuButton = SetupLeftMenuButton(Resource.Drawable.LogoHam);
            menuButton.Click += (e, ea) => {
                if (_mainMenuLayout != null)
                    _mainMenuLayout.OpenDrawer(_mainMenuList);
            };
        }

        /// <summary>
        /// The title is a localization key resolved through GetText, e.g.
        /// "SettingsViewModel.Title". The background logo shown by SetupLogo is hidden here.
        /// </summary>
        private void ShowTitle(string title)
        {
            SupportActionBar.CustomView.FindViewById<ImageView>(Resource.Id.backgroundLogo).Visibility = ViewStates.Gone;

            var titleView = SupportActionBar.CustomView.FindViewById<TextView>(Resource.Id.actionBarTitle);
            titleView.Text = GetText(title);
        }

        /// <summary>
        /// Resolved from the Mvx container on first use and then cached.
        /// </summary>
        protected IMvxMessenger Messenger
        {
            get
            {
                _messenger = _messenger ?? Mvx.Resolve<IMvxMessenger>();
                return _messenger;
            }
        }

        /// <summary>
        /// Top-level screen: title plus the menu button and drawer menu. Call it after
        /// SetContentView, because SetupMainMenu finds the drawer in the content view.
        /// </summary>
        public void SetupMainScreen(string title)
        {
            SetupActionBar();
            ShowTitle(title);
            SetupMainMenu();
            SetupMainMenuButton();
        }

        /// <summary>
        /// Child screen: shows the title and, only when a command is given, a back arrow that runs
        /// it.
        /// </summary>
        public void SetupSecondaryScreen(string title, MvvmCross.Core.ViewModels.MvxCommand command = null)
        {
            SetupActionBar();
            ShowTitle(title);
            if ( command != null )
                SetupBackButton(command);
        }

        /// <summary>
        /// Action bar that shows the background logo instead of a title.
        /// </summary>
        public void SetupLogo()
        {
            SetupActionBar();
            SupportActionBar.CustomView.FindViewById<ImageView>(Resource.Id.backgroundLogo).Visibility = ViewStates.Visible;
        }

		/// <summary>
		/// Closes the drawer first, then runs the command for the tapped row: 0 is Settings, 1 is
		/// Tutorial, 2 is About. Any other position only closes the drawer.
		/// </summary>
		public void OnItemClick (Android.Widget.AdapterView parent, View view, int position, long id)
		{
            if (_mainMenuLayout != null)
                _mainMenuLayout.CloseDrawer(_mainMenuList);

			switch (position)
			{
				case 0:
						BaseViewModel.ShowSettingsCommand.Execute ();
						break;
				case 1: 
						BaseViewModel.ShowTutorialCommand.Execute ();
						break;
				case 2:
						BaseViewModel.ShowAboutCommand.Execute ();
						break;
			}
		}

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            if ( _mainMenuToggle != null )
            _mainMenuToggle.SyncState();
        }

        /// <summary>
        /// After the base attaches the view model, its LastError is bound to this activity through
        /// the BindLastError extension.
        /// </summary>
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            this.BaseViewModel.BindLastError(this, vm => vm.LastError);
        }

        /// <summary>
        /// A loading message shows the busy HUD with its text and a cancel callback that cancels
        /// the shared LongRunningTask activity. Any other message hides the HUD. The handler is
        /// attached only between OnResume and OnPause, while _hudManager is set.
        /// </summary>
        protected void HudMessageQueue_HUDChangeEvent(object sender, HUDEventArgs e)
        {
            if ( e.IsLoading)
                this._hudManager.ShowBusy(e.Message, () => { Talvetix.IPS.Core.ViewModels.BaseViewModel.LongRunningTask.CancelActivity(); });
            else
                _hudManager.Hide();
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            if (_mainMenuToggle != null)
                _mainMenuToggle.OnConfigurationChanged(newConfig);
        }
        /// <summary>
        /// Looks up a key with the resolved IMvxTextProvider, passing empty namespace and type keys
        /// so the key alone, e.g. "Common.About", selects the text.
        /// </summary>
        public string GetText(string key)
        {
            _textProvider = _textProvider ?? Mvx.Resolve<IMvxTextProvider>();
            return _textProvider.GetText("", "", key);
        }

        /// <summary>
        /// Null check because OnPause already hid and cleared the HUD manager.
        /// </summary>
        protected override void OnDestroy()
        {
            if ( this._hudManager != null )
                this._hudManager.Hide();
            base.OnDestroy();
        }
        /// <summary>
        /// Android applies OverridePendingTransition to the transition started by the preceding
        /// Finish or StartActivity call, so each override runs right after its base call.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            OverridePendingTransitionExit();
        }

        /// <summary>
        /// Forward navigation slides the screens left; Finish and back navigation slide them right.
        /// </summary>
        public override void StartActivity(Intent intent)
        {
            base.StartActivity(intent);
            OverridePendingTransitionEnter();
        }

        /// <summary>
        /// Virtual so a screen can use other animations.
        /// </summary>
        protected virtual void OverridePendingTransitionEnter()
        {
            OverridePendingTransition(Resource.Animation.SlideInLeft, Resource.Animation.SlideOutLeft);
        }
            
        protected virtual void OverridePendingTransitionExit()
        {
            OverridePendingTransition(Resource.Animation.SlideInRight, Resource.Animation.SlideOutRight);
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            OverridePendingTransitionExit();
        }

        /// <summary>
        /// Tears down what OnResume set up: the queue loses its handler and pending messages, the
        /// messenger subscription ends, and the HUD is hidden and dropped. Any long-running task
        /// still active is cancelled, so leaving the screen stops its work.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            _hudMessageQueue.HUDChangeEvent -= HudMessageQueue_HUDChangeEvent;
            _hudMessageQueue.Clear();
            this.Messenger.Unsubscribe<HUDMessage>(this._hudMessageToken);
            _hudManager.Hide();
            _hudManager = null;

            if (Talvetix.IPS.Core.ViewModels.BaseViewModel.LongRunningTask.HasActivity)
            {
                Talvetix.IPS.Core.ViewModels.BaseViewModel.LongRunningTask.CancelActivity();
            }
        }

        /// <summary>
        /// A new HUDManager is created on every resume because OnPause drops the old one. The queue
        /// is cleared before its handler is attached, so each session starts with an empty queue.
        /// </summary>
        protected override void OnResume()
        {
            _hudManager = new HUDManager(this);
            base.OnResume();
            _hudMessageQueue.Clear();
            _hudMessageQueue.HUDChangeEvent += HudMessageQueue_HUDChangeEvent;
            // The token is kept so OnPause can unsubscribe. Each HUDMessage is only enqueued here;
            // the queue's HUDChangeEvent then drives the HUD.
            this._hudMessageToken = Messenger.Subscribe<HUDMessage>(message => {

                _hudMessageQueue.Enqueue(message);

            });
        }

		private MvvmCross.Localization.IMvxTextProvider _textProvider;

        private MvvmCross.Plugins.Messenger.IMvxMessenger _messenger;

		private DrawerLayout _mainMenuLayout;

		private Android.Support.V7.App.ActionBarDrawerToggle _mainMenuToggle;

		private ListView _mainMenuList;

		/// <summary>
		/// Current handler on the right text button, kept so SetupRightTextButton can detach it
		/// before attaching a new one.
		/// </summary>
		private EventHandler _rightTextButtonClick;

		/// <summary>
		/// Created with the activity and reused across resumes; it is cleared on each pause and
		/// each resume.
		/// </summary>
		private HUDMessageQueue _hudMessageQueue = new HUDMessageQueue();

		private MvvmCross.Plugins.Messenger.MvxSubscriptionToken _hudMessageToken;

        /// <summary>
        /// Protected so subclasses can show or hide the HUD directly; null while the activity is
        /// paused.
        /// </summary>
        protected HUDManager _hudManager;
    }
}
