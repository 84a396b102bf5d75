/*
 * Radio-button selection converter specialised for TimeframeEnum; all behaviour is inherited.
 */
namespace Talvetix.IPS.Core.ValueConverters
{
	public class TimeframeSelectedValueConverter : RadioButtonSelectionValueConverter<TimeframeEnum>
	{
	}
}
