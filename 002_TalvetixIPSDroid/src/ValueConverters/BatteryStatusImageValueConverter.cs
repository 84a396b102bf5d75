/*
 * Maps a battery status to the drawable id shown for it in MvvmCross bindings; Normal, Fair and
 * Low have their own icons and every other value shows the unknown-battery icon.
 */
using Talvetix.IPS.Core;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Talvetix.IPS.Droid.ValueConverters
{
    public class BatteryStatusImageValueConverter : MvxValueConverter<BatteryStatusEnum, int>
	{
		protected override int Convert(BatteryStatusEnum value, Type targetType, object parameter, CultureInfo culture)
		{
			switch (value)
			{
				case BatteryStatusEnum.Normal:
					return Resource.Drawable.ic_battery_normal;
				case BatteryStatusEnum.Fair:
					return Resource.Drawable.ic_battery_fair;
				case BatteryStatusEnum.Low:
					return Resource.Drawable.ic_battery_low;
				default:
                    return Resource.Drawable.ic_battery_unknown;
            }
		}
	}
}
