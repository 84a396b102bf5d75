/*
 * Binds a presence alarm choice to a switch, where on means liquid and off means gas.
 */
using System;
using MvvmCross.Platform.Converters;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class PresenceToggleValueConverter : MvxValueConverter<PresenceAlarmEnum, bool>
	{
		protected override bool Convert(PresenceAlarmEnum value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Any value other than PresenceOfLiquid shows as off, so a round trip turns it into
			// PresenceOfGas.
			return value == PresenceAlarmEnum.PresenceOfLiquid;
		}

		protected override PresenceAlarmEnum ConvertBack(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value ? PresenceAlarmEnum.PresenceOfLiquid : PresenceAlarmEnum.PresenceOfGas;
		}
	}
}
