/*
 * Picks the icon for a refresh detail state as a drawable id: Full shows the success icon and
 * every other value shows the refresh icon.
 */
using Talvetix.IPS.Core;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Talvetix.IPS.Droid.ValueConverters
{
    public class RefreshDetailValueConverter : MvxValueConverter<RefreshDetailEnum, int>
	{
		protected override int Convert(RefreshDetailEnum value, Type targetType, object parameter, CultureInfo culture)
		{
			switch (value)
			{
				case RefreshDetailEnum.Full:
					return Resource.Drawable.ic_success;
				default:
					return Resource.Drawable.ic_refresh;
			}
		}
	}
}
