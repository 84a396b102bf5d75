/*
 * Declares a settings contract of readable and writable properties covering display units,
 * onboarding flags, the last app version, noise-reduction values and login credentials.
 */
namespace Talvetix.IPS.Core.Contracts.Services
{
	public interface ISettingsService
	{
		// Unit Of Measurement
		UnitsOfMeasureEnum UnitsOfMeasure { get; set; }

		int ReadingDays { get; set; }

		DeviceListSummaryFilterEnum DeviceListSummaryFilter { get; set; }

		bool ViewedTutorial { get; set; }

		bool EulaAccepted { get; set; }

		bool InitialRefreshComplete { get; set; }

		VelocityTypeEnum VelocityType { get; set; }

		string LastAppVersion { get; set; }

		double NoiseReductionValue { get; set; }

		double NoiseReductionMetricValue { get; set; }

		Credentials Credentials { get; set; }
	}
}
