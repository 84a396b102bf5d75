/*
 * Maps an alarm status to the drawable resource id of its icon for MvvmCross bindings; Active,
 * Cleared and Logged each have their own icon and any other status gets the default alarm icon.
 */
using Talvetix.IPS.Core;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;
using Talvetix.IPS.Droid;

namespace Talvetix.IPS.Droid.ValueConverters
{
	public class AlarmImageValueConverter : MvxValueConverter<AlarmStatusEnum, int>
	{
		protected override int Convert(AlarmStatusEnum value, Type targetType, object parameter, CultureInfo culture)
		{
			switch (value)
			{
				case AlarmStatusEnum.Active:
					return Resource.Drawable.ic_alarm_active;
				case AlarmStatusEnum.Cleared:
					return Resource.Drawable.ic_alarm_cleared;
				case AlarmStatusEnum.Logged:
					return Resource.Drawable.ic_alarm_logged;
				default:
					return Resource.Drawable.ic_alarm_default;
			}
		}
	}
}
