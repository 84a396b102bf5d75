/*
 * Radio-button selection converter specialised for PresenceAlarmEnum; all behaviour is inherited.
 */
namespace Talvetix.IPS.Core.ValueConverters
{
	public class PresenceAlarmSelectedValueConverter :RadioButtonSelectionValueConverter<PresenceAlarmEnum>
	{
	}
}
