/*
 * Maps a signal level to the drawable id of a signal icon for MvvmCross bindings. Level0 shows
 * ic_signal_empty, Level1 to Level4 map to ic_signal_1 to ic_signal_4 in order, and any other
 * value shows ic_signal_unknown.
 */
using Talvetix.IPS.Core;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Talvetix.IPS.Droid.ValueConverters
{
    public class SignalStatusImageValueConverter : MvxValueConverter<SignalStatusEnum, int>
	{
		protected override int Convert(SignalStatusEnum value, Type targetType, object parameter, CultureInfo culture)
		{
			switch (value)
			{
				case SignalStatusEnum.Level0:
					return Resource.Drawable.ic_signal_empty;
				case SignalStatusEnum.Level1:
					return Resource.Drawable.ic_signal_1;
				case SignalStatusEnum.Level2:
					return Resource.Drawable.ic_signal_2;
				case SignalStatusEnum.Level3:
					return Resource.Drawable.ic_signal_3;
				case SignalStatusEnum.Level4:
					return Resource.Drawable.ic_signal_4;
				default:
                    return Resource.Drawable.ic_signal_unknown;
			}
		}
	}
}
