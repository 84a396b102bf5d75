/*
 * Formats a vibration number with either the acceleration or the vibration pattern from the format
 * service, chosen by the binding parameter.
 */
using System;
using MvvmCross.Platform.Converters;
using MvvmCross.Localization;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Platform;
using Talvetix.IPS.Core.ViewModels;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class VibrationValueConverter : MvxValueConverter<double, string>
	{
		public VibrationValueConverter()
		{
			_formatService = Mvx.Resolve<IFormatService>();
		}
        protected override string Convert(double value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Defaults to velocity, so a null or unrecognised parameter uses VibrationFormat.
            VelocityTypeEnum velocityType = VelocityTypeEnum.Velocity;
            if (parameter is VelocityTypeEnum)
            {
                velocityType = (VelocityTypeEnum)parameter;
            }
            else if (parameter is BeaconIIAdvancedConfigurationViewModel)
            {
                // The advanced configuration view model can be bound as parameter, so its
                // VelocityType at conversion time decides the format.
                velocityType = ((BeaconIIAdvancedConfigurationViewModel)parameter).VelocityType;
            }

            if (VelocityTypeEnum.Acceleration == velocityType)
            {
                // No culture is passed, so separators follow the current culture in both branches.
                return string.Format(_formatService.AccelerationFormat, value);
            }

			return string.Format(_formatService.VibrationFormat, value);
		}

		private IFormatService _formatService;
	}
}
