/*
 * Lists beacon device summaries, narrowed by a persisted filter setting and optionally by a search
 * query, and drives device discovery scans. InitializeAsync pulls the summary list for the stored
 * filter into _deviceList. SetDeviceListSummary then copies that list, or its search hits, into
 * the bound DeviceSummaryList. Start subscribes to refresh messages and loads once. On the first
 * start only, it runs an auto-refresh loop that repeats discovery until a scan fails or
 * BaseViewModel.LongRunningTask is cancelled. Scans, unpairing and navigation share that
 * long-running task, so opening a device or pressing refresh again cancels a scan in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Models.Utilities;
using Talvetix.IPS.Core.Models.VO;
using Talvetix.IPS.Core.Messages;

namespace Talvetix.IPS.Core.ViewModels
{
    public class DeviceListViewModel : BaseViewModel
    {
        private IBeaconDataService _dataService;
        private ISettingsService _settingsService;
        private IDialogService _dialogService;

        private ObservableCollection<DeviceSummaryVO> _deviceSummaryList;
        private ObservableCollection<DeviceListFilter> _filterSelections;

        /// <summary>
        /// Source list from the last load, before any search is applied. DeviceSummaryList is
        /// rebuilt from it and never edited in place. It starts empty, so toggling search before
        /// the first load shows an empty list instead of failing.
        /// </summary>
        private List<DeviceSummaryVO> _deviceList = new List<DeviceSummaryVO>();

        private IMessageService<RefreshDeviceRequestMessage> _refreshService;
        private IBeaconManagementService _beaconManagementService;

        private bool _isSearching;

        private string _searchQuery = string.Empty;

        /// <summary>
        /// Holds a localization key, not display text; the ScanStatusText getter resolves it
        /// through TextSource on every read.
        /// </summary>
        private string _scanStatusText = "DeviceListViewModel.ScanStatusStart";

        private ScanStatusEnum _scanStatusImage = ScanStatusEnum.Start;

        public DeviceListViewModel(IBeaconDataService dataService,
                                    IMessageService<RefreshDeviceRequestMessage> refreshService,
                                    IBeaconManagementService beaconManagementService,
                                    ISettingsService settingsService,
                                    IDialogService dialogService)
        {
            _dataService = dataService;
            _settingsService = settingsService;
            _dialogService = dialogService;

            _refreshService = refreshService;
            _beaconManagementService = beaconManagementService;

            _filterSelections = GetFilterSelections();
            _deviceSummaryList = new ObservableCollection<DeviceSummaryVO>();
        }

        /// <summary>
        /// Toggling rebuilds the displayed list at once: on shows the search hits for the current
        /// query, off shows the full list. Assigning the current value does nothing.
        /// </summary>
        public bool IsSearching
        {
            get
            {
                return _isSearching;
            }
            set
            {
                if (_isSearching != value)
                {
                    _isSearching = value;
                    RaisePropertyChanged(() => IsSearching);
                    SetDeviceListSummary(_searchQuery);
                }
            }
        }

        public ScanStatusEnum ScanStatusImage
        {
            get
            {
                return _scanStatusImage;
            }
            set { _scanStatusImage = value; RaisePropertyChanged(() => ScanStatusImage); }
        }

        /// <summary>
        /// Each changed value re-runs SetDeviceListSummary, which ignores the query while
        /// IsSearching is false.
        /// </summary>
        public string SearchQuery
        {
            get
            {
                return _searchQuery;
            }
            set
            {
                if (_searchQuery != value)
                {
                    _searchQuery = value;
                    RaisePropertyChanged(() => SearchQuery);
                    SetDeviceListSummary(_searchQuery);
                }
            }
        }

        /// <summary>
        /// Has no backing field: the getter builds a filter from the persisted setting on each
        /// read. The setter reads value.Value, so it needs a non-null filter.
        /// </summary>
        public DeviceListFilter SelectedFilter
        {
            get { return DeviceListFilter.GetFilter(TextSource, _settingsService.DeviceListSummaryFilter); }
            set
            {
                if (_settingsService.DeviceListSummaryFilter != value.Value)
                {
                    _settingsService.DeviceListSummaryFilter = value.Value;
                    RaisePropertyChanged(() => SelectedFilter);
                    // The reload is not awaited, so the setter returns before the new list is
                    // loaded.
                    Task.Run(async () => await ReloadDataAsync());
                }
            }
        }

        public ObservableCollection<DeviceListFilter> FilterSelections
        {
            get
            {
                return _filterSelections;
            }
            set
            {
                _filterSelections = value;
                RaisePropertyChanged(() => FilterSelections);
            }
        }

        public ObservableCollection<DeviceSummaryVO> DeviceSummaryList
        {
            get
            {
                return _deviceSummaryList;
            }
            set
            {
                _deviceSummaryList = value;
                RaisePropertyChanged(() => DeviceSummaryList);
            }
        }

        /// <summary>
        /// VelocityType is reset to Velocity on every start. The refresh subscription is registered
        /// before the first load.
        /// </summary>
        public override async void Start()
        {
            base.Start();
            _settingsService.VelocityType = VelocityTypeEnum.Velocity;
            // Only successful refresh messages trigger a reload. The extra SetDeviceListSummary
            // re-applies the query while searching.
            _refreshService.Subscribe(async (message) => 
            {
                if (message.IsSuccess)
                {
                    await ReloadDataAsync();
                    if(IsSearching)
                    {
                        SetDeviceListSummary(_searchQuery);
                    }
                }
            });
            await ReloadDataAsync();

            if (!_settingsService.InitialRefreshComplete)
            {
                // The flag is set before the delay and the scan, so later starts never rerun the
                // automatic scan, even if this one fails or is cancelled.
                _settingsService.InitialRefreshComplete = true;

                // A zero or negative configured delay skips waiting entirely.
                if(AppConfiguration.Platform.InitialRefreshDelay > 0)
                {
                    await Task.Delay(AppConfiguration.Platform.InitialRefreshDelay);
                }

                // SkipFirstBLEDialog becomes shouldSuppressBluetoothError, so a disabled-Bluetooth
                // result on this first scan can be marked as suppressed.
                await ExecuteAutoRefresh(AppConfiguration.Platform.SkipFirstBLEDialog);
            }
        }

        public void ShowMenu()
        {
            ShowViewModel<MenuViewModel>();
        }

        /// <summary>
        /// Each read creates a new command. It starts the scan loop when nothing is running and
        /// cancels the running activity otherwise.
        /// </summary>
        public MvxCommand RefreshCommand
        {
            get
            {
                return new MvxCommand(async () => await StartOrStopRefresh());
            }
        }

        public string ScanStatusText
        {
            get
            {
                return TextSource.GetText(_scanStatusText);
            }
            set { _scanStatusText = value; RaisePropertyChanged(() => ScanStatusText); }
        }

        public MvxCommand StartSearchingCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    IsSearching = true;
                });
            }
        }

        public MvxCommand SearchCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    SetDeviceListSummary(_searchQuery);
                });
            }
        }

        public MvxCommand CancelSearchingCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    IsSearching = false;
                });
            }
        }

        /// <summary>
        /// Only non-null, paired devices get the confirmation dialog; the unpair itself runs only
        /// from the dialog's Yes command.
        /// </summary>
        public MvxCommand<DeviceSummaryVO> UnpairBeaconCommand
        {
            get
            {
                return new MvxCommand<DeviceSummaryVO>(
                    async (selectedDevice) =>
                    {
                        if (selectedDevice != null && selectedDevice.Paired)
                        {
                            var dialogConfiguration = new DialogConfiguration()
                            {
                                Title = "DeviceListViewModel.UnpairActionTitle",
                                Message = "DeviceListViewModel.UnpairActionConfirmMessage",
                                YesLabel = "Common.Yes",
                                YesCommand = new MvxCommand(async () => await UnpairBeacon(selectedDevice)),
                                NoLabel = "Common.No"
                            };
                            await _dialogService.ShowDialog(dialogConfiguration);
                        }
                    });
            }
        }

        public MvxCommand<DeviceSummaryVO> ShowDeviceDetailCommand
        {
            get
            {
                return new MvxCommand<DeviceSummaryVO>
                    ((selectedDevice) =>
                    {
                        // Any running scan or unpair is cancelled before navigating away.
                        if(BaseViewModel.LongRunningTask.HasActivity)
                        {
                            BaseViewModel.LongRunningTask.CancelActivity();
                        }

                        // Paired seals open the seal detail view and other paired types open the
                        // Beacon II detail view, both keyed by BeaconId. Unpaired devices open
                        // pairing, keyed by TamId.
                        if(selectedDevice.Paired)
                        {
                            if (selectedDevice.DeviceTypeId == DeviceTypeEnum.Seal)
                            {
                                ShowViewModel<SealBeaconDetailViewModel>(new { beaconId = selectedDevice.BeaconId });
                            }
                            else
                            {
                                ShowViewModel<BeaconIIDetailViewModel>(new { beaconId = selectedDevice.BeaconId });
                            }
                        }
                        else
                        {
                            ShowViewModel<PairDeviceViewModel>(new { tamId = selectedDevice.TamId });
                        }
                    });
            }
        }

        protected override async Task InitializeAsync()
        {
            // The server-side filter comes from settings, while the search query is applied
            // locally afterwards.
            _deviceList = await _dataService.GetDeviceSummaryList(_settingsService.DeviceListSummaryFilter);
            // With search on, the active query filters the reloaded list.
            SetDeviceListSummary(_searchQuery);
        }

        /// <summary>
        /// Fixed display order: All, Alarms, InRange, Unpaired. Each entry's text is resolved
        /// through TextSource when the view model is constructed.
        /// </summary>
        private ObservableCollection<DeviceListFilter> GetFilterSelections()
        {
            var filters = new ObservableCollection<DeviceListFilter>();
            filters.Add(DeviceListFilter.GetFilter(TextSource, DeviceListSummaryFilterEnum.FilterAll));
            filters.Add(DeviceListFilter.GetFilter(TextSource, DeviceListSummaryFilterEnum.FilterAlarms));
            filters.Add(DeviceListFilter.GetFilter(TextSource, DeviceListSummaryFilterEnum.FilterInRange));
            filters.Add(DeviceListFilter.GetFilter(TextSource, DeviceListSummaryFilterEnum.FilterUnpaired));

            return filters;
        }

        /// <summary>
        /// Runs the unpair on the thread pool inside ExecuteOperation under a busy hint. The
        /// activity is started with the default timeout, so its cancellation token can also expire
        /// on its own.
        /// </summary>
        private async Task<ResultEnum> UnpairBeacon(DeviceSummaryVO selectedDevice)
        {
            var result  = await ExecuteOperation(
                Task.Run<ResultEnum>(async () =>
                {
                var cancellationToken = BaseViewModel.LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);
                return await _beaconManagementService.UnpairBeacon(selectedDevice.BeaconId, selectedDevice.DeviceTypeId, cancellationToken);
                }), "BusyHint.UnPairingBeacon");
            // The list is reloaded whatever the result, so a failed unpair still refreshes the
            // view before the result is returned.
            await ReloadDataAsync();
            return result;
        }

        /// <summary>
        /// Always assigns a new collection instead of mutating the old one, so bindings receive a
        /// DeviceSummaryList change notification.
        /// </summary>
        private void SetDeviceListSummary(string query)
        {
            if (IsSearching)
            {
                var results = _deviceList.Search(query);
                DeviceSummaryList = new ObservableCollection<DeviceSummaryVO>(results);
            }
            else
            {
                DeviceSummaryList = new ObservableCollection<DeviceSummaryVO>(_deviceList);
            }
        }

        /// <summary>
        /// Switches the scan control to its stop state, runs discovery, then restores the start
        /// state. The predicate returns true for results that ExecuteOperation should treat as
        /// suppressed.
        /// </summary>
        private async Task<ResultEnum> StartRefresh(bool shouldSuppressBluetoothError)
        {
            Func<ResultEnum, bool> suppressExceptionAction = (r) =>
            {
                // A cancelled request counts as suppressed only when the shared task itself was
                // cancelled.
                if (BaseViewModel.LongRunningTask.IsCanceled && r.IsRequestCanceled())
                {
                    return true;
                }

                if(shouldSuppressBluetoothError && r.IsBluetoothDisabled())
                {
                    return true;
                }

                return false;
            };

            ScanStatusText = "DeviceListViewModel.ScanStatusStop";
            ScanStatusImage = ScanStatusEnum.Stop;
            var result = await ExecuteOperation(Task.Run<ResultEnum>(async () =>
            {
                // Unlike unpairing, discovery starts its activity without a timeout argument.
                var cancellationToken = BaseViewModel.LongRunningTask.StartActivity();
                return await _beaconManagementService.DiscoverDevices(cancellationToken);
            }), "BusyHint.FindingBeacons", suppressExceptionAction, false);
            // Restored after ExecuteOperation returns, whatever the scan result.
            ScanStatusImage = ScanStatusEnum.Start;
            ScanStatusText = "DeviceListViewModel.ScanStatusStart";

            return result;
        }

        /// <summary>
        /// Always scans at least once and reloads after every scan. For example, if the first scan
        /// succeeds and the second fails, the loop stops after showing the second scan's data. A
        /// user cancel also ends it after the current reload.
        /// </summary>
        private async Task ExecuteAutoRefresh(bool shouldSuppressBluetoothError)
        {
            var latestResult = ResultEnum.Success;
            do
            {
                latestResult = await StartRefresh(shouldSuppressBluetoothError);
                await ReloadDataAsync();
            }
            while (latestResult.IsSuccess() && !BaseViewModel.LongRunningTask.IsCanceled);
        }

        /// <summary>
        /// Acts as a toggle. With no activity it starts the loop with Bluetooth errors reported;
        /// otherwise it cancels whatever activity is running and reloads the list.
        /// </summary>
        private async Task StartOrStopRefresh()
        {
            if (!BaseViewModel.LongRunningTask.HasActivity)
            {
                await ExecuteAutoRefresh(false);
            }
            else
            {
                BaseViewModel.LongRunningTask.CancelActivity();
                await ReloadDataAsync();
            }
        }
    }
}
