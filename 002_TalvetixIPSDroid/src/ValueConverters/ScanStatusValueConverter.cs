/*
 * Picks the icon for a scan status in bindings: Successful shows the success icon and every other
 * status the refresh icon, returned as a drawable id.
 */
using Talvetix.IPS.Core;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Talvetix.IPS.Droid.ValueConverters
{
	public class ScanStatusValueConverter : MvxValueConverter<ScanStatusEnum, int>
	{
		protected override int Convert(ScanStatusEnum value, Type targetType, object parameter, CultureInfo culture)
		{
			switch (value)
			{
				case ScanStatusEnum.Successful:
					return Resource.Drawable.ic_success;
				default:
					return Resource.Drawable.ic_refresh;
			}
		}
	}
}
