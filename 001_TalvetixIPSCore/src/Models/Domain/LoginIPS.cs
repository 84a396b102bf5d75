/*
 * Device record that also carries a set of credentials.
 */
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Models.Domain
{
    public class LoginIPS : BaseDevice
    {
        public Credentials Credentials { get; set; }
    }
}
