/*
 * Turns an AlarmTypeEnum into display text by looking up a fixed localization key for each of the
 * seven alarm kinds, through the text provider inherited from LocalizedTextValueConverter.
 */
using System;
using MvvmCross.Platform.Converters;
using MvvmCross.Localization;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class AlarmTypeValueConverter : LocalizedTextValueConverter<AlarmTypeEnum, string>
	{
		protected override string Convert(
			AlarmTypeEnum value, 
			Type targetType, 
			object parameter, 
			System.Globalization.CultureInfo culture)
		{
			// Any enum value without a case below falls through and yields this empty string
			// rather than a lookup or an exception.
			var alarmType = string.Empty;

			// Vibration and each of its three axis variants get their own key.
			switch (value)
			{
				case AlarmTypeEnum.PresenceDetected:
					alarmType = GetText("Common.AlarmTypePresence");
					break;
				case AlarmTypeEnum.Pressure:
					alarmType = GetText("Common.AlarmTypePressure");
					break;
				case AlarmTypeEnum.Temperature:
					alarmType = GetText("Common.AlarmTypeTemperature");
					break;
				case AlarmTypeEnum.Vibration:
					alarmType = GetText("Common.AlarmTypeVibration");
					break;
				case AlarmTypeEnum.XAxisVibration:
					alarmType = GetText("Common.AlarmTypeXAxisVibration");
					break;
				case AlarmTypeEnum.YAxisVibration:
					alarmType = GetText("Common.AlarmTypeYAxisVibration");
					break;
				case AlarmTypeEnum.ZAxisVibration:
					alarmType = GetText("Common.AlarmTypeZAxisVibration");
					break;
			}

			return alarmType;
		}
	}
}
