/*
 * Radio-button selection converter specialised for VelocityTypeEnum; all behaviour is inherited.
 */
namespace Talvetix.IPS.Core.ValueConverters
{
    public class VelocitySelectedValueConverter : RadioButtonSelectionValueConverter<VelocityTypeEnum>
    {
    }
}
