/*
 * Returns the IPS base URL and EULA URL straight from AppConfiguration's environment settings.
 */
using System;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Services
{
    public class EnvironmentService : IEnvironmentService
    {
        public string GetIPSBaseURL()
        {
            return AppConfiguration.Environment.IPSBaseUrl;
        }

        public string GetIPSEulaURL()
        {
            return AppConfiguration.Environment.IPSEulaUrl;
        }
    }
}
