/*
 * Radio-button selection converter specialised for GraphHoursEnum; all behaviour is inherited.
 */
namespace Talvetix.IPS.Core.ValueConverters
{
	public class GraphHoursSelectedValueConverter : RadioButtonSelectionValueConverter<GraphHoursEnum>
	{
	}
}
