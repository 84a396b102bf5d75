/*
 * Platform flags and numbers: BLE dialog skip, value converter range, closing models, initial
 * refresh delay.
 */
namespace Talvetix.IPS.Core
{
    public interface IPlatformConfiguration
    {
        bool SkipFirstBLEDialog { get; }
        double ValueConverterRange { get; }
        bool CloseModels { get; }
        int InitialRefreshDelay { get; }
    }
}
