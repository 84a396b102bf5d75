/*
 * Maps a signal status to a percentage label in steps of twenty, with localized out-of-range text
 * for anything else.
 */
using System;
using MvvmCross.Platform.Converters;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class SignalStatusPercentValueConverter : MvxValueConverter<SignalStatusEnum, string>
	{
		protected override string Convert(SignalStatusEnum value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
		{
			switch (value)
			{
				case SignalStatusEnum.Twenty:
					return "20%";
				case SignalStatusEnum.Forty:
					return "40%";
				case SignalStatusEnum.Sixty:
					return "60%";
				case SignalStatusEnum.Eighty:
					return "80%";
				case SignalStatusEnum.Hundred:
					return "100%";
				default:
					// Every other value, including undefined numeric ones, shows the
					// "Common.OutOfRange" text.
					return GetOutOfRangeText();
			}
		}

		string GetOutOfRangeText()
		{
			// The text provider is resolved on each call rather than cached in a field.
			var textProvider = Mvx.Resolve<IMvxTextProvider>();

			return textProvider.GetText(string.Empty, string.Empty, "Common.OutOfRange");
		}



	}
}
