/*
 * Formats a graph date with the fixed pattern "MMM d yyyy"; the month abbreviation follows the
 * current culture, not the passed one.
 */
using System;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform;
using MvvmCross.Localization;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class GraphDateValueConverter : MvxValueConverter<DateTime, string>
	{
		protected override string Convert(DateTime value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
		{			
			return value.ToString("MMM d yyyy");
		}
	}
}
