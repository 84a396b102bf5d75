/*
 * Exposes the app's release version and build number as read-only strings.
 */
namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IAppVersionService
    {
        string ReleaseVersion { get; }
        string BuildNumber { get; }
    }
}
