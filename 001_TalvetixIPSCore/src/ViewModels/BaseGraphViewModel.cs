/*
 * Base view model for a device graph screen. It holds the selected timeframe, the custom date
 * range, the Y-axis bounds and the data set the view binds to, and it can share the graph as a
 * PNG. Subclasses set _beacon and _beaconSnapshot, build Configuration and override LoadDataSet.
 * The timeframe commands go through ReloadDataSet, which updates _lastTimeframe and DisplayedRange
 * before it calls LoadDataSet. The custom start and end each combine a date property with a time
 * property, and the setters keep the hours enums and the times in step with each other.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Graph;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Models.VO.Graphs;
using Talvetix.IPS.Core.Utilities;
using MvvmCross.Core.ViewModels;
using System;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.ViewModels
{
    /// <summary>
    /// T is the device type and S is its snapshot type, so subclasses keep strongly typed beacon
    /// data while this class reads shared members such as TagName and UpdateDateTime.
    /// </summary>
    public class BaseGraphViewModel<T, S> : BaseViewModel, IBaseGraphViewModel where T : BaseDevice where S : BaseBeaconSnapshot
    {
        protected ISharingService _sharingService;
        protected GraphConfiguration _graphConfiguration;
        protected T _beacon;
        protected S _beaconSnapshot;
        protected int _displayedRange;
        protected double _yAxisMin;
        protected double _yAxisMax;
        /// <summary>
        /// Holds the timeframe whose data was last loaded; ReloadDataSet compares against it to
        /// skip needless reloads, and CancelCustomTimeframeCommand restores it.
        /// </summary>
        protected TimeframeEnum _lastTimeframe;
        protected TimeframeEnum _timeframe;
        protected bool _showCustomTimeframe;
        protected GraphHoursEnum _customHoursStart;
        protected GraphHoursEnum _customHoursEnd;
        protected DateTime _customStartDate;
        protected DateTime _customStartTime;
        protected DateTime _customEndDate;
        protected DateTime _customEndTime;

        private GraphDataSet _graphDataSet;

        public BaseGraphViewModel(ISharingService sharingService)
        {
            _sharingService = sharingService;

            // Both start as Week, so choosing Week before any other choice does not trigger a
            // reload through TimeframeSetCommand.
            _timeframe = _lastTimeframe = TimeframeEnum.Week;
            _customHoursStart = GraphHoursEnum.StartOfDay;
            _customHoursEnd = GraphHoursEnum.EndOfDay;
            // GetStartDateTime and GetEndDateTime use only the date part of the date fields and
            // only the time of day of the time fields, so a custom range starts out as today from
            // 00:00:00 to 23:59:59.
            _customStartDate = DateTime.Now;
            _customStartTime = GetStartOfDay();
            _customEndDate = DateTime.Now;
            _customEndTime = GetEndOfDay();

            _displayedRange = 0;
            YAxisFormat = "F3";
            _yAxisMin = 0;
            _yAxisMax = 0;
            // An empty placeholder so that bindings see a data set before the first load replaces
            // it.
            _graphDataSet = new GraphDataSet(null, 0, null, 0, 0, 0);
        }

        // View Model Properties

        public string GraphType { get; set; }

        public string UnitsLabel { get; set; }

        public double Minimum { get; set; }

        public double Average { get; set; }

        public double Maximum { get; set; }

        public string YAxisFormat { get; set; }

        public GraphConfiguration Configuration
        {
            get { return _graphConfiguration; }
            set { SetProperty(ref _graphConfiguration, value, "Configuration"); }
        }

        public GraphDataSet GraphDataSet
        {
            get { return _graphDataSet; }
            set { SetProperty(ref _graphDataSet, value, "GraphDataSet"); }
        }

        /// <summary>
        /// These read the device and snapshot that a subclass assigns, so they only hold real
        /// values once that load has run.
        /// </summary>
        public AlarmStatusEnum AlarmStatus { get { return _beaconSnapshot.AlarmStatus; } }

        public string TagName { get { return _beacon.TagName; } }

        public string DeviceTypeName { get { return _beacon.DeviceType.DeviceTypeName; } }

        public DateTime LastReading { get { return _beaconSnapshot.UpdateDateTime; } }

        public TimeframeEnum Timeframe
        {
            get { return _timeframe; }
            set { SetProperty(ref _timeframe, value, "Timeframe"); }
        }

        public int DisplayedRange
        {
            get { return _displayedRange; }
            set { SetProperty(ref _displayedRange, value, "DisplayedRange"); }
        }

        public double YAxisMin
        {
            get { return _yAxisMin; }
            set { SetProperty(ref _yAxisMin, value, "YAxisMin"); }
        }

        public double YAxisMax
        {
            get { return _yAxisMax; }
            set { SetProperty(ref _yAxisMax, value, "YAxisMax"); }
        }

        public GraphHoursEnum CustomHoursStart
        {
            get { return _customHoursStart; }
            set
            {
                SetProperty(ref _customHoursStart, value, "CustomHoursStart");
                // The time field is written directly rather than through CustomStartTime, because
                // that setter would switch the hours back to CustomHours.
                if (CustomHoursStart == GraphHoursEnum.StartOfDay)
                {
                    _customStartTime = GetStartOfDay();
                    RaisePropertyChanged(() => CustomStartTime);
                }
            }
        }

        public GraphHoursEnum CustomHoursEnd
        {
            get { return _customHoursEnd; }
            set
            {
                SetProperty(ref _customHoursEnd, value, "CustomHoursEnd");
                if (CustomHoursEnd == GraphHoursEnum.EndOfDay)
                {
                    _customEndTime = GetEndOfDay();
                    RaisePropertyChanged(() => CustomEndTime);
                }
            }
        }

        public DateTime CustomStartDate
        {
            get { return _customStartDate; }
            set { SetProperty(ref _customStartDate, value, "CustomStartDate"); }
        }

        public DateTime CustomStartTime
        {
            get { return _customStartTime; }
            set
            {
                SetProperty(ref _customStartTime, value, "CustomStartTime");
                // Picking a start time by hand marks the start as custom hours; the time just
                // stored is kept, because that setter only resets the time for StartOfDay.
                CustomHoursStart = GraphHoursEnum.CustomHours;
            }
        }

        public DateTime CustomEndDate
        {
            get { return _customEndDate; }
            set { SetProperty(ref _customEndDate, value, "CustomEndDate"); }
        }

        public DateTime CustomEndTime
        {
            get { return _customEndTime; }
            set
            {
                SetProperty(ref _customEndTime, value, "CustomEndTime");
                // Same rule as the start: a hand-picked end time switches CustomHoursEnd to
                // CustomHours.
                CustomHoursEnd = GraphHoursEnum.CustomHours;
            }
        }

        public bool ShowCustomTimeframe
        {
            get { return _showCustomTimeframe; }
            set { SetProperty(ref _showCustomTimeframe, value, "ShowCustomTimeframe"); }
        }

        // View Model Commands

        public MvxCommand<string> ShareGraphCommand
        {
            get
            {
                // The view passes in the graph name, and the file is described with the fixed name
                // SharedGraph.png and a PNG MIME type. The subject is TagName followed by
                // GraphType, for example "Pump 3 Temperature".
                return new MvxCommand<string>(async (graphName) =>
                {
                    var subject = GetGraphEmailSubject();
                    var body = TextSource.GetText("Graph.Attached");

                    await _sharingService.SendGraph(new SharedFile()
                    {
                        Name = graphName,
                        FileName = "SharedGraph.png",
                        MimeType = "image/png",
                        Subject = subject,
                        Body = body,
                        ExportWith = TextSource.GetText("DeviceExportViewModel.ExportWith"),
                        ActionCode = AppConfiguration.ShareActionCode.ShareGraph
                    });
                });
            }
        }

        public MvxCommand ShowCustomTimeframeCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowCustomTimeframe = true;
                });
            }
        }

        public MvxCommand CancelCustomTimeframeCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowCustomTimeframe = false;
                    // Going back to the last loaded timeframe keeps the selection in step with the
                    // data still on screen when the custom panel is dismissed.
                    Timeframe = _lastTimeframe;
                });
            }
        }

        public MvxCommand TimeframeSetCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Passing false means a reload happens only when the selected timeframe
                    // differs from the last loaded one.
                    await ReloadDataSet(false);
                });
            }
        }

        public MvxCommand ReloadDataSetCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Passing true reloads even when the timeframe is unchanged, for example to
                    // pick up new readings or an edited custom range.
                    await ReloadDataSet(true);
                });
            }
        }

        // Data Loading

        protected async Task ReloadDataSet(bool forceReload)
        {
            // The custom panel is closed on every call, including when no reload follows.
            ShowCustomTimeframe = false;

            if (Timeframe == _lastTimeframe && !forceReload)
            {
                return;
            }

            if (Timeframe != _lastTimeframe)
            {
                _lastTimeframe = Timeframe;
            }

            // DisplayedRange must be set before LoadDataSet, because subclasses pass it into the
            // new GraphDataSet.
            SetDisplayedRange();
            await LoadDataSet();
        }

        protected virtual async Task LoadDataSet()
        {
            // The default loads nothing; subclasses fetch readings and assign GraphDataSet.
            await Task.FromResult(0);
        }

        // Helpers

        protected GraphAxis GetGraphAxis(string key, GraphLineSizeEnum lineSize = GraphLineSizeEnum.Medium, GraphLineTypeEnum lineType = GraphLineTypeEnum.LineDots, string axisLabelKey = null)
        {
            // The label text is looked up as "Graph." plus axisLabelKey when one is given,
            // otherwise plus key. For example, key "Temperature" gives the text key
            // "Graph.Temperature", and key itself is passed through unchanged.
            return new GraphAxis(GetGraphTypeLabel(axisLabelKey ?? key), key, lineSize, lineType);
        }

        protected string GetGraphTypeLabel(string key)
        {
            return TextSource.GetText("Graph." + key);
        }

        protected DateTime GetStartOfDay()
        {
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
        }

        protected DateTime GetEndOfDay()
        {
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
        }

        public DateTime GetStartDateTime()
        {
            if (Timeframe == TimeframeEnum.Custom)
            {
                // Joins the year, month and day of CustomStartDate with the hour, minute and
                // second of CustomStartTime; milliseconds are dropped.
                return new DateTime(CustomStartDate.Year, CustomStartDate.Month, CustomStartDate.Day, CustomStartTime.Hour, CustomStartTime.Minute, CustomStartTime.Second);
            }

            // For preset timeframes the start is a fixed early date well before any reading, which
            // leaves the lower bound open.
            return new DateTime(1900, 1, 1, 0, 0, 0);
        }

        public DateTime GetEndDateTime()
        {
            if (Timeframe == TimeframeEnum.Custom)
            {
                return new DateTime(CustomEndDate.Year, CustomEndDate.Month, CustomEndDate.Day, CustomEndTime.Hour, CustomEndTime.Minute, CustomEndTime.Second);
            }

            // For preset timeframes the range ends at the current time.
            return DateTime.Now;
        }

        protected string GetGraphEmailSubject()
        {
            return string.Format("{0} {1}", TagName, GraphType);
        }

        protected void SetDisplayedRange()
        {
            // Ranges come from AppConfiguration, and a timeframe not listed here falls back to 7.
            switch (Timeframe)
            {
                case TimeframeEnum.Day:
                    DisplayedRange = AppConfiguration.Graph.DayRange;
                    break;
                case TimeframeEnum.Week:
                    DisplayedRange = AppConfiguration.Graph.WeekRange;
                    break;
                case TimeframeEnum.Month:
                    DisplayedRange = AppConfiguration.Graph.MonthRange;
                    break;
                case TimeframeEnum.Custom:
                    DisplayedRange = AppConfiguration.Graph.CustomRange;
                    break;
                default:
                    DisplayedRange = 7;
                    break;
            }
        }

        protected int GetXAxisDisplayInterval()
        {
            // Sets the spacing of X-axis labels for each timeframe; a timeframe not listed here
            // uses 1.
            switch (Timeframe)
            {
                case TimeframeEnum.Day:
                    return AppConfiguration.Graph.DayDisplayInterval;
                case TimeframeEnum.Week:
                    return AppConfiguration.Graph.WeekDisplayInterval;
                case TimeframeEnum.Month:
                    return AppConfiguration.Graph.MonthDisplayInterval;
                case TimeframeEnum.Custom:
                    return AppConfiguration.Graph.CustomDisplayInterval;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Pads the lower bound by the amount CalculateMaxPadding adds to max, which is max times
        /// YAxisPadding. With min -2, max 10 and YAxisPadding 0.1, the padding is 1 and the result
        /// is -3. A min of exactly 0 is returned unchanged, so graphs based at zero stay at zero.
        /// </summary>
        protected double CalculateMinPadding(double min, double max)
        {
            var paddedMin = min;
            var padding = CalculateMaxPadding(max) - max;

            if (min < 0)
            {
                paddedMin -= padding;
            }
            else if (min > 0)
            {
                paddedMin += padding;
            }

            return paddedMin;
        }

        protected double CalculateMaxPadding(double max)
        {
            // Scales max by 1 + YAxisPadding; for example, 10 with a padding of 0.1 gives 11.
            return max + max * AppConfiguration.Graph.YAxisPadding;
        }
    }
}
