/*
 * Wraps the bound string in parentheses; a null value yields "()" because string.Format treats
 * null arguments as empty.
 */
using System;
using MvvmCross.Platform.Converters;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class ParenthesisValueConverter : MvxValueConverter<string, string>
	{
		protected override string Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
		{
			return string.Format("({0})", value);
		}
	}
}
