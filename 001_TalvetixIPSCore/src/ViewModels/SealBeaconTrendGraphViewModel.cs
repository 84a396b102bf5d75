/*
 * Graphs one seal beacon's readings over time for a single trend line: Y-axis vibration,
 * temperature or pressure, chosen in Init. Init must run first, because it records the beacon id
 * and trend line and builds the axis configuration; Start then calls ReloadDataAsync.
 * InitializeAsync loads the beacon and its snapshot, computes statistics with a snapshot fallback,
 * and sets labels and the displayed range. LoadDataSet then fetches readings for the current
 * timeframe, sizes the Y axis from readings and thresholds, and builds GraphDataSet. The trend
 * line decides the series, thresholds, units and format at each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Core.Models.VO.Graphs;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Utilities;
using Talvetix.IPS.Core.Graph;
using Talvetix.IPS.Core.Models.VO;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.ViewModels
{
    public class SealBeaconTrendGraphViewModel
        : BaseGraphViewModel<SealBeacon, SealBeaconSnapshot>
    {
        /// <summary>
        /// Both fields are set by Init. _trendLine is read by every switch, and assigning TrendLine
        /// later does not rebuild Configuration.
        /// </summary>
        protected int _beaconId;
        protected TrendLineEnum _trendLine;

        IBeaconDataService _dataService;
        IConversionManager _conversionManager;
        IFormatService _formatService;

        /// <summary>
        /// Filled by CalculateStatistics and read by SetLabels for Average, Minimum and Maximum.
        /// </summary>
        StatisticsVO _statistics;

        public SealBeaconTrendGraphViewModel(IBeaconDataService dataService,
                                            IConversionManager conversionManager,
                                            IFormatService formatService,
                                            ISharingService sharingService)
            : base(sharingService)
        {
            _dataService = dataService;
            _conversionManager = conversionManager;
            _formatService = formatService;
        }

        public TrendLineEnum TrendLine
        { get { return _trendLine; } set { SetProperty(ref _trendLine, value); } }

        /// <summary>
        /// The fields are assigned before ConfigureGraph because it switches on _trendLine.
        /// </summary>
        public void Init(int beaconId, TrendLineEnum trendLine)
        {
            _beaconId = beaconId;
            _trendLine = trendLine;
            ConfigureGraph();
        }

        public override async void Start()
        {
            base.Start();
            await ReloadDataAsync();
        }

        /// <summary>
        /// Order matters. The snapshot must be set before CalculateStatistics, whose fallback reads
        /// it. Statistics must exist before SetLabels. SetLabels must run before LoadDataSet, which
        /// passes YAxisFormat into the data set.
        /// </summary>
        protected override async Task InitializeAsync()
        {
            //Get our beacon
            _beacon = await _dataService.GetSealBeaconById(_beaconId);
            _beaconSnapshot = _beacon.BeaconSnapshot;

            //Calculate our statistics
            await CalculateStatistics();

            SetLabels();
            SetDisplayedRange();

            // The lambda reports Success once LoadDataSet completes. It passes no busy hint and no
            // suppression predicate.
            await ExecuteOperation(Task.Run<ResultEnum>(async () =>
            {
                await LoadDataSet();
                return ResultEnum.Success;
            }), null, null, false);

            // Raised once after every value is set, so bound views refresh together.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Initializes the GraphType, Unit label, and YAxis format based on the selected trendline passed in via Init()
        /// </summary>
        private void SetLabels()
        {
            //set our values based on our calculations
            Average = _statistics.Average;
            Minimum = _statistics.Minimum;
            Maximum = _statistics.Maximum;

            // A trend line outside these three cases leaves GraphType, UnitsLabel and YAxisFormat
            // unchanged. The YAxis case uses the Vibration labels.
            switch (_trendLine)
            {
                case TrendLineEnum.YAxis:
                    GraphType = GetGraphTypeLabel("Vibration");
                    UnitsLabel = _conversionManager.VibrationUnits;
                    YAxisFormat = _formatService.VibrationGraphFormat;
                    break;
                case TrendLineEnum.Temperature:
                    GraphType = GetGraphTypeLabel("Temperature");
                    UnitsLabel = _conversionManager.TemperatureUnits;
                    YAxisFormat = _formatService.TemperatureGraphFormat;
                    break;
                case TrendLineEnum.Pressure:
                    GraphType = GetGraphTypeLabel("Pressure");
                    UnitsLabel = _conversionManager.PressureUnits;
                    YAxisFormat = _formatService.PressureGraphFormat;
                    break;
            }
        }

        /// <summary>
        /// Configure our LineGraph
        /// </summary>
        private void ConfigureGraph()
        {
            var config = new GraphConfiguration();
            var dateLabel = "Date";
            var yAxisVibrationLabel = "YAxisVibration";
            var vibrationLabel = "Vibration";
            var temperatureLabel = "Temperature";
            var pressureLabel = "Pressure";
            var yAxisVibrationThreshold = "YAxisVibrationThreshold";
            var vibrationThreshold = "VibrationThreshold";
            var highTemperatureThreshold = "HighTemperatureThreshold";
            var lowTemperatureThreshold = "LowTemperatureThreshold";
            var highPressureThreshold = "HighPressureThreshold";
            var lowPressureThreshold = "LowPressureThreshold";

            // The X axis is the Date series. Each trend line then adds its value series as a Large
            // line, followed by Medium threshold lines. For example, Temperature yields Y axes
            // Temperature, LowTemperatureThreshold, HighTemperatureThreshold.
            config.XAxis = GetGraphAxis(dateLabel, GraphLineSizeEnum.Medium, GraphLineTypeEnum.LineDots);

            switch (_trendLine)
            {
                case TrendLineEnum.YAxis:
                    config.YAxis.Add(GetGraphAxis(yAxisVibrationLabel, GraphLineSizeEnum.Large, GraphLineTypeEnum.LineDots, vibrationLabel));
                    break;
                case TrendLineEnum.Temperature:
                    config.YAxis.Add(GetGraphAxis(temperatureLabel, GraphLineSizeEnum.Large, GraphLineTypeEnum.LineDots));
                    break;
                case TrendLineEnum.Pressure:
                    config.YAxis.Add(GetGraphAxis(pressureLabel, GraphLineSizeEnum.Large, GraphLineTypeEnum.LineDots));
                    break;
            }

            //Add our threshold
            switch (_trendLine)
            {
                // Vibration has a single threshold line, while temperature and pressure each get a
                // low and a high line.
                case TrendLineEnum.YAxis:
                    config.YAxis.Add(GetGraphAxis(yAxisVibrationThreshold, GraphLineSizeEnum.Medium, GraphLineTypeEnum.LineDots, vibrationThreshold));
                    break;
                case TrendLineEnum.Temperature:
                    config.YAxis.Add(GetGraphAxis(lowTemperatureThreshold, GraphLineSizeEnum.Medium, GraphLineTypeEnum.LineDots));
                    config.YAxis.Add(GetGraphAxis(highTemperatureThreshold, GraphLineSizeEnum.Medium, GraphLineTypeEnum.LineDots));
                    break;
                case TrendLineEnum.Pressure:
                    config.YAxis.Add(GetGraphAxis(lowPressureThreshold, GraphLineSizeEnum.Medium, GraphLineTypeEnum.LineDots));
                    config.YAxis.Add(GetGraphAxis(highPressureThreshold, GraphLineSizeEnum.Medium, GraphLineTypeEnum.LineDots));
                    break;
            }

            Configuration = config;
        }

        /// <summary>
        /// Only a Custom timeframe sends explicit start and end dates; other timeframes leave the
        /// range to the data service.
        /// </summary>
        protected override async Task LoadDataSet()
        {
            List<SealBeaconReadingVO> results;

            //Only want to send in these values if the user is using a Custom Timeframe
            if (Timeframe == TimeframeEnum.Custom)
            {
                var startDate = GetStartDateTime();
                var endDate = GetEndDateTime();
                results = await _dataService.GetSealBeaconTrendReadings(_beacon.BeaconId, Timeframe, startDate, endDate);
            }
            else
            {
                results = await _dataService.GetSealBeaconTrendReadings(_beacon.BeaconId, Timeframe);
            }

            //Set our min and max values for the YAxis, based on the specific LineGraph being displayed
            CalculateMinMaxValues(results);

            GraphDataSet = new GraphDataSet(
                                results.Cast<BaseReadingVO>()
                                , DisplayedRange
                                , YAxisFormat
                                , YAxisMin
                                , YAxisMax
                                , GetXAxisDisplayInterval()
                                );
        }

        /// <summary>
        /// An empty result returns early and keeps the previous YAxisMin and YAxisMax. Both bounds
        /// start at 0, so the range always includes zero. For example, temperatures 20 and 35 with
        /// low thresholds 10 and high thresholds 80 and 90 give [0, 90] before padding, while a low
        /// threshold of -10 would pull the minimum to -10.
        /// </summary>
        private void CalculateMinMaxValues(List<SealBeaconReadingVO> results)
        {
            //No data to calculate
            if (results.Count == 0)
            {
                return;
            }

            //Initialize our YAxis values
            YAxisMax = 0;
            YAxisMin = 0;

            //Based on our Graph type, we want to display different values for the YAxis
            foreach (var reading in results)
            {
                // These default to the current bounds, so a trend line outside the switch leaves
                // the bounds unchanged.
                var localMin = YAxisMin;
                var localMax = YAxisMax;

                switch (_trendLine)
                {
                    case TrendLineEnum.YAxis:
                        // Vibration compares its one threshold for both bounds; temperature and
                        // pressure use the high threshold for the max and the low threshold for
                        // the min.
                        localMax = new[] { reading.YAxisVibration, reading.YAxisVibrationThreshold }.Max();
                        localMin = new[] { reading.YAxisVibration, reading.YAxisVibrationThreshold }.Min();
                        break;
                    case TrendLineEnum.Temperature:
                        localMax = new[] { reading.Temperature, reading.HighTemperatureThreshold }.Max();
                        localMin = new[] { reading.Temperature, reading.LowTemperatureThreshold }.Min();
                        break;
                    case TrendLineEnum.Pressure:
                        localMax = new[] { reading.Pressure, reading.HighPressureThreshold }.Max();
                        localMin = new[] { reading.Pressure, reading.LowPressureThreshold }.Min();
                        break;
                }

                if (localMin <= YAxisMin)
                {
                    YAxisMin = localMin;
                }

                if (localMax >= YAxisMax)
                {
                    YAxisMax = localMax;
                }
            }

            //Set our minimum and maximums
            YAxisMin = CalculateMinPadding(YAxisMin, YAxisMax);
            // Min padding is computed first, so it sees the unpadded maximum.
            YAxisMax = CalculateMaxPadding(YAxisMax);
        }

        /// <summary>
        /// The per-beacon averaging minimum is fetched first and passed into the statistics query.
        /// A null result is replaced with statistics built from _beaconSnapshot, which must already
        /// be loaded.
        /// </summary>
        private async Task CalculateStatistics()
        {
            var minimumForAveraging = await _dataService.GetMinimumValueForAveraging(_beaconId);
            _statistics = await _dataService.GetBeaconStatistics(_beaconId, _trendLine, minimumForAveraging);

            //if no statistics are returned, it probably means there aren't enough underlying readings.
            //so get the information from the beacon.
            if (_statistics == null)
            {
                _statistics = StatisticsVO.FromSnapshot(_trendLine, _beaconSnapshot);
            }
        }
    }
}
