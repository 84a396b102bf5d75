/*
 * Display converter that passes an integer day value to the resolved IFormatService's
 * FormatRuntimeDay and shows the string it returns; the service is resolved on each conversion.
 */
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;
using System.Net.Http;

namespace Talvetix.IPS.Core.ValueConverters
{
    public class RuntimeDayValueConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            var formatter = Mvx.Resolve<IFormatService>();
            return formatter.FormatRuntimeDay(value);
        }
    }
}
