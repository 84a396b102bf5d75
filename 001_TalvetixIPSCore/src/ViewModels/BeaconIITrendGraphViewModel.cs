/*
 * Trend graph for one BeaconII measurement: X, Y or Z vibration, or temperature. Init stores the
 * device id and trend line and builds the axis configuration. InitializeAsync then loads the
 * device, statistics, labels and displayed range before LoadDataSet runs. LoadDataSet fetches
 * readings for the current timeframe, computes padded Y-axis bounds, adds a threshold axis on the
 * first load and publishes a new GraphDataSet. Timeframe changes made through the base class come
 * back through LoadDataSet.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Models.VO.Graphs;
using System.Collections.Generic;
using Talvetix.IPS.Core.Graph;
using System.Threading.Tasks;
using System.Linq;
using System;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core.ViewModels
{
	public class BeaconIITrendGraphViewModel : BaseGraphViewModel<BeaconII, BeaconIISnapshot>
	{
		protected int _beaconId;
		protected TrendLineEnum _trendLine;

		private IBeaconDataService _dataService;
		private IConversionManager _conversionManager;
		private IFormatService _formatService;
		private StatisticsVO _statistics;

		public BeaconIITrendGraphViewModel(
			IBeaconDataService dataService, 
			IConversionManager conversionManager,
			IFormatService formatService,
			ISharingService sharingService) : base(sharingService)
		{
			_dataService = dataService;
			_conversionManager = conversionManager;
			_formatService = formatService;
		}

		// View Model Properties

		public TrendLineEnum TrendLine
		{
			get
			{
				return _trendLine;
			}
			set
			{
				SetProperty(ref _trendLine, value, "TrendLine");
			}
		}

		// Initialization

		public void Init(int beaconId, TrendLineEnum trendLine)
		{
			_beaconId = beaconId;
			_trendLine = trendLine;
			// Configuration must exist before the first LoadDataSet, which checks its Y-axis
			// count.
			ConfigureGraph();
		}

		public override async void Start()
		{
			base.Start();
			
			await ReloadDataAsync();
		}

		protected override async Task InitializeAsync()
		{
			// CalculateStatistics needs _beaconSnapshot as its fallback source, so it is set
			// first.
			_beacon = await _dataService.GetBeaconIIById(_beaconId);
			_beaconSnapshot = _beacon.BeaconSnapshot;

			await CalculateStatistics();
			// SetLabels runs before LoadDataSet so the new GraphDataSet gets the trend line's
			// Y-axis format instead of the base default "F3". SetDisplayedRange supplies the range
			// that the data set is built with.
			SetLabels();
			SetDisplayedRange();

			await ExecuteOperation(Task.Run(async () => 
            {
                await LoadDataSet();
                return ResultEnum.Success;
            }));

			// Minimum, Maximum, Average, GraphType, UnitsLabel and YAxisFormat are plain
			// properties, so this call is what updates the view for them.
			RaiseAllPropertiesChanged();
		}

		private void SetLabels()
		{
			Average = _statistics.Average;
			Minimum = _statistics.Minimum;
			Maximum = _statistics.Maximum;

			switch (_trendLine)
			{
				case TrendLineEnum.XAxis:
					GraphType = GetGraphTypeLabel("XAxisVibration");
					UnitsLabel = _conversionManager.VibrationUnits;
					YAxisFormat = _formatService.VibrationGraphFormat;
					break;
				case TrendLineEnum.YAxis:
					GraphType = GetGraphTypeLabel("YAxisVibration");
					UnitsLabel = _conversionManager.VibrationUnits;
					YAxisFormat = _formatService.VibrationGraphFormat;
					break;
				case TrendLineEnum.ZAxis:
					GraphType = GetGraphTypeLabel("ZAxisVibration");
					UnitsLabel = _conversionManager.VibrationUnits;
					YAxisFormat = _formatService.VibrationGraphFormat;
					break;
				case TrendLineEnum.Temperature:
					GraphType = GetGraphTypeLabel("Temperature");
					UnitsLabel = _conversionManager.TemperatureUnits;
					YAxisFormat = _formatService.TemperatureGraphFormat;
					break;
			}
		}

		private void ConfigureGraph()
		{
			var graphConfiguration = new GraphConfiguration();

			const string DateKey = "Date";
			const string XAxisVibrationKey = "XAxisVibration";
			const string YAxisVibrationKey = "YAxisVibration";
			const string ZAxisVibrationKey = "ZAxisVibration";
			const string TemperatureKey = "Temperature";
			
			// Each trend line gets a Date X axis and one large Y axis; the temperature line reuses
			// the first trend palette.
			graphConfiguration.XAxis = GetGraphAxis(DateKey);

			switch (_trendLine)
			{
				case TrendLineEnum.XAxis:
					graphConfiguration.YAxis.Add(GetGraphAxis(XAxisVibrationKey, GraphLineSizeEnum.Large));
                    graphConfiguration.Palette = GraphPaletteEnum.TrendOne;
					break;
				case TrendLineEnum.YAxis:
					graphConfiguration.YAxis.Add(GetGraphAxis(YAxisVibrationKey, GraphLineSizeEnum.Large));
                    graphConfiguration.Palette = GraphPaletteEnum.TrendTwo;
					break;
				case TrendLineEnum.ZAxis:
					graphConfiguration.YAxis.Add(GetGraphAxis(ZAxisVibrationKey, GraphLineSizeEnum.Large));
                    graphConfiguration.Palette = GraphPaletteEnum.TrendThree;
					break;
				case TrendLineEnum.Temperature:
					graphConfiguration.YAxis.Add(GetGraphAxis(TemperatureKey, GraphLineSizeEnum.Large));
                    graphConfiguration.Palette = GraphPaletteEnum.TrendOne;
					break;
			}

			Configuration = graphConfiguration;
		}

		protected override async Task LoadDataSet()
		{
			List<BeaconIIReadingVO> results;

			if (Timeframe == TimeframeEnum.Custom)
			{
				var startDateTime = GetStartDateTime();
				var endDateTime = GetEndDateTime();
				results = await _dataService.GetBeaconIITrendReadings(_beacon.BeaconId, Timeframe, startDateTime, endDateTime);
			}
			else
			{
				// Preset timeframes let the data service choose the time window; only Custom
				// passes an explicit start and end.
				results = await _dataService.GetBeaconIITrendReadings(_beacon.BeaconId, Timeframe);    
			}

			CalculateMinMaxValues(results);
			// The threshold axis is added to the shared Configuration on the first load only, after
			// the trend line's own axis.
			if (Configuration.YAxis.Count == 1)
			{
				ConfigureThresholds(results);
			}

			// Readings are cast to the base reading type, and DisplayedRange, the format, the
			// bounds and the label interval travel with the data set.
			GraphDataSet = new GraphDataSet(results.Cast<BaseReadingVO>(), DisplayedRange, YAxisFormat, YAxisMin, YAxisMax, GetXAxisDisplayInterval());
		}

		private void ConfigureThresholds(List<BeaconIIReadingVO> results)
		{
			const string XAxisVibrationThresholdKey = "XAxisVibrationThreshold";
			const string YAxisVibrationThresholdKey = "YAxisVibrationThreshold";
			const string ZAxisVibrationThresholdKey = "ZAxisVibrationThreshold";
			const string TemperatureThresholdKey = "HighTemperatureThreshold";

			switch (_trendLine)
			{
				case TrendLineEnum.XAxis:
					// Threshold axes use a default-size plain line, unlike the large dotted trend
					// line; temperature uses the HighTemperatureThreshold key.
					Configuration.YAxis.Add(GetGraphAxis(XAxisVibrationThresholdKey, GraphLineSizeEnum.Default, GraphLineTypeEnum.Line));
					break;
				case TrendLineEnum.YAxis:
					Configuration.YAxis.Add(GetGraphAxis(YAxisVibrationThresholdKey, GraphLineSizeEnum.Default, GraphLineTypeEnum.Line));
					break;
				case TrendLineEnum.ZAxis:
					Configuration.YAxis.Add(GetGraphAxis(ZAxisVibrationThresholdKey, GraphLineSizeEnum.Default, GraphLineTypeEnum.Line));
					break;
				case TrendLineEnum.Temperature:
					Configuration.YAxis.Add(GetGraphAxis(TemperatureThresholdKey, GraphLineSizeEnum.Default, GraphLineTypeEnum.Line));
					break;
			}
		}

		private bool ShowAllVibrationThresholds(List<BeaconIIReadingVO> results)
		{
			// Only the first reading's three vibration thresholds are compared. For example, 4.5,
			// 4.5, 4.5 gives one distinct value and false, 4.5, 7.1, 4.5 gives true, and no
			// readings gives false.
			var thresholdSets = results.Select(r => new double[] {
					r.XAxisVibrationThreshold, 
					r.YAxisVibrationThreshold, 
					r.ZAxisVibrationThreshold }).FirstOrDefault();

			return thresholdSets != null && thresholdSets.Distinct().Count() > 1;
		}

		private void CalculateMinMaxValues(List<BeaconIIReadingVO> results)
		{
			// With no readings, the bounds from the previous load are kept.
			if (results.Count == 0)
			{
				return;
			}

			// Starting both bounds at 0 keeps zero inside the range. With all readings between 0.4
			// and 2.5, the minimum stays 0 and only the maximum moves.
			YAxisMax = 0;
			YAxisMin = 0;
			foreach(var result in results)
			{
				double minValue = YAxisMin;
				double maxValue = YAxisMax;

				switch (_trendLine)
				{
					case TrendLineEnum.XAxis:
					case TrendLineEnum.YAxis:
					case TrendLineEnum.ZAxis:
						// All three vibration axes and their thresholds feed the bounds, so each
						// threshold line stays in view, and the X, Y and Z graphs get the same
						// scale for the same readings.
						maxValue = new double[] { result.XAxisVibration, result.XAxisVibrationThreshold, result.YAxisVibration, result.YAxisVibrationThreshold, result.ZAxisVibration, result.ZAxisVibrationThreshold }.Max();
						minValue = new double[] { result.XAxisVibration, result.XAxisVibrationThreshold, result.YAxisVibration, result.YAxisVibrationThreshold, result.ZAxisVibration, result.ZAxisVibrationThreshold }.Min();
						break;
					case TrendLineEnum.Temperature:
						maxValue = new double[] { result.Temperature, result.HighTemperatureThreshold }.Max();
						minValue = new double[] { result.Temperature, result.HighTemperatureThreshold }.Min();
						break;
				}

				if (minValue <= YAxisMin)
				{
					YAxisMin = minValue;
				}

				if (maxValue >= YAxisMax)
				{
					YAxisMax = maxValue;
				}
			}

			// The minimum is padded using the unpadded maximum, so this order matters. For
			// example, temperatures down to -5 with a threshold of 60 and YAxisPadding 0.1 give a
			// minimum of -11 and a maximum of 66, while a minimum of 0 stays 0.
			YAxisMin = CalculateMinPadding(YAxisMin, YAxisMax);
			YAxisMax = CalculateMaxPadding(YAxisMax);
		}

		private async Task CalculateStatistics()
		{
			// The minimum value for averaging is fetched first and then passed on to the
			// statistics query.
			var minVelocityForMeanWaveExclusion = await _dataService.GetMinimumValueForAveraging(_beaconId);

			_statistics = await _dataService.GetBeaconStatistics(_beaconId, _trendLine, minVelocityForMeanWaveExclusion);

			// When the service returns no statistics, they are built from the current snapshot so
			// that SetLabels still has values to show.
			if(_statistics == null)
			{
				_statistics = StatisticsVO.FromSnapshot(_trendLine, _beaconSnapshot);
			}
		}
	}
}
