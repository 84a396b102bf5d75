/*
 * Radio-button selection converter specialised for MeasurementMethodEnum; all behaviour is
 * inherited.
 */
namespace Talvetix.IPS.Core.ValueConverters
{
	public class MeasurementMethodSelectedValueConverter : RadioButtonSelectionValueConverter<MeasurementMethodEnum>
	{
	}
}
