/*
 * Shows one beacon's detail tiles and drives a start/stop refresh toggle, plus clear-data and
 * download-readings actions whose work sits in overridable methods that here only report Failure
 * or do nothing. Start subscribes to refresh messages and reloads data whenever a successful one
 * names this beacon. Refresh runs as a single delay loop started on first use; later toggles only
 * flip IsRefreshing, which the loop checks before each RefreshBeacon call. Before a dialog action,
 * CheckAutoRefresh pauses refreshing and records the prior state in _isRefreshWantedByUser, so the
 * following StartOrStopRefresh call restores it.
 */
using System.Threading.Tasks;
using Talvetix.IPS.Core.Utilities;
using Talvetix.IPS.Core.Models.VO.Tiles;
using Talvetix.IPS.Core.Extensions;
using System.Collections.ObjectModel;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Messages;
using MvvmCross.Core.ViewModels;
using System;

namespace Talvetix.IPS.Core.ViewModels
{
    public class DeviceDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by Init; the message filter in Start compares against it, so Init has to run before
        /// Start.
        /// </summary>
        protected int _beaconId;
        protected ObservableCollection<TileVO> _tileList;
        protected IDialogService _dialogService;
        protected ISettingsService _settingsService;
        protected IMessageService<RefreshDeviceRequestMessage> _refreshService;

        public bool IsRefreshing { get; set; }

        public bool IsAutoRefreshOn { get; set; } = true;

        /// <summary>
        /// Guards the loop so that only one ExecuteAutoRefresh is started per instance.
        /// </summary>
        private bool _isAutoRefreshExecuted;

        /// <summary>
        /// Cleared by CheckAutoRefresh when refresh was already off, so the next StartOrStopRefresh
        /// takes the stop branch instead of starting refresh.
        /// </summary>
        private bool _isRefreshWantedByUser = true;

        private RefreshDetailEnum _refreshDetailImage = RefreshDetailEnum.Start;
        /// <summary>
        /// Holds a text key; the RefreshDetailText getter translates it through TextSource on each
        /// read.
        /// </summary>
        private string _refreshDetailText = "DeviceDetailsViewModel.RefreshDetailStart";

        public DeviceDetailViewModel(IDialogService dialogService, ISettingsService settingsService,
            IMessageService<RefreshDeviceRequestMessage> refreshService)
        {
            _tileList = new ObservableCollection<TileVO>();
            _dialogService = dialogService;
            _settingsService = settingsService;
            _refreshService = refreshService;
        }

        public void Init(int beaconId)
        {
            _beaconId = beaconId;
        }

        public override async void Start()
        {
            base.Start();
            _refreshService.Subscribe(async message =>
            {
                // Unsuccessful messages and messages for other beacons are ignored.
                if (message.IsSuccess && message.Args.BeaconId == _beaconId)
                {
                    await ReloadDataAsync();
                }
            });
            await ReloadDataAsync();
        }

        public RefreshDetailEnum RefreshDetailImage
        {
            get { return _refreshDetailImage; }
            set
            {
                _refreshDetailImage = value;
                RaisePropertyChanged(() => RefreshDetailImage);
            }
        }

        public string RefreshDetailText
        {
            get { return TextSource.GetText(_refreshDetailText); }
            set
            {
                _refreshDetailText = value;
                RaisePropertyChanged(() => RefreshDetailText);
            }
        }

        public ObservableCollection<TileVO> TileList
        {
            get { return _tileList; }
        }

        public MvxCommand<TileVO> SelectTileCommand
        {
            get
            {
                return new MvxCommand<TileVO>(
                    (TileVO tileVO) =>
                    {
                        // Tiles without a command do nothing when selected.
                        if (tileVO.Command != null)
                        {
                            tileVO.Command.Execute();
                        }
                    });
            }
        }

        public MvxCommand ConfirmClearDataCommand
        {
            get
            {
                return new MvxCommand(async () =>
                    {
                        // Pauses refresh before the dialog; the No path (RefreshCommand) and the
                        // Yes path's follow-up restore it. Example: if refresh was running it is
                        // stopped here and No restarts it; if it was off, the flag is cleared and
                        // No leaves it off.
                        await CheckAutoRefresh();
                        DialogConfiguration dialogConfiguration = new DialogConfiguration
                        {
                            Message = "Common.AreYouSureClearData",
                            YesLabel = "Common.Yes",
                            YesCommand = ClearDataCommand,
                            NoLabel = "Common.No",
                            NoCommand = RefreshCommand
                        };

                        await _dialogService.ShowDialog(dialogConfiguration);
                    });
            }
        }

        public MvxCommand ClearDataCommand
        {
            get
            {
                return new MvxCommand(async () =>
                    {
                        ResultEnum result = await ClearBeaconData();
                        if (result.IsSuccess())
                        {
                            DialogConfiguration dialogConfiguration = new DialogConfiguration
                            {
                                Message = "BeaconDetails.DataCleared",
                                YesLabel = "Common.Ok",
                                YesCommand = RefreshCommand
                            };
                            await _dialogService.ShowDialog(dialogConfiguration);
                        }
                        else if (result.IsRequestCanceled() || result == ResultEnum.Failure)
                        {
                            // On cancel or plain failure refresh is restored directly, since no
                            // confirmation dialog follows.
                            await StartOrStopRefresh();
                        }
                    });
            }
        }

        public MvxCommand DownloadBeaconReadingsCommand
        {
            get
            {
                return new MvxCommand(async () =>
                    {
                        await StartDownloadingBeaconReadings();
                    });
            }
        }

        protected virtual Task<ResultEnum> CheckClockBeforeDownload()
        {
            // The base implementation reports Failure without checking anything.
            return Task.FromResult(ResultEnum.Failure);
        }

        private async Task StartDownloadingBeaconReadings()
        {
            await CheckAutoRefresh();

            ReadingsResult result = await DownloadBeaconReadings();
            if (result.Result.IsSuccess())
            {
                string message = "BeaconDetails.NoReadingsDownloaded";

                // Picks the message by count and duration: 120 readings in 3 seconds uses the slow
                // text with time and rate, 120 in 0.4 seconds uses the fast text with the count
                // only, and 0 readings keeps the no-readings key.
                if (result.NewReadings > 0 && result.SecondsToDownload >= 1)
                {
                    message = string.Format(TextSource.GetText("BeaconDetails.SlowReadingsDownloaded"), result.NewReadings, result.ToDownloadTime(), result.ToTransferRate());
                }
                else if (result.NewReadings > 0 && result.SecondsToDownload < 1)
                {
                    message = string.Format(TextSource.GetText("BeaconDetails.FastReadingsDownloaded"), result.NewReadings);
                }
                DialogConfiguration dialogConfiguration = new DialogConfiguration
                {
                    Message = message,
                    YesLabel = "Common.Ok",
                    YesCommand = RefreshCommand
                };
                await _dialogService.ShowDialog(dialogConfiguration);
            }
            else if (result.Result.IsRequestCanceled() || result.Result == ResultEnum.Failure)
            {
                await StartOrStopRefresh();
            }
        }

        protected virtual Task<ReadingsResult> DownloadBeaconReadings()
        {
            // The base implementation returns Failure without downloading, which sends the caller
            // to StartOrStopRefresh.
            return Task.FromResult(new ReadingsResult(ResultEnum.Failure));
        }

        protected virtual Task<ResultEnum> ClearBeaconData()
        {
            return Task.FromResult(ResultEnum.Failure);
        }

        public MvxCommand RefreshCommand
        {
            get
            {
                return new MvxCommand(async () =>
                    {
                        await StartOrStopRefresh();
                    });
            }
        }

        protected virtual Task RefreshBeacon()
        {
            // Base refresh does nothing; the loop still waits between passes.
            return Task.FromResult(0);
        }

        protected async Task ExecuteAutoRefresh()
        {
            // Runs until IsAutoRefreshOn becomes false, waiting DefaultRefreshDetailScreenDelay
            // between passes even while refreshing is paused.
            while (IsAutoRefreshOn)
            {
                if (IsRefreshing && IsAutoRefreshOn)
                {
                    await RefreshBeacon();
                }
                await Task.Delay(AppConfiguration.TaskDefaults.DefaultRefreshDetailScreenDelay);
            }
        }

        protected async Task StartOrStopRefresh()
        {
            if (!IsRefreshing && _isRefreshWantedByUser)
            {
                IsRefreshing = true;
                RefreshDetailImage = RefreshDetailEnum.Stop;
                RefreshDetailText = "DeviceDetailsViewModel.RefreshDetailStop";
                // The first start awaits the loop itself, so that call does not return while
                // IsAutoRefreshOn stays true.
                if (!_isAutoRefreshExecuted)
                {
                    _isAutoRefreshExecuted = true;
                    await ExecuteAutoRefresh();
                }

            }
            else
            {
                // Stopping, or declining to start, always resets the wanted flag, so the next
                // toggle starts refresh again.
                IsRefreshing = false;
                _isRefreshWantedByUser = true;
                RefreshDetailImage = RefreshDetailEnum.Start;
                RefreshDetailText = "DeviceDetailsViewModel.RefreshDetailStart";
            }
        }

        private async Task CheckAutoRefresh()
        {
            // Running refresh is stopped with the flag left true, so a later toggle restarts it;
            // otherwise the flag is cleared so a later toggle keeps it stopped.
            if (IsRefreshing)
            {
                await StartOrStopRefresh();
            }
            else
            {
                _isRefreshWantedByUser = false;
            }
        }
    }
}
