/*
 * Measurement methods; Peak is zero and so the default, the other is RMS.
 */
namespace Talvetix.IPS.Core
{
    public enum MeasurementMethodEnum
	{
		Peak = 0,
		RMS = 1
	}
}
