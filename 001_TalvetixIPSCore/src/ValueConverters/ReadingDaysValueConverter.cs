/*
 * Turns a whole number of days into display text. It builds a TimeSpan of that many days and has
 * the resolved IFormatService format it, passing the localized minimum and maximum reading-days
 * texts.
 */
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;

namespace Talvetix.IPS.Core.ValueConverters
{
    public class ReadingDaysValueConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            var formatter = Mvx.Resolve<IFormatService>();
            var textProvider = Mvx.Resolve<MvvmCross.Localization.IMvxTextProvider>();

            // Empty namespace and type names look these keys up as shared entries, the same way
            // MvxSharedLanguageBinder handles dotted keys.
            var resultMin = textProvider.GetText("", "", "Common.MinimumReadingDays");
            var resultMax = textProvider.GetText("", "", "Common.MaximumReadingDays");

            TimeSpan resultSpan = TimeSpan.FromDays(value);

            return formatter.FormatReadingDays(resultSpan, resultMin, resultMax);
        }
    }
}
