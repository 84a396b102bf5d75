/*
 * Writes a beacon's alarm history or sensor readings to a comma-separated text file through the
 * file service and returns the resulting path. Entry points that take a BaseDevice dispatch by
 * device type to overloads for BeaconII or SealBeacon. Each overload fetches data from the beacon
 * data service, writes a localized header row and then one line per record. The useConversions
 * flag goes to the data service for readings and selects converted or base unit labels in the
 * reading headers.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.ValueConverters;
using MvvmCross.Localization;
using PCLStorage;
using FileAccess = PCLStorage.FileAccess;
using Talvetix.IPS.Core.Models.Domain;
using System.Threading;
using System.Globalization;
using Talvetix.IPS.Core;

namespace Talvetix.IPS.Core.Services
{
	public class ExportService : IExportService
	{
		IBeaconDataService _dataService;
		IMvxTextProvider _textProvider;
		IConversionManager _conversionManager;
		IFileService _fileService;

		public ExportService(IBeaconDataService dataService, IMvxTextProvider textProvider, IConversionManager conversionManager, IFileService fileService)
		{
			_dataService = dataService;
			_textProvider = textProvider;
			_conversionManager = conversionManager;
			_fileService = fileService;
		}

		/// <summary>
		/// The switch on the device type id picks the overload, and the as-cast lets the
		/// compile-time type select the BeaconII or SealBeacon version. Any other device type
		/// throws ArgumentException before any file is opened.
		/// </summary>
		public async Task<string> ExportBeaconAlarmHistory(string path, BaseDevice beacon, CancellationToken token, bool useConversions = true)
		{
			switch (beacon.DeviceType.DeviceTypeId)
			{
				case DeviceTypeEnum.BeaconII:
					return await ExportBeaconAlarmHistory(path, beacon as BeaconII, token, useConversions);
				case DeviceTypeEnum.Seal:
					return await ExportBeaconAlarmHistory(path, beacon as SealBeacon, token, useConversions);
				default:
					throw new ArgumentException("Invalid beacon");
			}				
		}

		/// <summary>
		/// Replaces any existing file at path, then writes the header and one line per alarm: type
		/// name, timestamp, converted value.
		/// </summary>
		public async Task<string> ExportBeaconAlarmHistory(string path, BeaconII beacon, CancellationToken token, bool useConversions = true)
		{
			var alarms = await _dataService.GetBeaconAlarms(beacon.BeaconId);
			var file = await _fileService.OpenFile(path, FileAccess.ReadAndWrite, CreationCollisionOption.ReplaceExisting, token);
			var converter = new AlarmValueValueConverter();
			// Alarm values are formatted with the invariant culture, as the row itself, so a value
			// never holds a decimal comma that would add an extra column.
			var culture = CultureInfo.InvariantCulture;

			// Disposing the writer at the end of the block flushes all lines to the file before
			// the path is returned.
			using (var streamWriter = new StreamWriter(file))
			{
				var beaconHeaderLine = GetBeaconHeaderForAlarmHistory(beacon, useConversions);

				streamWriter.WriteLine(beaconHeaderLine);

				foreach (var alarm in alarms)
				{
					// The converter gets the alarm type as its value and the alarm value as its
					// parameter, and its string result fills the third column. The timestamp is
					// written as stored, without the UTC conversion used in the readings export.
					var line = string.Format(CultureInfo.InvariantCulture,
						"{0}, {1}, {2}", alarm.AlarmType.ToString(), alarm.AlarmTime.ToString("yyyy-MM-dd HH:mm:ss"), converter.Convert(alarm.AlarmType, typeof(AlarmTypeEnum), alarm.AlarmValue, culture).ToString());

					streamWriter.WriteLine(line);
				}
			}

			// Joins the file service's base path with the relative path; for example, base /data
			// and path a.csv give /data/a.csv.
			return Path.Combine(_fileService.BasePath, path);
		}

		public async Task<string> ExportBeaconAlarmHistory(string path, SealBeacon beacon, CancellationToken token, bool useConversions = true)
		{
			var alarms = await _dataService.GetBeaconAlarms(beacon.BeaconId);

			// Unlike the BeaconII alarm export, this writer is given Encoding.UTF8, which puts a
			// byte-order mark at the start of the new file.
			using (var streamWriter = new StreamWriter(await _fileService.OpenFile(path, FileAccess.ReadAndWrite, CreationCollisionOption.ReplaceExisting, token), Encoding.UTF8))
			{
				var beaconHeaderLine = GetBeaconHeaderForAlarmHistory(beacon, useConversions);

				streamWriter.WriteLine(beaconHeaderLine);

				var converter = new AlarmValueValueConverter();
				var culture = CultureInfo.InvariantCulture;

				foreach (var alarm in alarms)
				{
					var line = string.Format(CultureInfo.InvariantCulture, 
						"{0}, {1}, {2}", alarm.AlarmType.ToString(), alarm.AlarmTime.ToString("yyyy-MM-dd HH:mm:ss"), converter.Convert(alarm.AlarmType, typeof(AlarmTypeEnum), alarm.AlarmValue, culture).ToString());

					streamWriter.WriteLine(line);
				}
			}

			return Path.Combine(_fileService.BasePath, path);
		}

		/// <summary>
		/// Uses the same dispatch as the alarm export, choosing the typed overload from the device
		/// type id.
		/// </summary>
		public async Task<string> ExportBeaconReadings(string path, BaseDevice beacon, CancellationToken token, bool useConversions = true)
		{
			switch (beacon.DeviceType.DeviceTypeId)
			{
				case DeviceTypeEnum.BeaconII:
					return await ExportBeaconReadings(path, beacon as BeaconII, token, useConversions);
				case DeviceTypeEnum.Seal:
					return await ExportBeaconReadings(path, beacon as SealBeacon, token, useConversions);
				default:
					throw new ArgumentException("Invalid beacon");
			}
		}

		public async Task<string> ExportBeaconReadings(string path, BeaconII beacon, CancellationToken token, bool useConversions = true)
		{
			// The same useConversions flag goes to the data service and to the header, so the
			// values and the unit labels follow one choice.
			var readings = await _dataService.GetBeaconIIReadings(beacon.BeaconId, useConversions);

			using (var streamWriter = new StreamWriter(await _fileService.OpenFile(path, FileAccess.ReadAndWrite, CreationCollisionOption.ReplaceExisting, token)))
			{
				var beaconHeaderLine = GetBeaconHeader(beacon, useConversions);

				streamWriter.WriteLine(beaconHeaderLine);

				foreach (var reading in readings)
				{
					// Each row holds the UTC timestamp, the offset hours with a fixed 00 minutes
					// part, X/Y/Z vibration, temperature and battery. Battery is rounded to two
					// decimals, so 3.14159 becomes 3.14, and the other values are written as
					// received.
					var line = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6}", 
						reading.ReadingDateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"),
						reading.ReadingDateTime.ToUniversalTime().ToString("zz:00"),
						reading.XAxisVibration,
						reading.YAxisVibration,
						reading.ZAxisVibration,
						reading.Temperature,
						Math.Round(reading.Battery, 2));

					streamWriter.WriteLine(line);
				}
			}

			return Path.Combine(_fileService.BasePath, path);
		}

		public async Task<string> ExportBeaconReadings(string path, SealBeacon beacon, CancellationToken token, bool useConversions = true)
		{
			var readings = await _dataService.GetSealBeaconReadings(beacon.BeaconId, useConversions);

			using (var streamWriter = new StreamWriter(await _fileService.OpenFile(path, FileAccess.ReadAndWrite, CreationCollisionOption.ReplaceExisting, token), Encoding.UTF8))
			{
				var beaconHeaderLine = GetBeaconHeader(beacon, useConversions);

				streamWriter.WriteLine(beaconHeaderLine);

				foreach (var reading in readings)
				{
					// Column order must stay in step with GetBeaconHeader(SealBeacon): vibration,
					// pressure, presence under the Liquid heading, temperature, battery.
					var line = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6}", 
						reading.ReadingDateTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"),
						reading.ReadingDateTime.ToUniversalTime().ToString("zz:00"),
						reading.YAxisVibration,
						reading.Pressure,
						reading.PresenceDetected,
						reading.Temperature,
						Math.Round(reading.Battery, 2));

					streamWriter.WriteLine(line);
				}
			}

			return Path.Combine(_fileService.BasePath, path);
		}

		/// <summary>
		/// Returns the base unit label when conversions are off and the converted label otherwise.
		/// The temperature and pressure helpers below follow the same rule.
		/// </summary>
		private string GetVibrationUnits(bool useConversions)
		{
			if (!useConversions)
				return _conversionManager.BaseVibrationUnits;

			return _conversionManager.VibrationUnits;
		}

		private string GetTemperatureUnits(bool useConversions)
		{
			if (!useConversions)
				return _conversionManager.BaseTemperatureUnits;

			return _conversionManager.TemperatureUnits;
		}

		private string GetPressureUnits(bool useConversions)
		{
			if (!useConversions)
				return _conversionManager.BasePressureUnits;

			return _conversionManager.PressureUnits;
		}

		/// <summary>
		/// Both alarm-history header builders produce the same three localized labels, and their
		/// beacon and useConversions arguments do not change the result.
		/// </summary>
		private string GetBeaconHeaderForAlarmHistory(BeaconII beacon, bool useConversions)
		{
			var alarmTypeHeader = GetText("Export.AlarmType");
			var timestampHeader = GetText("Export.Timestamp");
			var alarmValueHeader = GetText("Export.AlarmValue");

			return string.Format("{0}, {1}, {2}", alarmTypeHeader, timestampHeader, alarmValueHeader);
		}

		private string GetBeaconHeaderForAlarmHistory(SealBeacon beacon, bool useConversions)
		{
			var alarmTypeHeader = GetText("Export.AlarmType");
			var timestampHeader = GetText("Export.Timestamp");
			var alarmValueHeader = GetText("Export.AlarmValue");

			return string.Format("{0}, {1}, {2}", alarmTypeHeader, timestampHeader, alarmValueHeader);
		}

		/// <summary>
		/// The first cell joins the timestamp label and the serial number with a backslash.
		/// Vibration units are upper-cased and repeated for each axis, and the label order must
		/// match the BeaconII row format.
		/// </summary>
		private string GetBeaconHeader(BeaconII beacon, bool useConversions)
		{
			var timestampHeader = GetText("Export.Timestamp");
			var utcOffsetHeader = GetText("Export.UTCOffset");
			var vibrationXHeader = GetText("Export.VibrationX");
			var vibrationYHeader = GetText("Export.VibrationY");
			var vibrationZHeader = GetText("Export.VibrationZ");
			var temperatureHeader = GetText("Export.Temperature");
			var batteryHeader = GetText("Export.Battery");
			var runtimeHeader = GetText("Export.Runtime");
			var vibrationUnits = GetVibrationUnits(useConversions).ToUpper();
			var temperatureUnits = GetTemperatureUnits(useConversions);

			return string.Format("{0}\\{1},{2}, {3}({4}), {5}({6}), {7}({8}), {9}({10}), {11}"
				, timestampHeader
				, beacon.SerialNumber
				, utcOffsetHeader
				, vibrationXHeader
				, vibrationUnits
				, vibrationYHeader
				, vibrationUnits
				, vibrationZHeader
				, vibrationUnits
				, temperatureHeader
				, temperatureUnits
				, batteryHeader);

		}

		private string GetBeaconHeader(SealBeacon beacon, bool useConversions)
		{
			var timestampHeader = GetText("Export.Timestamp");
			var utcOffsetHeader = GetText("Export.UTCOffset");
			var vibrationHeader = GetText("Export.Vibration");
			var pressureHeader = GetText("Export.Pressure");
			var temperatureHeader = GetText("Export.Temperature");
			var batteryHeader = GetText("Export.Battery");
			var liquidHeader = GetText("Export.Liquid");
			var vibrationUnits = GetVibrationUnits(useConversions);
			var pressureUnits = GetPressureUnits(useConversions);
			var temperatureUnits = GetTemperatureUnits(useConversions);

			// Vibration units are upper-cased and pressure units lower-cased, and the liquid
			// column has no unit suffix.
			return string.Format("{0}\\{1},{2},{3}({4}),{5}({6}),{7},{8}({9}),{10}"
				, timestampHeader //0
				, beacon.SerialNumber //1
				, utcOffsetHeader //2
				, vibrationHeader //3
				, vibrationUnits.ToUpper() //4
				, pressureHeader //5
				, pressureUnits.ToLower() //6
				, liquidHeader //7
				, temperatureHeader //8
				, temperatureUnits //9
				, batteryHeader //10
			);
		}

		/// <summary>
		/// Looks up a localized string by key alone, passing empty namespace and type keys.
		/// </summary>
		private string GetText(string key)
		{
			return _textProvider.GetText("", "", key);
		}
	}
}
