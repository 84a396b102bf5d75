/*
 * Supplies the IPS base URL and EULA URL as strings.
 */
namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IEnvironmentService
    {
        string GetIPSBaseURL();
        string GetIPSEulaURL();
    }
}
