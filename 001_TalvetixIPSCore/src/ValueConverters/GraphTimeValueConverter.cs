/*
 * Formats a graph time with the standard "t" short-time specifier, which follows the current
 * culture rather than the culture argument.
 */
using System;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform;
using MvvmCross.Localization;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class GraphTimeValueConverter : MvxValueConverter<DateTime, string>
	{
		protected override string Convert(DateTime value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
		{			
			return value.ToString("t");
		}
	}
}
