/*
 * Turns a bound HTML string into styled Android text through Html.FromHtml, ready for display in a
 * text view.
 */
using Android.Text;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Talvetix.IPS.Droid.ValueConverters
{
	public class FromHtmlValueConverter : MvxValueConverter<string>
	{
		protected override object Convert(string value, Type targetType, object parameter, CultureInfo culture)
		{
			return Html.FromHtml(value);
		}
	}
}
