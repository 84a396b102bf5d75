/*
 * Keeps the user name and password in a dictionary that lives in memory and is seeded from the
 * settings service on the first read. SetCredentials changes only that dictionary, and
 * SaveCredentials copies its current pair back into settings, so a change persists only after
 * SaveCredentials is called.
 */
using System.Collections.Generic;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Services
{
    public class CredentialsService : ICredentialsService
    {
        private const string PASSWORD_KEY = "Password";
        private const string USERNAME_KEY = "Username";

        ISettingsService _settingService;

        /// <summary>
        /// The dictionary is static, so every CredentialsService instance shares one store for the
        /// life of the process.
        /// </summary>
        public static Dictionary<string, string> _credentialsStore = new Dictionary<string, string>();

        public CredentialsService(ISettingsService settingsService)
        {
            _settingService = settingsService;
        }

        public Credentials GetCredentials()
        {
            // Seeding checks only the user name key, but both keys are always added or set
            // together. SaveCredentials needs GetCredentials or SetCredentials to have run first,
            // or the indexer throws KeyNotFoundException.
            if (!_credentialsStore.ContainsKey(USERNAME_KEY))
            {
                _credentialsStore.Add(USERNAME_KEY, _settingService.Credentials.UserName);
                _credentialsStore.Add(PASSWORD_KEY, _settingService.Credentials.Password);
            }

            return new Credentials()
            {
                UserName = _credentialsStore[USERNAME_KEY],
                Password = _credentialsStore[PASSWORD_KEY]
            };
        }

        public void SetCredentials(Credentials credentials)
        {
            _credentialsStore[USERNAME_KEY] = credentials.UserName;
            _credentialsStore[PASSWORD_KEY] = credentials.Password;
        }

        public void SaveCredentials()
        {
            _settingService.Credentials = new Credentials()
            {
                UserName = _credentialsStore[USERNAME_KEY],
                Password = _credentialsStore[PASSWORD_KEY]
            };
        }
    }

}
