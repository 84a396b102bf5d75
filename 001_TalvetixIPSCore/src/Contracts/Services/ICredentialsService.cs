/*
 * Gets and sets Credentials; saving is a separate call.
 */
namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface ICredentialsService
    {
        Credentials GetCredentials();
        void SetCredentials(Credentials credentials);
        void SaveCredentials();
    }
}
