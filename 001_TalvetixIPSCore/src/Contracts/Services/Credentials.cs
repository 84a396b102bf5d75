/*
 * Holds a user name and password as plain settable string properties.
 */
namespace Talvetix.IPS.Core.Contracts.Services
{
    public class Credentials
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
