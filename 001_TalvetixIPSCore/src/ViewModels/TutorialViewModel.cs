/*
 * Supplies the ordered pages of the tutorial carousel and marks the tutorial as viewed when the
 * completion command runs. Start runs the base start and the shared reload. The InitializeAsync
 * override builds the nine pages on a background task and then raises change notifications for
 * every property, so a bound view rereads TutorialPages.
 */
using MvvmCross.Core.ViewModels;
using System;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.VO.Tutorial;
using System.Collections.ObjectModel;

namespace Talvetix.IPS.Core.ViewModels
{
    public class TutorialViewModel : BaseViewModel
    {
        /// <summary>
        /// This field starts as an empty collection. It is replaced, not filled, once
        /// InitializeTutorialPagesList runs.
        /// </summary>
        protected ObservableCollection<TutorialVO> _tutorialPages;
        readonly ISettingsService _settings;

        public TutorialViewModel(ISettingsService settings)
       {
            _tutorialPages = new ObservableCollection<TutorialVO>();
            _settings = settings;
        }

        public ObservableCollection<TutorialVO> TutorialPages
        {
            get
            {
                return _tutorialPages;
            }
        }

        public override async void Start()
        {
            base.Start();
            await ReloadDataAsync();
        }

        public int Position { get; set; }

        protected override async Task InitializeAsync()
        {
            await Task.Run(() =>
            {
                InitializeTutorialPagesList();
            });

            // TutorialPages has no notifying setter, and the field is swapped for a new
            // collection. This blanket notification is what makes a bound view see the built
            // pages.
            RaiseAllPropertiesChanged();
        }

        public MvxCommand TutorialCompletedCommand => new MvxCommand(() =>
        {
            // The viewed flag is saved before navigating, so settings already reflect completion
            // when the device list appears.
            _settings.ViewedTutorial = true;
            this.ShowViewModel<DeviceListViewModel>();
        });

        void InitializeTutorialPagesList()
        {
            var tutorialPages = new ObservableCollection<TutorialVO>();

            tutorialPages.Add(new IntroductionTutorialVO());
            tutorialPages.Add(new PairNewDeviceTutorialVO());
            tutorialPages.Add(new EnterPairingCodeTutorialVO());
            tutorialPages.Add(new ConfigureNewDeviceTutorialVO());
            tutorialPages.Add(new SelectDifferentDevicesTutorialVO());
            tutorialPages.Add(new ThresholdsTutorialVO());
            tutorialPages.Add(new TrendGraphsTutorialVO());
            tutorialPages.Add(new IPSInsightTutorialVO());
            // Only the last page receives the completion command. Because the getter creates a
            // fresh command on each read, this page holds its own instance.
            tutorialPages.Add(new ContactUsTutorialVO(TutorialCompletedCommand));

            // Pages are collected in a local list and assigned in one step, so the exposed
            // collection never appears partly built.
            _tutorialPages = tutorialPages;
        }
    }
}
