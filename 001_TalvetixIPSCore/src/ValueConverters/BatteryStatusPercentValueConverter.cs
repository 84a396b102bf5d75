/*
 * Maps a battery status to a fixed percentage label, with localized text for NA and for any other
 * value.
 */
using System;
using MvvmCross.Platform.Converters;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class BatteryStatusPercentValueConverter : MvxValueConverter<BatteryStatusEnum, string>
	{
		protected override string Convert(BatteryStatusEnum value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
		{
			switch (value)
			{
				case BatteryStatusEnum.Low:
					return "25%";
				case BatteryStatusEnum.Medium:
					return "50%";
				case BatteryStatusEnum.High:
					return "100%";
				case BatteryStatusEnum.NA:
					return GetNABatteryText();
				default:
					// Any status outside Low, Medium, High and NA, including undefined numeric
					// values, gets the "Common.Change" text.
					return GetEmptyBatteryText();
			}
		}

		string GetEmptyBatteryText()
		{
			// The text provider is resolved on every call rather than held in a field.
			var textProvider = Mvx.Resolve<IMvxTextProvider>();

			return textProvider.GetText(string.Empty, string.Empty, "Common.Change");
		}

		string GetNABatteryText()
		{
			var textProvider = Mvx.Resolve<IMvxTextProvider>();

			return textProvider.GetText(string.Empty, string.Empty, "Common.NA");
		}


	}
}
