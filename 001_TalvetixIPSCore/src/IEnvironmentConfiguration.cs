/*
 * Per-environment settings: service and EULA URLs, self-signed certificate flag, login, crash
 * reporting key, loose pairing.
 */
namespace Talvetix.IPS.Core
{
    public interface IEnvironmentConfiguration
    {
        string Name { get; }
        string IPSBaseUrl { get; }
        string IPSEulaUrl { get; }
        bool SelfSignedCert { get; }
        string Username { get; }
        string Password { get; }
        string CrashReportingKey { get; }
        bool AllowLoosePairing { get; }
    }
}
